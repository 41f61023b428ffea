using UnityEngine;

/// <summary>
/// BGM・ジングル・SE の再生を管理する。
/// 音は鳴らさず、何を流しているかを覚えておく（SE は鳴らした瞬間に終わる）。
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	/// <summary>音量を一時的に下げる場面</summary>
	public enum SoundVolumeType
	{
		LimitBreak,
		SkillLevelup,
	}

	public static SoundManager instance
	{
		get { return Instance; }
	}

	/// <summary>流している BGM の名前（止めている時は null）</summary>
	public string CurrentBgm { get; private set; }

	/// <summary>流しているジングルの名前（止めている時は null）</summary>
	public string CurrentJingle { get; private set; }

	/// <summary>最後に鳴らした SE の名前</summary>
	public string LastSe { get; private set; }

	/// <summary>音量を下げている場面（下げていない時は null）</summary>
	public SoundVolumeType? FadedOutVolume { get; private set; }

	/// <summary>SE を再生中か</summary>
	public bool IsPlaySe
	{
		get { return false; }
	}

	public void Setup()
	{
		CurrentBgm = null;
		CurrentJingle = null;
		FadedOutVolume = null;
	}

	public void PlayBgm(string name, bool isLoop = true)
	{
		CurrentBgm = name;
	}

	/// <summary>番号で BGM を流す</summary>
	public void PlayBgm(int number, bool isLoop)
	{
		PlayBgm(number.ToString(), isLoop);
	}

	public void StopBgm()
	{
		CurrentBgm = null;
	}

	public void PlayJingle(string name, bool isLoop = false)
	{
		CurrentJingle = name;
	}

	public void StopJingle()
	{
		CurrentJingle = null;
	}

	public void PlaySe(string name)
	{
		LastSe = name;
	}

	public void SoundFadeOut(SoundVolumeType type)
	{
		FadedOutVolume = type;
	}

	public void SoundFadeIn(SoundVolumeType type)
	{
		FadedOutVolume = null;
	}
}
