/*
 * Adds a title label to the shared dialog window; both PopUp overloads open the window through the
 * base class and then set the title, the shorter overload clearing it.
 */
using System;
using UnityEngine;

/// <summary>
/// タイトル付きのダイアログ
/// </summary>
public class DialogManager : DialogManagerBase<DialogManager>
{
	private UILabel m_titleLabel;

	protected override string NamePrefix
	{
		get { return "Dialog"; }
	}

	private UILabel TitleLabel
	{
		get
		{
			if (m_titleLabel == null)
			{
				// Created under the window that GetWindow builds on first use, so the window and
				// its buttons exist before the title label does.
				m_titleLabel = AddChild(GetWindow(), NamePrefix + "Title").AddComponent<UILabel>();
			}
			return m_titleLabel;
		}
	}

	/// <summary>
	/// タイトル付きでダイアログを開く。YesCallback は右（決定）ボタン、NoCallback は左（キャンセル）ボタン。
	/// </summary>
	public void PopUp(DialogParam.BUTTON_NUM num, DialogParam.WINDOW_ANIM anim, string title, string message, Action YesCallback, Action NoCallback = null)
	{
		PopUp(num, anim, message, YesCallback, NoCallback);
		// Set after the inner call because that call empties the title.
		TitleLabel.text = title;
	}

	/// <summary>
	/// タイトル無しでダイアログを開く（タイトルは ChangeTitleLabel で設定する）
	/// </summary>
	public void PopUp(DialogParam.BUTTON_NUM num, DialogParam.WINDOW_ANIM anim, string message, Action YesCallback, Action NoCallback)
	{
		Open(num, message, YesCallback, NoCallback);
		TitleLabel.text = string.Empty;
	}

	/// <summary>開いているダイアログのタイトルを変える</summary>
	public void ChangeTitleLabel(string title)
	{
		// Builds the window and label if needed, so this works even before any PopUp.
		TitleLabel.text = title;
	}
}
