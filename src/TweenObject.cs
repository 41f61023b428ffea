/*
 * Drives the NGUI tweeners assigned in the inspector as one group, either resetting each to its
 * start, playing each forward, or doing both in turn; null slots are skipped.
 */
using UnityEngine;


public class TweenObject : MonoBehaviour {

	[SerializeField]
	private UITweener[] mTweenObjects;

	public void ResetTween(){

		int len = mTweenObjects.Length;
		for (int i = 0; i < len; i++)
		{
			if (mTweenObjects[i] != null)
			{
				mTweenObjects[i].ResetToBeginning();
			}
		}

	}

	public void PlayTween(){
		int len = mTweenObjects.Length;
		for (int i = 0; i < len; i++)
		{
			if (mTweenObjects[i] != null)
			{
				mTweenObjects[i].PlayForward();
			}
		}
	}

	public void ResetAndPlay(){
		int len = mTweenObjects.Length;
		for (int i = 0; i < len; i++)
		{
			if (mTweenObjects[i] != null)
			{
				mTweenObjects[i].ResetToBeginning();
				mTweenObjects[i].PlayForward();
			}
		}
	}

}
