/*
 * Turns every object in m_effects on or off together; an empty array does nothing.
 */
using UnityEngine;

/// <summary>
/// レイド開催中に画面の周りに流す演出
/// </summary>
public class RaidMarquee : MonoBehaviour
{
	[SerializeField, Header("演出のオブジェクト")]
	private GameObject[] m_effects;

	/// <summary>演出を出すか</summary>
	public void SetEnabled(bool isEnabled)
	{
		foreach (GameObject effect in m_effects)
		{
			effect.SetActive(isEnabled);
		}
	}
}
