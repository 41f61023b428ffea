/*
 * Implements the SDK's in-app message listener by logging show and dismiss events in gray text;
 * OnShowing does nothing.
 */
using UnityEngine;
using Swrve.Messaging;

/// <summary>
/// Swrve のアプリ内メッセージの表示を受け取るリスナー（GameStateManager がログイン後に登録する）
/// </summary>
public class SwrveMessageListener : ISwrveMessageListener
{
	public void OnShow(SwrveMessageFormat format)
	{
		Debug.Log("<color=gray>Swrve message: show</color> " + format);
	}

	public void OnShowing(SwrveMessageFormat format)
	{
	}

	public void OnDismiss(SwrveMessageFormat format)
	{
		Debug.Log("<color=gray>Swrve message: dismiss</color> " + format);
	}
}
