/*
 * A popup picker. A click builds one button per item under a new PopupItems child. Choosing a
 * button destroys the set and sets value, which updates the label and runs onChange with current
 * pointing at this list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 文字列の一覧から一つを選ぶポップアップリスト。
/// 押されると項目ごとのボタン（"PopupItem_項目"）を並べ、押された項目を value にして onChange を呼ぶ。
/// </summary>
public class CTPopupList : MonoBehaviour
{
	/// <summary>onChange を呼んでいる間の、値が変わったリスト</summary>
	public static CTPopupList current;

	/// <summary>選べる項目</summary>
	public List<string> items = new List<string>();

	/// <summary>項目の文字の大きさ</summary>
	public int fontSize = 20;

	/// <summary>左右の背景スプライトの大きさ（項目の数に合わせて伸ばす）</summary>
	public Vector2 m_SpriteLSize;
	public Vector2 m_SpriteRSize;

	/// <summary>値が変わった時に呼ぶ</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField, Tooltip("選んだ項目を出すラベル")]
	private UILabel		m_label;

	private string		m_value;
	private GameObject	m_itemButtons;

	/// <summary>選んでいる項目。変わると onChange を呼ぶ。</summary>
	public string value
	{
		get { return m_value; }
		set
		{
			// Setting the same string again returns here, so onChange runs only on a real change.
			// The first set to null also does nothing, because m_value starts as null.
			if (m_value == value)
			{
				return;
			}
			m_value = value;
			if (m_label != null)
			{
				m_label.text = value;
			}
			// current is saved and restored around the callbacks, so a nested change in another
			// list during onChange leaves the outer handler's current intact.
			CTPopupList previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	private void OnClick()
	{
		// Closing first makes a second click replace the earlier buttons instead of stacking
		// another set.
		CloseItems();
		m_itemButtons = new GameObject("PopupItems");
		m_itemButtons.transform.parent = transform;
		foreach (string item in items)
		{
			var go = new GameObject("PopupItem_" + item);
			go.transform.parent = m_itemButtons.transform;
			go.AddComponent<BoxCollider>();
			go.AddComponent<UILabel>().text = item;
			string selected = item;
			EventDelegate.Set(go.AddComponent<UIButton>().onClick, () =>
			{
				CloseItems();
				value = selected;
			});
		}
	}

	private void CloseItems()
	{
		if (m_itemButtons != null)
		{
			Destroy(m_itemButtons);
			m_itemButtons = null;
		}
	}
}
