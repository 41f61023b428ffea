/*
 * Offers BGM, jingle, SE and volume-dip calls on a singleton. Every method body here is empty and
 * IsPlaySe returns false, so the calls have no effect and code waiting for an SE to end continues
 * at once.
 */
using UnityEngine;

/// <summary>
/// BGM・ジングル・SE の再生を管理する。
/// 音は鳴らさない（SE は鳴らした瞬間に終わる）。
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	/// <summary>音量を一時的に下げる場面</summary>
	public enum SoundVolumeType
	{
		LimitBreak,
		SkillLevelup,
	}

	/// <summary>
	/// Lower-case alias that returns the same singleton as Instance.
	/// </summary>
	public static SoundManager instance
	{
		get { return Instance; }
	}

	/// <summary>SE を再生中か</summary>
	public bool IsPlaySe
	{
		get { return false; }
	}

	public void Setup()
	{
	}

	public void PlayBgm(string name, bool isLoop = true)
	{
	}

	/// <summary>番号で BGM を流す</summary>
	public void PlayBgm(int number, bool isLoop)
	{
		// The number is passed as plain decimal text, e.g. 7 becomes "7" with no padding.
		PlayBgm(number.ToString(), isLoop);
	}

	public void StopBgm()
	{
	}

	public void PlayJingle(string name, bool isLoop = false)
	{
	}

	public void StopJingle()
	{
	}

	public void PlaySe(string name)
	{
	}

	public void SoundFadeOut(SoundVolumeType type)
	{
	}

	public void SoundFadeIn(SoundVolumeType type)
	{
	}
}
