/// <summary>
/// 選手交代画面で移動前の値を表示する
/// </summary>
using UnityEngine;

/// <summary>
/// Shows one player in the substitution popup. SetupData takes over an existing player model and
/// moves it under TsPlayerPosParent on the FrontModel layer. Reset gives the model back to its old
/// parent and position.
/// </summary>
public class PopUpMembarItem : MonoBehaviour
{
	#region Edit parametor
	[SerializeField]
	[Header("選手名")]
	private UILabel PlayerName = null;
	[SerializeField]
	[Header("選手レベル")]
	private UILabel PlayerLevel = null;
	[Header("選手の総合力")]
	[SerializeField]
	private UILabel PlayerTotalPower = null;
	[SerializeField]
	[Header("ポジションアイコン")]
	private UISprite PositionIcon = null;
	[Header("選手モデルの位置設定用")]
	[SerializeField]
	private Transform TsPlayerPosParent = null;
	[Header("レアリティ設定用")]
	[SerializeField]
	private UISprite Rarity = null;
	[Header("スタミナゲージ画像用")]
	[SerializeField]
	private UISprite StaminaGaugeSprite = null;
	[SerializeField]
	[Header("総合力")]
	private UILabel TotalPowerLabel = null;
	[SerializeField]
	[Header("サブポジション配置用親オブジェクト")]
	private GameObject PositionSubIconPrefab = null;

	[Header("データが空の時の表示用")]
	[SerializeField]
	private UILabel BlankLabel = null;
	#endregion
	#region member variable  ( I )
	//いじっている選手のデータを保存
	private Transform m_tsBackUpParent = null;
	/// <summary>
	/// The model, its parent and its position are saved so Reset can undo the move.
	/// </summary>
	private GameObject m_BackupPlayerObj = null;
	private Vector3 m_backUpPos;

	//選択されているあるプレイヤーのデータを保存
	private Network.UserPlayerData m_selectPlayerData = null;

	/// <summary>
	/// Set by a blank setup and cleared by a filled one. Reset skips all work while it is true.
	/// </summary>
	private bool m_isNullData = false;
	#endregion

	#region member variable  ( II )
	#endregion

	#region accessor
	/// <summary>
	/// 現在選択されているプレイヤーのデータを返す
	/// </summary>
	public Network.UserPlayerData SelectUserPlayerData
	{
		get { return m_selectPlayerData; }
	}
	#endregion

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	#region public  method
	/// <summary>
	/// 現在のステータスをリセットする
	/// モデルをもとの形状にする＆プレイヤー情報と値をnullに
	/// </summary>
	public void Reset()
	{
		// Restores the parent, the Model layer and the saved position, then sets scale 70 and
		// deactivates the model, whatever scale it had before SetupData.
		if (!m_isNullData)
		{
			if (null != m_BackupPlayerObj)
			{
				m_BackupPlayerObj.transform.parent = m_tsBackUpParent;
				TeamUtility.ChangeLayersChildlen(m_BackupPlayerObj, "Model");
				m_BackupPlayerObj.transform.localPosition = m_backUpPos;
				m_BackupPlayerObj.transform.localScale = new Vector3(70, 70, 70);
				m_BackupPlayerObj.SetActive(false);
			}
			if (null != m_selectPlayerData)
			{
				m_selectPlayerData = null;
			}
		}
	}

	private void SetUpNullData(bool in_isNull)
	{
		// Clears all text and hides the icons. The blank label follows in_isNull, so with
		// in_isNull false nothing at all is shown.
		PlayerName.text = string.Empty;
		PlayerLevel.text = string.Empty;
		PlayerTotalPower.text = string.Empty;
		PositionIcon.gameObject.SetActive(false);
		Rarity.gameObject.SetActive(false);
		StaminaGaugeSprite.gameObject.SetActive(false);
		TotalPowerLabel.text = string.Empty;
		if (BlankLabel != null)
		{
			BlankLabel.gameObject.SetActive(in_isNull);
		}
		m_isNullData = true;
	}
	/// <summary>
	/// プレイヤーの情報を取得し表示する
	/// </summary>
	/// <param name="in_userPlayerId">現在選択しているプレイヤーのID</param>
	public void SetupData(int in_userPlayerId, GameObject io_PlayerObject, bool in_isBefore, bool in_isNull)
	{
		// Without a model the item goes blank, and nothing is moved.
		if (null == io_PlayerObject)
		{
			SetUpNullData(in_isNull);
			return;
		}
		m_isNullData = false;
		//いじっている選手の情報を保存
		m_BackupPlayerObj = io_PlayerObject;
		// Position and parent are saved before reparenting. After the move, the parent read here
		// would be the new one.
		m_backUpPos = m_BackupPlayerObj.transform.localPosition;
		m_tsBackUpParent = m_BackupPlayerObj.transform.parent;

		m_BackupPlayerObj.transform.parent = TsPlayerPosParent;
		m_BackupPlayerObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		// Only the before item scales the model to 50. The after item keeps whatever scale the
		// model had.
		if (in_isBefore)
		{
			m_BackupPlayerObj.transform.localScale = new Vector3(50, 50, 50);
		}
		// The whole model hierarchy moves to the FrontModel layer, and Reset switches it back to
		// Model.
		TeamUtility.ChangeLayersChildlen(m_BackupPlayerObj, "FrontModel");

		// 選択中の選手のidからPlayerDataを見つける
		Network.UserPlayerData[] userPlayers = Singleton<GameStateManager>.Instance.UserPlayers.Value.ToArray();
		// Linear search of the game state's user players by id. The first match is kept.
		for (int i = 0; i < userPlayers.Length; i++)
		{
			if (userPlayers[i].user_player_id == in_userPlayerId)
			{
				m_selectPlayerData = userPlayers[i];
				break;
			}
		}

		// nullチェック
		if (null == m_selectPlayerData)
		{
			// If no player is found, the model stays moved into the popup, but the labels are
			// blanked.
			SetUpNullData(in_isNull);
			return;
		}

		var user_player_data = m_selectPlayerData;

		// データセット
		TeamUtility.SetUserPlayerData(user_player_data);

		// Both TeamUtility calls come before the reads below. Those reads take no player argument,
		// so they show this player only through TeamUtility's current state.
		TeamUtility.GetPlayerData(user_player_data.player_id);

		// 各種表示部分の設定
		// サブポジション以外をとりあえず表示

		PositionIcon.gameObject.SetActive(true);
		PositionIcon.spriteName = PlayerDataUtility.GetPositionIconName(TeamUtility._PlayerData.position_id_main);

		PlayerName.text = DataBase.PlayerNames.ChangeFromSamePlayerId(TeamUtility._PlayerData.same_player_id);
		PlayerLevel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_LV") + TeamUtility.GetNowPlayerLevel().ToString();

		int iTotalPower = TeamUtility.TotalPower();
		// Total power is written twice: with the localized prefix into PlayerTotalPower, and bare
		// into TotalPowerLabel. Both are wrapped in the colour tag that [-] closes.
		PlayerTotalPower.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_TOTAL_POWER") + PlayerDataUtility.GetColorOfTotalPowerString(iTotalPower) + iTotalPower + "[-]";
		TotalPowerLabel.text = PlayerDataUtility.GetColorOfTotalPowerString(iTotalPower) + TeamUtility.TotalPower() + "[-]";

		// レアリティ

		Rarity.gameObject.SetActive(true);
		// アイコン1個あたり21ピクセル
		Rarity.SetDimensions(DataBase.Rarities.Get(user_player_data.rarity_id).rarity * 21, 21);
		// The strip above is 21 px wide per rarity step, e.g. rarity 5 gives 105 by 21.
		Rarity.color = PlayerDataUtility.GetPlayerRarityColor(user_player_data.player_id);

		StaminaGaugeSprite.gameObject.SetActive(true);
		TeamUtility.SetSatminaComparatively(StaminaGaugeSprite);
		
		if(BlankLabel != null)
		{
			// The blank label is optional and is hidden once a player is shown.
			BlankLabel.gameObject.SetActive(false);
		}
	}
	#endregion
}
