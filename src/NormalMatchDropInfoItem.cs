/*
 * Fills one drop list row as either a player or an item. Each initializer picks header or
 * centre-line styling, shows its own sub-object and hides the other, then fills names and counts
 * from the database.
 */
using UnityEngine;

/// <summary>
/// ガチャ排出アイテム情報
/// </summary>
public class NormalMatchDropInfoItem : MonoBehaviour
{
	[SerializeField]
	[Header("ヘッド部分")]
	private GameObject Header;

	[Header("2番目以降のセンターライン")]
	[SerializeField]
	private GameObject centerLine;

	[SerializeField]
	GameObject playerObject;

	[SerializeField]
	private UILabel m_player_exposition;
	[SerializeField]
	private UILabel m_player_level;

	[SerializeField]
	private UISprite player;
	[SerializeField]
	private UISprite m_position;
	[SerializeField]
	private UISprite m_rarity;

	[SerializeField]
	GameObject m_item_Object;
	
	[SerializeField]
	UITexture m_item_Sprite;

	[SerializeField]
	UILabel m_cnt_Label;

	[SerializeField]
	UILabel m_item_name;

	public void InitialPlayer(int player_id, int cnt, int level, bool isOne)
	{

		// アイテム一つなのでヘッドをセンターラインにする、
		if (isOne)
		{
			Header.SetActive(true);
			centerLine.SetActive(false);
		}

		// 複数なのでヘッドを消す
		if (!isOne)
		{
			Header.SetActive(false);
			centerLine.SetActive(true);
		}

		// 選手オブジェクトの表示
		playerObject.SetActive(true);
		m_item_Object.SetActive(false);

		player.spriteName = "item_icon00_player_2";

		var playerData = DataBase.Players.Get(player_id);


		// The rarity bar grows 21 units wide per rarity level, so rarity 3 gives a 63 by 21
		// sprite.
		var rarityData = DataBase.Rarities.Get(playerData.rarity_id);
		m_rarity.color = PlayerDataUtility.GetPlayerRarityColor(playerData.player_id);
		m_rarity.SetDimensions(21 * rarityData.rarity, 21);
		m_position.spriteName = PlayerDataUtility.GetPositionIconName(playerData.position_id_main);
		m_player_exposition.text = DataBase.PlayerNames.ChangeFromPlayerId(playerData.player_id);
		m_player_exposition.text += string.Format(DataBase.TextResources.Change("COMMON_PLAYERS_SEASON"), playerData.season);

		// A rarity_id of 0 falls back to the rarity of TeamUtility._PlayerData, which also
		// supplies the rarity when playerData is null. That rarity's max_level is the upper value
		// in the level text.
		var rare = playerData != null
				   ? DataBase.Rarities.Get(playerData.rarity_id == 0 ? TeamUtility._PlayerData.rarity_id : playerData.rarity_id) //PlayerDataの時はrareity_idが入ってこないため、rarity_id == 0の場合はチームに設定されてるプレイヤーで計算を行う
				   : DataBase.Rarities.Get(TeamUtility._PlayerData.rarity_id);     //FreeRimitがかかってる切り捨て

		var limitLevel = rare.max_level;
		m_player_level.text = DataBase.TextResources.Change("COMMON_LV") + level.ToString() + " / " + limitLevel.ToString();
		// The level text is built, but its label is hidden.
		m_player_level.gameObject.SetActive(false);

		// 個数の設定
		if (cnt > 1)
		{
			// The count is appended to the name only when it is above one, so a single player
			// shows no number.
			m_player_exposition.text += string.Format(DataBase.TextResources.Change("COMMON_ITEM_NUMBER"), string.Empty, cnt.ToString());
		}
	}

	/// <summary>
	/// 初期化処理（アイテム）
	/// </summary>
	public void InitialItem(int item_id , int cnt , bool isOne)
	{
		// アイテム一つなのでヘッドをセンターラインにする、
		if (isOne)
		{
			Header.SetActive(true);
			centerLine.SetActive(false);
		}

		// 複数なのでヘッドを消す
		if (!isOne)
		{
			Header.SetActive(false);
			centerLine.SetActive(true);
		}
		// オブジェクトの表示
		playerObject.SetActive(false);
		// Unlike the player form, the count always goes into its own label, even for a single
		// item.
		m_item_Object.SetActive(true);

		// The icon comes from the item record's icon field, and the name and count labels are
		// filled from the item id and cnt.
		var ItemData = DataBase.Items.Get(item_id);
		ItemUtility.UpdateItemIcon(m_item_Sprite, DataBase.Items.Get(item_id).icon);
		m_item_name.text = DataBase.ItemNames.Change(item_id);
		m_cnt_Label.text = string.Format(DataBase.TextResources.Change("COMMON_ITEM_NUMBER"), string.Empty, cnt.ToString());

	}
}
