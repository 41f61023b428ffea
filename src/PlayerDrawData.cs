/// <summary>
/// チーム画面で必要な表示情報を管理する
/// </summary>
using UnityEngine;

/// <summary>
/// Display for one slot on the team screen. SetupData fills icons and labels from the player
/// TeamUtility currently holds. On the user's side, the sort order chosen in TeamScene's search
/// window decides whether power, level or rarity is shown.
/// </summary>
public class PlayerDrawData : MonoBehaviour
{

	#region Edit parametor
	[Header("メインポジションアイコン")]
	[SerializeField]
	private UISprite PositionIcon = null;
	[Header("スタミナゲージ")]
	[SerializeField]
	private UISprite GaugeSprite = null;
	[Header("総合力")]
	[SerializeField]
	private UILabel TotalPower = null;
	[Header("配置ポジションごとのボーナス値表示用c")]
	[SerializeField]
	private UILabel EffectPower = null;
	[Header("レベルもしくはレアリティ表示用")]
	[SerializeField]
	private UILabel LvOrRarity = null;
	/// <summary>
	/// バックカラー
	/// </summary>
	[SerializeField]
	[Header("配置箇所に選手データが無いときに表示する画像")]
	private UISprite EmptySprite = null;
	[Header("スタミナゲージのオブジェクト")]
	[SerializeField]
	private GameObject GaugeObj = null;
	[Header("マーカー画像")]
	[SerializeField]
	private UISprite MakerSprite = null;
	[Header("戦術一致用画像")]
	[SerializeField]
    private UISprite TacticsIcon = null;
	#endregion
	#region member variable  ( I )
	/// <summary>
	/// Looked up on the first SetupData call, kept afterwards and cleared on destroy.
	/// </summary>
	private TeamScene m_teamScene = null;
	private bool m_isDrawPositionIcon = true;
	#endregion

	#region member variable  ( II )
	#endregion

	#region accessor

	/// <summary>
	/// Fetched with GetComponent on each access rather than cached.
	/// </summary>
	public TweenAlpha TacticsIconAlpha
	{
		get { return TacticsIcon.gameObject.GetComponent<TweenAlpha>(); }
	}
	#endregion

	#region public  method

	#endregion

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnDestroy()
	{
		m_teamScene = null;
	}

	/// <summary>
	/// ポジションとスタミナゲージの切り替え
	/// </summary>
	/// <param name="in_isDrawPositionIcon"></param>
	public void ChangeActiveIcon(bool in_isDrawPositionIcon)
	{
		// SetupData turns both on again at its end, so call this after SetupData to keep one of
		// them hidden.
		m_isDrawPositionIcon = in_isDrawPositionIcon;

		if (m_isDrawPositionIcon)
		{
			PositionIcon.gameObject.SetActive(true);
			GaugeSprite.gameObject.SetActive(false);
		}
		else
		{
			PositionIcon.gameObject.SetActive(false);
			GaugeSprite.gameObject.SetActive(true);
		}

	}
	/// <summary>
	/// マーキングを設定する
	/// </summary>
	/// <param name="in_isActive"></param>
	public void SelectMaker(bool in_isActive)
	{
		MakerSprite.gameObject.SetActive(in_isActive);
	}

	/// <summary>
	/// 引数で与えられた選択情報
	/// 		in_isNull
	/// 		in_isUser
	/// 		を元に表示をセットアップする
	/// </summary>
	public void SetupData(bool in_isNull = false, bool in_isUser = true)
	{

		if (m_teamScene == null)
		{
			// Found by GameObject name. A GameObject named SceneState with a TeamScene component
			// must exist when SetupData first runs.
			m_teamScene = GameObject.Find("SceneState").GetComponent<TeamScene>();
		}

		// データがnullの場合に別途表示するオブジェクトを加工
		if (in_isNull)
		{
			// For an empty slot, the placeholder appears only on the user's side, and the partner
			// side stays blank.
			EmptySprite.gameObject.SetActive(in_isUser);

			// The tween is stopped before the icon is hidden.
			TacticsIconAlpha.enabled = false;
			TacticsIcon.gameObject.SetActive(false);

			PositionIcon.spriteName = string.Empty;
			TotalPower.text = string.Empty;
			EffectPower.text = string.Empty;
			LvOrRarity.text = string.Empty;
			//非表示なので消してみる
			PositionIcon.gameObject.SetActive(false);
			GaugeSprite.gameObject.SetActive(false);

			// Returning here means no TeamUtility player fields are read for an empty slot.
			return;
		}

		// The gauge sits 45 units to the right on the user's side and 45 to the left on the
		// partner's, at height 62.
		GaugeObj.transform.localPosition = new Vector3((in_isUser ? 45 : -45), 62f, 0f);
		EmptySprite.gameObject.SetActive(false);
		// Everything is hidden first and shown again only after the values are set at the end.
		PositionIcon.gameObject.SetActive(false);
		GaugeSprite.gameObject.SetActive(false);
		SelectMaker(false);

		// ポジションアイコン、総合力、スタミナなど共通して表示する値はここでセットアップ
		// PositionIcon
		PositionIcon.spriteName = PlayerDataUtility.GetPositionIconName(TeamUtility._PlayerData.position_id_main);

		// スタミナゲージ
		TeamUtility.SetSatminaComparatively(GaugeSprite);

		// 総合力
		System.Text.StringBuilder baseStringBuilder = new System.Text.StringBuilder();
		// All three labels are cleared so text from a previous sort mode does not remain. Each
		// case below fills only its own label, and sort types with no case leave all three empty.
		TotalPower.text = string.Empty; EffectPower.text = string.Empty; LvOrRarity.text = string.Empty;

		// The partner side always uses the None layout, so only the user's side follows the search
		// window's sort order.
		SearchPopupGroup.PlayerSortType searchSortIndex = in_isUser
			? m_teamScene.SearchWindowComponent.SearchConditionIndex
			: SearchPopupGroup.PlayerSortType.None;

		// 並び順の値によって追加で表示する値もセットアップ
		switch (searchSortIndex)
		{
			// The None, bench stamina and total power orders all show total power plus the slot
			// bonus.
			case SearchPopupGroup.PlayerSortType.None:
			case SearchPopupGroup.PlayerSortType.Stamina_Bench:
			case SearchPopupGroup.PlayerSortType.TotalPower:
				{
					// 現在のスタメン・補欠メンバー
					var memberArray = in_isUser ? TeamUtility._UserTeamData : TeamUtility._PartnerTeamData;

					PositionId enumPosition = PositionId.None;
					int[] starterMemberArray = TeamUtility.GetTeamMemberArray(memberArray, UserTeamCategory.StartingMember);

					// The slot is the 1-based index among the starters, e.g. the third starter
					// gives PositionId 3. Non-starters keep None.
					for (int i = 0; i < starterMemberArray.Length; i++)
					{
						if(starterMemberArray[i]==TeamUtility._UserPlayerData.user_player_id)
						{
							enumPosition = (PositionId)i + 1;
						}
					}
					// The equipped base power is the reference. A non-starter uses it as its
					// total, so its difference is always 0.
					int iBaseTotalPower = TeamUtility.TotalPowerEquip(true);
					// ０がとれないので、総合力のほうで処理をとる
					int iTotalPower = (enumPosition != PositionId.None) ?
							TeamUtility.TotalPower(enumPosition) :
							iBaseTotalPower;

					// e.g. a slot power of 1200 against a base of 1150 gives 50, and 1100 gives
					// -50.
					int iEffectTotalPower = iTotalPower - iBaseTotalPower;

					baseStringBuilder.Append(PlayerDataUtility.GetColorOfTotalPowerString(iTotalPower));
					// With no difference, only the coloured total is shown and EffectPower stays
					// empty.
					if (0 == iEffectTotalPower)
					{
						baseStringBuilder.Append(iTotalPower.ToString());
						baseStringBuilder.Append("[-]");
					}
					else
					{
						string plus = PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_RED");
						string minus = PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_BLUE");

						baseStringBuilder.Append(iTotalPower + "[-]");
						// A positive difference gets the red colour and an explicit plus sign,
						// e.g. (+50). A negative one gets the blue colour and keeps its own minus
						// sign, e.g. (-50).
						EffectPower.text = ((iEffectTotalPower > 0) ? (plus + "(+") : (minus + "(")) + iEffectTotalPower.ToString() + ")" + "[-]";
					}

					TotalPower.text = baseStringBuilder.ToString();
					break;
				}
			// The level sort fills only a yellow level label, and TotalPower and EffectPower stay
			// empty.
			case SearchPopupGroup.PlayerSortType.Level:
				{
					// レベル揃え
					baseStringBuilder.Append(PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_YELLOW"));
					baseStringBuilder.Append(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_LV") + TeamUtility._UserPlayerData.level);
					baseStringBuilder.Append("[-]");
					LvOrRarity.text = baseStringBuilder.ToString();

					break;
				}
			// The rarity sort builds its text key from the rarity value, e.g. rarity 4 looks up
			// COMMON_PLAYER_RARITY_LV4. The text is coloured by the player's rarity colour.
			case SearchPopupGroup.PlayerSortType.Rarity:
				{
					// レアリティ順
					baseStringBuilder.Append(PlayerDataUtility.GetPlayerRarityColorString(TeamUtility._PlayerData.player_id));
					baseStringBuilder.Append(DataBase.TextDataManagerBase<DataBase.TextResources>.Change(
												"COMMON_PLAYER_RARITY_LV" + (DataBase.Rarities.Get(TeamUtility._PlayerData.rarity_id)).rarity.ToString()));
					baseStringBuilder.Append("[-]");
					LvOrRarity.text = baseStringBuilder.ToString();

					break;
				}
		}

		baseStringBuilder = null;

		// The icon and the gauge are both shown here, after the values are in place.
		PositionIcon.gameObject.SetActive(true);
		GaugeSprite.gameObject.SetActive(true);
        //戦術との一致
        if (TeamUtility._PlayerData.player_type_id == (in_isUser ? TeamUtility._UserTeamData.tactics_id : TeamUtility._PartnerTeamData.tactics_id)
            || TeamUtility._PlayerData.player_type_id == 6)
        {
            // The tactics icon shows when the player type equals this side's tactics_id or is 6.
            // Otherwise its tween is stopped and it is hidden. Showing it does not touch the
            // tween's enabled state.
            TacticsIcon.gameObject.SetActive(true);
        }
        else
        {
            TacticsIconAlpha.enabled = false;
            TacticsIcon.gameObject.SetActive(false);
        }
    }
}
