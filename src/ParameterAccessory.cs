/*
 * Shows a pair of before and after integer parameters with a "+" prefix. Each label's Value
 * follows its count-up component, and the after panel is hidden when the two values are equal or
 * the enhancement is maxed.
 */
using UnityEngine;

public class ParameterAccessory : MonoBehaviour {

	[SerializeField][Tooltip("変化前のパラメータ")]
	private ParameterIntLabel m_before;

	[SerializeField][Tooltip("変化後のパラメータ。")]
	private ParameterIntLabel m_after;

	/// <summary>上昇前カウントアップ</summary>
	private ParameterCountup CountupBefore;

	/// <summary>上昇後カウントアップ</summary>
	private ParameterCountup CountupAfter;

	[SerializeField]
	private GameObject m_beforeObject;

	[SerializeField]
	private GameObject m_afterObject;

	public enum TargetValueAccessory
	{
		/// <summary>カウントアップ前のLabelObject</summary>
		BeforeValue = 0,
		
		/// <summary>カウントアップ後のLabelObject</summary>
		AfterValue,
	}
	
	public void SetStatus(int beforeValue, int afterValue, bool isMaxEnhance)
	{
		m_before.Value = beforeValue;
		m_before.Label.text = "+" + beforeValue;
		// Handlers are added with += on every call and are not removed anywhere here.
		CountupBefore = m_before.Label.GetComponent<ParameterCountup>();
		CountupBefore.OnChangeCurrentValue += OnBeforeCountupChange;

		m_after.Value = afterValue;
		m_after.Label.text = "+" + afterValue;
		CountupAfter = m_after.Label.GetComponent<ParameterCountup>();
		CountupAfter.OnChangeCurrentValue += OnAfterCountupChange;

		// Example: before 3 and after 3 hides the after panel, while before 3 and after 5 shows
		// it, unless isMaxEnhance is set.
		SetVisible(TargetValueAccessory.AfterValue, isMaxEnhance, beforeValue != afterValue);
	}

	public void SetVisible(TargetValueAccessory target, bool isMaxEnhance, bool visible) {

		// 最大強化の時は変化後のPanelを表示させない
		if (isMaxEnhance) {

			m_afterObject.SetActive(false);
			return;
		}


		switch (target) {
			case TargetValueAccessory.BeforeValue:
				if (m_beforeObject != null) {
					m_beforeObject.SetActive(visible);
				}
				break;
			case TargetValueAccessory.AfterValue:
				if (m_afterObject != null) {
					m_afterObject.SetActive(visible);
				}
				break;
			default:
				break;
		}
	}

	private void OnBeforeCountupChange(int from, int to)
	{
		// Only the new count-up value is kept; from is ignored.
		m_before.Value = to;
	}
	
	private void OnAfterCountupChange(int from, int to)
	{
		m_after.Value = to;
	}
}
