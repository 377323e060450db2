/*
 * Keeps audio state only: no sound is produced. PlayMusic chooses a track name from the lists most
 * recently passed to SetSceneMusics, or falls back to the two constants. PlaySound hands out
 * increasing handles and keeps at most 32 entries in the playing list; StopSound removes an entry
 * by handle. Volume is clamped on write.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 声音：背景音乐与音效。没有真实的声音输出，只记录状态（当前音乐、正在播放的音效、音量）
/// </summary>
public class AudioManager : MonoBehaviour
{
	private const string LOGIN_MUSIC = "music/denglu";	//登录与主城音乐
	private const string BOSS_MUSIC = "music/boss";		//BOSS 战音乐

	private List<string> sceneMusics;		//场景音乐列表
	private List<string> bossMusics;		//场景 BOSS 音乐列表

	private string currMusic = string.Empty;
	private int iNextSoundId = 0;
	private const int MAX_CHANNELS = 32;	//同时发声数，超出时最早的音效被顶掉
	private List<KeyValuePair<int, string>> playingSounds = new List<KeyValuePair<int, string>>();	//音效句柄, 音效
	private float fSoundVolume = 1f;

	/// <summary>
	/// 正在播放的音效
	/// </summary>
	public List<string> PlayingSounds
	{
		// Builds a new list of paths in play order, so callers cannot change the internal handle
		// list through it.
		get { return playingSounds.ConvertAll(s => s.Value); }
	}

	/// <summary>
	/// 音效音量 0..1
	/// </summary>
	public float soundVolume
	{
		get { return fSoundVolume; }
		set { fSoundVolume = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// 切换背景音乐：有场景音乐列表时从中选取，否则用默认音乐
	/// </summary>
	public void PlayMusic(EMUSIC_TYPE type)
	{
		// EMUSIC_BOSS reads bossMusics; any other type reads sceneMusics.
		List<string> musics = type == EMUSIC_TYPE.EMUSIC_BOSS ? bossMusics : sceneMusics;
		if (musics != null && musics.Count > 0)
		{
			// The integer overload of Random.Range excludes its upper bound, so three tracks give
			// index 0, 1 or 2.
			int index = Random.Range(0, musics.Count);
			currMusic = musics[index];
		}
		else
		{
			currMusic = type == EMUSIC_TYPE.EMUSIC_BOSS ? BOSS_MUSIC : LOGIN_MUSIC;
		}
	}

	/// <summary>
	/// 设置场景音乐列表（null 为清空，用默认音乐）
	/// </summary>
	public void SetSceneMusics(List<string> musics, List<string> bosses, EMUSIC_PLAY_MODE mode, int index)
	{
		// Both lists are kept by reference, so later changes the caller makes to them show up in
		// the next PlayMusic.
		sceneMusics = musics;
		bossMusics = bosses;
	}

	/// <summary>
	/// 播放音效，返回句柄（用于 StopSound）
	/// </summary>
	/// <param name="delay">延迟（秒）</param>
	/// <param name="pitch">音调（0 为默认）</param>
	public int PlaySound(string path, float delay = 0f, float pitch = 0f)
	{
		// Pre-increment makes the first handle 1, so 0 is never a real handle.
		int id = ++iNextSoundId;
		playingSounds.Add(new KeyValuePair<int, string>(id, path));
		// Adding a 33rd entry drops the oldest one at index 0; StopSound on that evicted handle
		// then finds nothing.
		if (playingSounds.Count > MAX_CHANNELS)
		{
			playingSounds.RemoveAt(0);
		}
		return id;
	}

	public void StopSound(int id)
	{
		// An unknown or already removed handle leaves the list unchanged.
		playingSounds.RemoveAll(s => s.Key == id);
	}
}
