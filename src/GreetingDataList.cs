/*
 * Turns the greeting text table into numbered entries. Reading AllDataArray rebuilds the list for
 * IDs 1 through the table's count, and GetGreetinMessage indexes that list. GetGreetingStringData
 * looks up text by ID directly.
 */
using DataBase;
using System.Collections.Generic;
using UnityEngine;

public class GreetingDataList
{
	private List<GreetingDataList.__GreetingMessageData> m_greetingList = new List<GreetingDataList.__GreetingMessageData>();

	/// <summary>
	/// The list is null afterwards, so any later lookup fails.
	/// </summary>
	public void Kill()
	{
		if (this.m_greetingList != null)
		{
			this.m_greetingList.Clear();
			this.m_greetingList.TrimExcess();
			this.m_greetingList = null;
		}
	}

	public GreetingDataList.__GreetingMessageData[] AllDataArray
	{
		get
		{
			this.m_greetingList.Clear();
			for (int i = 1; i <= ManagerBase<GreetingMessages, TextData>.AllData.Count; i++)
			{
				this.m_greetingList.Add(new GreetingDataList.__GreetingMessageData(i, TextDataManagerBase<GreetingMessages>.Change(i)));
			}
			return this.m_greetingList.ToArray();
		}
	}

	public GreetingDataList.__GreetingMessageData GetGreetinMessage(int in_index)
	{
		return this.m_greetingList[in_index];
	}

	public string GetGreetingStringData(int in_greetingId)
	{
		string text = TextDataManagerBase<GreetingMessages>.Change(in_greetingId);
		// A result equal to the ID's digits, such as "7" for ID 7, is treated as no text.
		if (text == in_greetingId.ToString())
		{
			text = string.Empty;
		}
		return text;
	}

	public class __GreetingMessageData
	{
		public __GreetingMessageData(int in_id, string in_message)
		{
			this.ID = in_id;
			this.GreetingMessage = in_message;
		}

		public int ID
		{
			get;
			set;
		}

		public string GreetingMessage
		{
			get;
			set;
		}
	}
}
