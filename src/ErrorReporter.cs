/*
 * CaptureLog accepts a log condition string and does nothing with it.
 */
using UnityEngine;

public class ErrorReporter {
    public void CaptureLog( string condition )
	{
	}
}
