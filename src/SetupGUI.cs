/*
 * Restores the saved sound volume at startup; nothing changes when there is no audio manager or no
 * saved key.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 设置：启动时读取保存的设置（音效音量）。
/// </summary>
public static class SetupGUI
{
	private const string SOUND_VOLUME = "setup_sound_volume";	//音效音量 0..1

	public static void LoadSetupInfo()
	{
		if (Control.audioManager == null || !PlayerPrefs.HasKey(SOUND_VOLUME))
		{
			return;
		}
		float volume;
		// Invariant culture makes "0.5" parse the same on every locale; an unparsable string is
		// ignored, and 1.5 would be clamped to 1.
		if (float.TryParse(PlayerPrefs.GetString(SOUND_VOLUME), NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
		{
			Control.audioManager.soundVolume = Mathf.Clamp01(volume);
		}
	}
}
