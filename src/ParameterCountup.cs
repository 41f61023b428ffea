/*
 * Animates a number from the sibling UILabel's current text to a target over a duration, reporting
 * each intermediate value through OnChangeCurrentValue without writing the label itself; Run sets
 * up, Update interpolates each frame, ForcedFinish ends it.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 同じオブジェクトのラベルの数値を、指定時間かけて目標値までカウントアップする
/// </summary>
[RequireComponent(typeof(UILabel))]
public class ParameterCountup : MonoBehaviour
{
	public delegate void ChangeCurrentValueHandler(int from, int to);

	/// <summary>表示中の値が変わるたびに呼ばれる（変化前, 変化後）</summary>
	public event ChangeCurrentValueHandler OnChangeCurrentValue;

	private int m_from;
	private int m_to;
	private int m_current;
	private float m_duration;
	private float m_elapsed;

	/// <summary>カウントアップ中か</summary>
	public bool IsRunning { get; private set; }

	/// <summary>ラベルに出ている値から value まで duration 秒でカウントアップする</summary>
	public void Run(float duration, int value)
	{
		int from;
		UILabel label = GetComponent<UILabel>();
		// A missing label or text that is not an integer (a sign and thousands separators are
		// allowed) starts the count at 0.
		if (label == null || !int.TryParse(label.text, NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out from))
		{
			from = 0;
		}
		m_from = m_current = from;
		m_to = value;
		m_duration = duration;
		m_elapsed = 0f;
		IsRunning = true;
		// A zero or negative duration finishes at once, so the only notification is start value to
		// target.
		if (duration <= 0f)
		{
			ForcedFinish();
		}
	}

	/// <summary>カウントアップを終わらせて目標値にする（最後の通知は必ず行う）</summary>
	public void ForcedFinish()
	{
		if (!IsRunning)
		{
			return;
		}
		IsRunning = false;
		int from = m_current;
		m_current = m_to;
		if (OnChangeCurrentValue != null)
		{
			OnChangeCurrentValue(from, m_to);
		}
	}

	private void Update()
	{
		if (!IsRunning)
		{
			return;
		}
		m_elapsed += Time.deltaTime;
		if (m_elapsed >= m_duration)
		{
			ForcedFinish();
			return;
		}
		// Linear interpolation truncated toward zero: from 0 to 100 at a quarter of the duration
		// gives 25; Change skips the event when the integer has not moved.
		Change(m_from + (int)((m_to - m_from) * (m_elapsed / m_duration)));
	}

	private void Change(int value)
	{
		int from = m_current;
		m_current = value;
		if (from != value && OnChangeCurrentValue != null)
		{
			OnChangeCurrentValue(from, value);
		}
	}
}
