/*
 * A greeting list row. setUpListData stores the greeting id and text from the row data, and a
 * click reports the row index to the list creator. CheckListActive lights the selection mark when
 * the row's id is the selected one.
 */
using UnityEngine;

/// <summary>
/// 挨拶リストの一行。選ばれている挨拶を強調する
/// </summary>
public class GreetingListItem : CListBaseObj
{
	[SerializeField, Header("---選択中の表示")]
	private GameObject m_selectMark;

	// 表示中の挨拶 ID
	private int m_greetingId;

	void OnClick()
	{
		m_listCreator.itemClicked(ItemDataIndex);
	}

	public override void setUpListData(object in_listOneData)
	{
		var data = in_listOneData as GreetingDataList.__GreetingMessageData;
		// Data of another type leaves the row's previous id and text in place.
		if (data == null)
		{
			return;
		}
		m_greetingId = data.ID;
		m_baseLabel.text = data.GreetingMessage;
	}

	/// <summary>選ばれている表示にするか</summary>
	public void CheckGreetingMessageSelect(bool in_isSelect)
	{
		m_selectMark.SetActive(in_isSelect);
	}

	/// <summary>選ばれている挨拶がこの行なら選ばれている表示にする（行は使い回されるので）</summary>
	public void CheckListActive(int in_selectGreetingId)
	{
		CheckGreetingMessageSelect(m_greetingId == in_selectGreetingId);
	}
}
