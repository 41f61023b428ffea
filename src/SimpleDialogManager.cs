/*
 * Opens a message dialog with one or two buttons through the shared dialog base. Its visibility is
 * mirrored in the static Active flag, so other code can check it without an instance. The
 * convenience methods pick a text-table message key and a button count, then call PopUp, which
 * forwards to Open.
 */
using System;
using UnityEngine;

/// <summary>
/// メッセージとボタン（1つか2つ）だけのダイアログ
/// </summary>
public class SimpleDialogManager : DialogManagerBase<SimpleDialogManager>
{
	/// <summary>ダイアログが開いているか</summary>
	public static bool Active { get; set; }

	/// <summary>
	/// Prefix handed to the base class for this dialog type.
	/// </summary>
	protected override string NamePrefix
	{
		get { return "SimpleDialog"; }
	}

	/// <summary>
	/// ダイアログを開く。YesCallback は右（決定）ボタン、NoCallback は左（キャンセル）ボタン。
	/// </summary>
	public void PopUp(DialogParam.BUTTON_NUM num, string message, Action YesCallback, Action NoCallback = null)
	{
		Open(num, message, YesCallback, NoCallback);
	}

	/// <summary>決定ボタンだけを使うダイアログを開く</summary>
	public void PopUp(DialogParam.BUTTON_NUM num, string message, Action button_ok)
	{
		// A three-argument call binds to this overload, not the one above, because C# prefers the
		// candidate that needs no default for an optional parameter. Both overloads end in Open
		// with no cancel callback.
		Open(num, message, button_ok, null);
	}

	/// <summary>同じ選手が既にチームにいることを知らせる</summary>
	public void PopUpExistSamePlayer(Action callback)
	{
		PopUp(DialogParam.BUTTON_NUM.ONE, DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TEAM_SET_SAME_PLAYER_MESSAGE"), callback);
	}

	/// <summary>使おうとしたアイテムの有効期限が切れていることを知らせる</summary>
	public void PopUpUseExpiredItem(Action callback)
	{
		PopUp(DialogParam.BUTTON_NUM.ONE, DataBase.TextDataManagerBase<DataBase.TextResources>.Change("ITEM_EXPIRED_MESSAGE"), callback);
	}

	/// <summary>選手枠がいっぱいでトレードできないことを知らせる。右ボタンで転属画面へ。</summary>
	public void PopupForTradeOnPlayerFull(Action actionLeft, Action actionRight)
	{
		// actionRight fills the Yes slot and actionLeft the No slot, matching the right and left
		// buttons. The right button's label is then replaced with the transfer title text.
		PopUp(DialogParam.BUTTON_NUM.TWO, DataBase.TextDataManagerBase<DataBase.TextResources>.Change("DELIVERYBOX_POP_FULL_PLAYER"), actionRight, actionLeft);
		ChangeButtonText(DialogParam.BUTTON_TYPE.RIGHT, DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TRANS_TITLE"));
	}

	protected override void OnVisibleChanged(bool visible)
	{
		// Called by the base on show and hide, so Active always follows the latest change.
		Active = visible;
	}
}
