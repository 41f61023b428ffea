/*
 * Plays the three shoe-enhancement sound effects through the shared SoundManager, one public
 * method per effect, each looked up by its label.
 */
using UnityEngine;

public class EnhanceAnimationPlaySound : MonoBehaviour
{
	//靴強化アニメーションで用いられる効果音
	public void PlayShoesLongFadeout()
	{
		SoundManager.instance.PlaySe(SOUND_LIST.SE.SHOES_LONG_FADEOUT.GetLabel());
	}

	public void PlayShoesSuccess()
	{
		SoundManager.instance.PlaySe(SOUND_LIST.SE.SHOES_SUCCESS.GetLabel());
	}

	public void PlayShoesFault()
	{
		SoundManager.instance.PlaySe(SOUND_LIST.SE.SHOES_FAULT.GetLabel());
	}
}
