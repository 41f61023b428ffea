/*
 * Fills one row of the point-reward list with a heading built from the row's required point total,
 * up to two reward icons, a description line naming each reward with its count, and an alternating
 * background. Initialization first creates an inventory slot under each icon texture. It then
 * walks the row's awards, storing each award's id and count at the current display position.
 * Players and items draw on the texture itself, while shoes and sprays use the slot. When the
 * player's point total has reached the requirement, the whole row is grayed.
 */
using UnityEngine;

using DataBase;

/// <summary>
/// 【アリーナランキング：ポイント報酬リスト１行ビュー】
/// </summary>
[RequireComponent(typeof(BoxCollider), typeof(UIDragScrollView))]
public class ArenaRankingListItemMission : MonoBehaviour
{
    /// <summary>
    /// 褒賞アイテム名表示ラベル
    /// </summary>
    [Tooltip("【必須】褒賞アイテム名を表示します。")]
    [SerializeField]
    private UILabel		Name;

    [Tooltip("【必須】必要ポイント数を表示します。")]
    [SerializeField]
    private UILabel		DescLabel;

	[SerializeField]
	private UISprite	Background;

	[SerializeField]
	private UISprite	IconClear;

	[SerializeField]
	private UISprite	Pillow;

	[SerializeField]
	private GameObject	InventorySlot;	// インベントリアイテム用スロット

	/// <summary>
	/// Per-row id and count of each shown reward, indexed by display position 0 or 1. An id above
	/// zero marks that position as taken, which is how the award loop decides to move on.
	/// </summary>
	private int[]					PlayerOrItemId		= new int[2];
	private int[]					PlayerOrItemCount	= new int[2];
	/// <summary>
	/// Filled by Intiialize with the slots it creates. SetReceivedStatus grays these slots, so it
	/// relies on Intiialize having run first.
	/// </summary>
	private InventorySlot[]			Slots				= new InventorySlot[2];
	[SerializeField]
	private UITexture[]				IconSprites			= new UITexture[2];	// アイコン画像表示用
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_data">報酬情報</param>
	/// <param name="_listNo">リスト表示の行番号</param>
	public void Intiialize(ArenaRanking.TotalPointAwardData _data, long _totalArenaPoint, int _listNo)
	{
		// テクスチャを全て非表示に
		foreach(var tex in IconSprites)
		{
			tex.gameObject.SetActive(false);
		}

		// インベントリアイテム用プレハブを指定場所に生成
		for ( int i = 0; i < Slots.Length; ++i )
		{
			// Each slot is parented to the icon texture of the same index, so IconSprites needs at
			// least as many entries as Slots. Slots start hidden and frameless and are shown only
			// for shoe or spray rewards.
			GameObject slot = NGUITools.AddChild(IconSprites[i].gameObject, InventorySlot);
			slot.name = "InventoryItem";
			InventorySlot inventorySlot = slot.GetComponent<InventorySlot>();
			inventorySlot.SetSlotSize(52, 52);
			inventorySlot.SetSlotPos(0, 0);
			inventorySlot.SetFrameVisible(false);
			inventorySlot.SetVisible(false);
			inventorySlot.SetDisable(false);
			inventorySlot.SetButtonScale(false);
			Slots[i] = inventorySlot;
		}


		Name.text = string.Format( TextDataManagerBase<TextResources>.Change( "ARENA_MATCH_GETITEM_MESSAGE" ), _data.TotalArenaPoint );

		DescLabel.text = string.Empty;
        int findIndex = 0;
		foreach ( var award in _data.Awards )
		{
			// １コマに表示できるのは２種類まで
			if ( 0 < PlayerOrItemId[findIndex] )
			{
				findIndex++;
			}

			// 表示できる種類数を超えていたら
			if ( PlayerOrItemId.Length <= findIndex )
			{
				Debug.LogError( "too match 'point award presents' ! : points=" + _data.TotalArenaPoint + ", Award num=" + _data.Awards.Count );
				
				// テクスチャを全て非表示に
				foreach ( var tex in IconSprites )
				{
					tex.gameObject.SetActive( false );
				}
				Name.text = "---------------------------";
				DescLabel.text = "---------------------------";
				break;
			}

			if ( 0 < award.player_id )
			{
				PlayerOrItemId[findIndex] = award.player_id;
				ItemUtility.UpdateItemIcon(IconSprites[findIndex], "item_icon00_player_2");
				IconSprites[findIndex].gameObject.SetActive(true);
				PlayerOrItemCount[findIndex] = award.count;
			}
			else if ( 0 < award.item_id )
			{
				PlayerOrItemId[findIndex] = award.item_id;
				// アイテムアイコン表示
				ItemUtility.UpdateItemIcon(IconSprites[findIndex], ManagerBase<Items, ItemData>.Get(PlayerOrItemId[findIndex]).icon);
				IconSprites[findIndex].gameObject.SetActive(true);
				PlayerOrItemCount[findIndex] = award.count;
			}
			else if ( 0 < award.inventory_category_id )
			{
				PlayerOrItemId[findIndex] = award.inventory_category_id;
				// The texture component is disabled while its GameObject is activated, so the
				// image is hidden but the child inventory slot stays on screen.
				IconSprites[findIndex].enabled = false;			// 後でインベントリアイテムを生成するので、ここでは非表示にしておく。
				PlayerOrItemCount[findIndex] = award.count;
				IconSprites[findIndex].gameObject.SetActive(true);
				switch ( award.inventory_category_id )
				{
				// A missing shoe or spray record only logs a warning and leaves the slot hidden.
				// The count is still stored, so the count text is still appended below.
				case 1:	// 靴(1)

					ShoesData shoes = ManagerBase<Shoes, ShoesData>.Get(award.inventory_value_id);
					if ( shoes == null )
					{
						Debug.LogWarning( "<color=yellow>該当するシューズデータが存在しない。（inventory_value_id : " + award.inventory_value_id + "）</color>");
						break;
					}
					Slots[findIndex].SetIcon(InventoryIconManager.IconType.Shoes, shoes.image_id);
					Slots[findIndex].SetRarity((InventorySlot.RarityType)shoes.rarity);
					Slots[findIndex].SetFrameVisible(true);
					Slots[findIndex].SetVisible(true);

					break;
				case 2:	// スプレー(2)

					SprayData spray = ManagerBase<Sprays, SprayData>.Get(award.inventory_value_id);
					if ( spray == null )
					{
						Debug.LogWarning( "<color=yellow>該当するスプレーデータが存在しない。（inventory_value_id : " + award.inventory_value_id + "）</color>");
						break;
					}
					int imageId;
					// A non-numeric icon_file falls back to image id 0 rather than stopping the
					// row.
					if ( !int.TryParse(spray.icon_file, out imageId) )
					{
						imageId = 0;
					}
					Slots[findIndex].SetIcon(InventoryIconManager.IconType.Spray, imageId);
					Slots[findIndex].SetRarity((InventorySlot.RarityType)spray.rarity);
					Slots[findIndex].SetFrameVisible(true);
					Slots[findIndex].SetVisible(true);

					break;
				default:
					Debug.Log("<color=red>装備品カテゴリが存在しません(" + award.inventory_category_id + ")</color>");
					break;
				}
			}

			// Name text is built only for a positive stored count, and the category checks above
			// are repeated here to pick the name source.
			if ( 0 < PlayerOrItemCount[findIndex] )
			{
				string itemName = null;
				string itemCount = null;
				if ( 0 < award.player_id )
				{
					//▼プレイヤーの時
					PlayerData play = ManagerBase<Players, PlayerData>.Get(award.player_id);
					RarityData rarity = ManagerBase<Rarities, RarityData>.Get(play.rarity_id);

					string colorStr = PlayerDataUtility.GetPlayerRarityColorString(play.player_id);
					// プレイヤー名を語尾指定付きで表示する
					itemName = PlayerNames.ChangeFromPlayerId(play.player_id);
					itemName += string.Format(TextDataManagerBase<TextResources>.Change("COMMON_PLAYERS_SEASON"), play.season);

					// itemCount starts null, and C# treats null as empty in concatenation, so this
					// yields just the star text. The player name is then followed by that text,
					// wrapped in the rarity colour tag and closed with NGUI's [-].
					itemCount += string.Format(TextDataManagerBase<TextResources>.Change("COMMON_STAR_NUMBER"), rarity.rarity);
					//レアリティーステータスをカラー付きで表示する
					itemName = itemName + colorStr + itemCount + "[-]";
				}
				else if ( 0 < award.item_id )
				{
					//▼アイテムの時
					itemName = ItemNames.Change(PlayerOrItemId[findIndex]);
				}
				else if ( 0 < award.inventory_category_id )
				{
					//▼インベントリ装備の時
					switch ( award.inventory_category_id )
					{
					case 1:	// 靴(1)

						ShoesData shoes = ManagerBase<Shoes, ShoesData>.Get(award.inventory_value_id);
						if ( shoes == null )
						{
							Debug.LogWarning( "<color=yellow>該当するシューズデータが存在しない。（inventory_value_id : " + award.inventory_value_id + "）</color>");
							break;
						}
						itemName = ShoesNames.Change(award.inventory_value_id);

						itemName += string.Format("[{0}]", "ffd50f");
						itemName += string.Format(TextDataManagerBase<TextResources>.Change("COMMON_STAR_NUMBER"), shoes.rarity);
						itemName += "[-]";

						break;
					case 2:	// スプレー(2)

						SprayData spray = ManagerBase<Sprays, SprayData>.Get(award.inventory_value_id);
						if ( spray == null )
						{
							Debug.LogWarning( "<color=yellow>該当するスプレーデータが存在しない。（inventory_value_id : " + award.inventory_value_id + "）</color>");
							break;
						}
						itemName = SprayNames.Change(award.inventory_value_id);

						itemName += string.Format("[{0}]", "ffd50f");

						itemName += string.Format(TextDataManagerBase<TextResources>.Change("COMMON_STAR_NUMBER"), spray.rarity);
						itemName += "[-]";
						break;
					default:
						Debug.Log("<color=red>装備品カテゴリが存在しません(" + award.inventory_category_id + ")</color>");
						break;
					}
				}

				if ( !string.IsNullOrEmpty(itemName) )
				{
					// The first position replaces the label text, and the second is appended after
					// a slash.
					if ( findIndex == 0 )
					{
						DescLabel.text = itemName;
					}
					else
					{
						DescLabel.text += string.Format(" / {0}", itemName);
					}
				}
			}
			// The count suffix is skipped only for a single player reward. Every other award gets
			// the localized count appended, even one that produced no name text.
			if ( PlayerOrItemCount[findIndex] == 1 && 0 < award.player_id ) { }
			else
			{
				DescLabel.text += string.Format( TextDataManagerBase<TextResources>.Change( "COMMON_ITEM_NUMBER" ), string.Empty, PlayerOrItemCount[findIndex] );
			}
		}
		
		if ( null != Background )
		{
			// Even row numbers use the first sprite and odd ones the second, giving alternating
			// stripes.
			if ( _listNo % 2 == 0 )
			{
				Background.spriteName = "Table_bg01";
			}
			else
			{
				Background.spriteName = "Table_bg02";
			}
		}

		// A row whose requirement exceeds the player's total hides the clear mark. For example,
		// with 300 points a 500-point row hides it, while a 300-point row counts as reached and is
		// grayed.
		if ( _totalArenaPoint < _data.TotalArenaPoint )
		{
			IconClear.gameObject.SetActive( false );
		}
		else
		{
			// 受け取ったアイテムを灰色にする
			SetReceivedStatus();
		}
	}

	private void SetReceivedStatus()
	{
		Name.color = Color.gray;
		DescLabel.color = Color.gray;

		foreach ( var tex in IconSprites )
		{
			tex.color = Color.gray;
		}
		foreach ( InventorySlot slot in Slots )
		{
			slot.SetGrayout(true);
		}
		Background.color = Color.gray;
		IconClear.color = Color.gray;
		Pillow.color = Color.gray;
	}
}
