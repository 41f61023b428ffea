/*
 * Fills one player row from a UserPlayerData with the name, main position icon, rarity stars, and
 * level against the rarity's max level. Clicks are reported to the list creator by data index. The
 * highlight and selected marks are plain objects toggled by the two properties and cleared on each
 * successful fill.
 */
using UnityEngine;

namespace RENLEZA
{
	/// <summary>
	/// 選手一覧の一行。ハイライト（カーソル）と選択済みのマークを持つ
	/// </summary>
	public class PlayerListItem : CListBaseObj
	{
		[SerializeField] private UISprite m_positionSprite;		// ポジションアイコン
		[SerializeField] private UISprite m_raritySprite;		// レア度
		[SerializeField] private UILabel m_levelLabel;			// レベル / 最大レベル
		[SerializeField] private GameObject m_highlight;		// ハイライト
		[SerializeField] private GameObject m_selectedMark;		// 選択済みのマーク

		/// <summary>この行の選手</summary>
		public Network.UserPlayerData UserPlayer { get; private set; }

		public bool IsHighlighted
		{
			get { return m_highlight.activeSelf; }
			set { m_highlight.SetActive(value); }
		}

		public bool IsSelected
		{
			get { return m_selectedMark.activeSelf; }
			set { m_selectedMark.SetActive(value); }
		}

		void OnClick()
		{
			// Passes this row's data index, not the player, so the list creator resolves which
			// entry was clicked.
			m_listCreator.itemClicked(ItemDataIndex);
		}

		public override void setUpListData(object in_listOneData)
		{
			UserPlayer = in_listOneData as Network.UserPlayerData;
			// A non-player entry is logged, and the row keeps whatever it showed before, marks
			// included.
			if (UserPlayer == null)
			{
				Debug.LogError("Null Data PlayerListItem + " + itemDataIndex);
				return;
			}
			DataBase.PlayerData playerData = DataBase.Players.Get(UserPlayer.player_id);
			DataBase.RarityData rarityData = DataBase.Rarities.Get(UserPlayer.rarity_id);

			m_baseLabel.text = DataBase.PlayerNames.ChangeFromSamePlayerId(playerData.same_player_id);
			m_positionSprite.spriteName = PlayerDataUtility.GetPositionIconName(playerData.position_id_main);
			// The star sprite is 21 units wide per rarity step, so rarity 3 is sized 63 by 21.
			m_raritySprite.SetDimensions(21 * rarityData.rarity, 21);
			m_raritySprite.color = PlayerDataUtility.GetPlayerRarityColor(playerData.player_id);
			// For level 12 and a max level of 40 this reads as the level text followed by 12 / 40.
			m_levelLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_LV") + " " + UserPlayer.level + " / " + rarityData.max_level;
			// 行は使い回されるので表示を戻す
			IsHighlighted = false;
			IsSelected = false;
		}
	}
}
