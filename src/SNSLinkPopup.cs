/*
 * A posting dialog that shows the manager's Body text, a toggle holding the inverse of the saved
 * tweetEnable setting, and buttons that post the manager's Message and Url to Facebook, Twitter or
 * LINE through SNSLink. Each post also sends a request to save the SNS connection, at most one at
 * a time, tracked by the static isSending flag. Cancel plays the scale tween in reverse and, once
 * it ends, calls the manager's cancel callback and destroys the dialog. Every manager access goes
 * through SNSLinkManager.Instance.
 */
using UnityEngine;


/// <summary>
///	SNS投稿画面
/// </summary>
public class SNSLinkPopup : MonoBehaviour
{
	[SerializeField]
	private UILabel bodyLabel;
	[SerializeField]
	private UIToggle optionToggle;
	[SerializeField]
	private TweenScale tweenScale;
	[SerializeField]
	private GameObject buttons;
	[SerializeField]
	private GameObject underLine;

	/// <summary>
	/// Static, so the flag is shared by all dialogs; Start clears it and a successful response
	/// clears it.
	/// </summary>
	static private bool isSending = false;
	/// <summary>
	/// 開始処理
	/// </summary>
	void Start ()
	{
		bodyLabel.text = SNSLinkManager.Instance.Body;
		// The toggle shows the inverse of the saved flag, and OnValueChangeOptionToggle writes the
		// inverse back.
		optionToggle.value = !SaveDataManager.Data.tweetEnable;
		if (SNSLinkManager.IsForce)
		{
			// In forced mode the buttons move to the underline's position and the underline is
			// hidden.
			buttons.transform.position = underLine.transform.position;
			underLine.SetActive(false);
		}
		isSending = false;
	}
	
	/// <summary>
	/// 閉じるボタンをクリックした際に呼ばれる
	/// </summary>
	public void OnClickCancelButton()
	{
		// The finish handler is set before the reverse play, so the callback and the destroy
		// happen only after the closing animation ends.
		tweenScale.SetOnFinished(() =>
		{
			if (SNSLinkManager.Instance.CancelCallback != null)
			{
				SNSLinkManager.Instance.CancelCallback();
			}
			
			Destroy(this.gameObject);
		});

		tweenScale.PlayReverse();
	}

	/// <summary>
	/// Facebookリンクボタンをクリックした際に呼ばれる
	/// </summary>
	public void OnClickFacebookButton()
	{
		// リンク表示
		SNSLink.PostMessageOnFacebook(SNSLinkManager.Instance.Message, SNSLinkManager.Instance.Url);
		// メッセージ送信
		SendMessageUserSaveSnsConnection();
	}

	/// <summary>
	/// Twitterリンクボタンをクリックした際に呼ばれる
	/// </summary>
	public void OnClickTwitterButton()
	{
		// リンク表示
		SNSLink.PostMessageOnTwitter(SNSLinkManager.Instance.Message, SNSLinkManager.Instance.Url);
		// メッセージ送信
		SendMessageUserSaveSnsConnection();
	}

	public void OnClickLINEButton(){
		// リンク表示
		SNSLink.PostMessageOnLINE (SNSLinkManager.Instance.Message, SNSLinkManager.Instance.Url);
		// メッセージ送信
		SendMessageUserSaveSnsConnection();
	}

	/// <summary>
	/// 表示設定トグルチェンジした際に呼ばれる
	/// </summary>
	public void OnValueChangeOptionToggle()
	{
		// Saves the inverse of the toggle, matching how Start read it.
		SaveDataManager.Data.tweetEnable = !optionToggle.value;
	}


	/// <summary>
	/// SNS投稿情報の保存通信を送信する
	/// </summary>
	void SendMessageUserSaveSnsConnection(){
		// 接続開始できない場合は何もせず返る
		if( Network.NetworkDefine.FullFunctionEnabled && !isSending ){
			// SNSへの投稿処理でTimeoutしても繋がらない感じにならないように内部Timeoutイベント処理を省略
			Network.MessageUserSaveSnsConnection scMsg = new Network.MessageUserSaveSnsConnection( delegate( Network.Message msg ){
				// 成功レスポンス発生時の実行内容
				Network.MessageUserSaveSnsConnection response = msg as Network.MessageUserSaveSnsConnection;
				// ユーザーデータを置き換える
				Singleton<GameStateManager>.Instance.User.UpdateData( response.User );
				// Clears the flag once the response has replaced the user data.
				isSending=false;
				return true;
			},null);
			// Set before Send so a second button press cannot start another request.
			isSending = true;
			// 送信
			scMsg.Send();
		}
	}
}
