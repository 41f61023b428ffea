/// <summary>
/// 選手交代ポップアップ
/// </summary>
using UnityEngine;

/// <summary>
/// Substitution popup holding a before item, an after item and the OK and Cancel buttons. SetPlayer
/// fills both items and enables OK only when PlayerCheck allows the swap.
/// </summary>
public class PopUpGroupAccess : MonoBehaviour
{
	#region Edit parametor
	//交代前の選手
	[Header("変更される選手の表示用")]
	[SerializeField]
	private PopUpMembarItem beforeItem = null;

	//交代後の選手
	[Header("変更する選手の表示用")]
	[SerializeField]
	private PopUpMembarItem afterItem = null;

	[Header("OKボタン用")]
	[SerializeField]
	private UIButton ButtonOk = null;
	[Header("Cancelボタン用")]
	[SerializeField]
	private UIButton ButtonCancel = null;
	#endregion
	#region member variable  ( I )
	#endregion

	#region member variable  ( II )
	#endregion

	#region accessor
	public PopUpMembarItem BeforeItem
	{
		get { return beforeItem; }
	}
	public PopUpMembarItem AfterItem
	{
		get { return afterItem; }
	}
	public UIButton Ok_Button
	{
		get { return ButtonOk; }
	}
	public UIButton Cancel_Button
	{
		get { return ButtonCancel; }
	}
	#endregion

	#region unity func
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	#endregion

	/// <summary>
	/// ポップアップコンポーネントが存在しているかどうかのチェック用
	/// </summary>
	/// <returns>anctive状態</returns>
	public bool IsCheckActive()
	{
		// Reports the popup's own active flag, whatever the state of its parents.
		return this.gameObject.activeSelf;
	}
	/// <summary>
	/// 各アイテムの表示等をリセットする
	/// </summary>
	public void Reset()
	{
		// Both items give the player models they took over in SetupData back to their old parents
		// and positions.
		beforeItem.Reset();
		afterItem.Reset();
	}
	/// <summary>
	/// 交代前の選手と交代後の選手を設定
	/// </summary>
	/// <param name="in_userPlayerId">選手修正ページのidを渡す</param>
	/// <param name="io_PlayerObject">表示用に複製したオブジェクト</param>
	/// <param name="in_isNull">before選手がいないか</param>
	private void SetBeforePlayer(int in_userPlayerId, GameObject io_PlayerObject, bool in_isNull)
	{
		if (beforeItem != null && !beforeItem.gameObject.activeSelf)
		{	// アクティブ状態
			// The item is activated before it is filled.
			beforeItem.gameObject.SetActive(true);
		}

		// Passing in_isBefore true makes the item scale the model to 50.
		beforeItem.SetupData(in_userPlayerId, io_PlayerObject, true, in_isNull);
	}

	private void SetAfterPlayer(int in_userPlayerId, GameObject io_PlayerObject)
	{
		if (!afterItem.gameObject.activeSelf)
		{	// アクティブ状態
			afterItem.gameObject.SetActive(true);
		}

		// The after item keeps the model's current scale and, with in_isNull false, never shows
		// its blank label.
		afterItem.SetupData(in_userPlayerId, io_PlayerObject, false, false);
	}
	/// <summary>
	/// キャラクターの設定を行う
	/// </summary>
	/// <param name="in_beforeUserPlayerId"></param>
	/// <param name="io_beforePlayerObj"></param>
	/// <param name="in_afterUserPlayerId"></param>
	/// <param name="io_afterPlayerObj"></param>
	public void SetPlayer(int in_beforeUserPlayerId, GameObject io_beforePlayerObj, int in_afterUserPlayerId, GameObject io_afterPlayerObj)
	{
		// During the tutorial, Cancel is disabled and the match tutorial is shown, but the rest of
		// the setup still runs.
		if (!Singleton<GameStateManager>.Instance.IsFinishTutorial)
		{
            ButtonCancel.isEnabled = false;
            Singleton<TutorialManager>.Instance.ShowMatchTutorial();
		}

		// When the swap is allowed, both players are shown and OK is white and enabled. Otherwise
		// the before side is blank with its blank label, and OK is grey and disabled.
		if (PlayerCheck(in_beforeUserPlayerId,in_afterUserPlayerId))
		{

			SetBeforePlayer(in_beforeUserPlayerId, io_beforePlayerObj, false);
			SetAfterPlayer(in_afterUserPlayerId, io_afterPlayerObj);

			UILabel button = Ok_Button.GetComponentInChildren<UILabel>();
			button.color = Color.white;
			Ok_Button.isEnabled = true;
		}
		else
		{
			SetBeforePlayer(0, null, true);
			SetAfterPlayer(in_afterUserPlayerId, io_afterPlayerObj);

			UILabel button = Ok_Button.GetComponentInChildren<UILabel>();
			button.color = Color.gray;
			Ok_Button.isEnabled = false;
		}
	}

	private bool PlayerCheck(int in_beforeUserPlayerId, int in_afterUserPlayerId)
	{
		// Returns true whenever the before id resolves to a player. Otherwise it returns false
		// only when the after player's id is already in myTeam, e.g. an empty slot being filled
		// with someone already listed there.
		Network.UserPlayerData[] myTeam = TeamUtility.SearchPlayerId(true);

		Network.UserPlayerData nullBefore = TeamUtility.GetUserPlayerData(in_beforeUserPlayerId);
		if (nullBefore != null)
		{
			return true;
		}
		Network.UserPlayerData after = TeamUtility.GetUserPlayerData(in_afterUserPlayerId);
		for (int i = 0; i < myTeam.Length; i++)
		{
			if (myTeam[i].user_player_id == after.user_player_id)
			{
				return false;
			}
		}
		return true;
	}
}
