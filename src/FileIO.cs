/*
 * Reads a packaged table from Resources/Data as one flat list of fields. It strips a leading BOM
 * and any carriage returns, then splits on both tabs and newlines, so row breaks carry no meaning.
 * Callers must therefore read every field in exact table order, and reading past the end or a bad
 * number throws.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// 数据表读取：UTF-8 文本，字段以制表符或换行分隔，每次 Get* 取下一个字段。
/// 读过末尾或数字格式不对时抛出异常（读表处捕获并保留已读的行）。
/// </summary>
public class FileIO
{
	private string[] fields;
	private int index;

	/// <param name="fileName">表名，如 "ti_wupin.dat"</param>
	/// <param name="packaged">随包的表（Resources/Data/），调用处都为 true</param>
	public FileIO(string fileName, bool packaged)
	{
		TextAsset asset = Resources.Load("Data/" + fileName, typeof(TextAsset)) as TextAsset;
		if (asset != null)
		{
			// Example: "1\t2\r\nabc" becomes the fields "1", "2" and "abc"; a trailing newline
			// adds one empty final field.
			fields = asset.text.TrimStart('\uFEFF').Replace("\r", string.Empty).Split('\t', '\n');
			Resources.UnloadAsset(asset);
		}
	}

	/// <summary>
	/// 文件存在且有数据
	/// </summary>
	public bool CheckFile()
	{
		return fields != null && fields.Length > 0 && fields[0] != string.Empty;
	}

	public void Close()
	{
		fields = null;
		index = 0;
	}

	private string Next()
	{
		if (fields == null || index >= fields.Length)
		{
			throw new EndOfStreamException("FileIO: 读取超出文件末尾");
		}
		return fields[index++];
	}

	public byte GetByte()
	{
		return byte.Parse(Next().Trim(), CultureInfo.InvariantCulture);
	}

	public short GetShort()
	{
		return short.Parse(Next().Trim(), CultureInfo.InvariantCulture);
	}

	public int GetInt()
	{
		return int.Parse(Next().Trim(), CultureInfo.InvariantCulture);
	}

	public float GetFloat()
	{
		return float.Parse(Next().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	public string GetString()
	{
		// The numeric getters trim whitespace before parsing, but the string getter returns the
		// field exactly as stored.
		return Next();
	}
}
