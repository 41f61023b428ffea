/*
 * Plays one named sound through the shared sound manager as background music, a sound effect or a
 * jingle, as the serialized sound type chooses. The play timing decides whether Start, OnEnable or
 * a click starts it, or only an outside call to Play. A positive delay sends playback through a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CTPlaySound : MonoBehaviour {	
	
	public enum SoundType {
		BGM,
		SE,
		JINGLE,
	}
	
	private enum PlayTiming {
		Startup,
		OnClick,
		OnEnable,
		CallbackOnly,
	}
	
	[SerializeField]
	string playName;
	[SerializeField]
	SoundType soundType;
	[SerializeField]
	PlayTiming playTiming 	= PlayTiming.Startup;
	[SerializeField]
	float delay 			= 0.0f;

	public SoundType SoundKind
	{
		get { return soundType; }
	}
	
	// Use this for initialization
	void Start () {
		if( playTiming == PlayTiming.Startup )
		{
			Play();
		}
	}
	
	public void Play()
	{
		// A delay of zero or less plays in the same call.
		if( delay > 0.0f )
		{
			StartCoroutine( DelayPlay() );
		}
		else
		{
			PlaySound();
		}
	}

	private void PlaySound()
	{
		if( playName == string.Empty )
		{
			return;
		}

		switch (soundType)
		{
			case SoundType.BGM:
				SoundManager.Instance.PlayBgm( playName, true );
				break;
			case SoundType.SE:
				SoundManager.Instance.PlaySe( playName );
				break;
			case SoundType.JINGLE:
				SoundManager.Instance.PlayJingle( playName, true );
				break;
		}
	}
	void OnClick()
	{
		if( playTiming == PlayTiming.OnClick )
		{
			Play();
		}
	}
	void OnEnable()
	{
		if( playTiming == PlayTiming.OnEnable )
		{
			Play();
		}
	}
	
	private IEnumerator DelayPlay()
	{
		yield return new WaitForSeconds( delay );
		PlaySound();
	}
}
