/*
 * Fills one row of the raid point-reward list with a points threshold, up to two reward icons and
 * a text line naming each reward with its count, then grays the row out once the player's raid
 * points reach that threshold. Intiialize does the work in one pass: it builds a hidden inventory
 * slot under each icon texture, walks the award list and gives each reward the next free slot
 * index, and picks the icon path by whether the award carries a player id, an item id or an
 * inventory category. SetReceivedStatus uses the slots Intiialize created, so it can only run
 * after it.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider), typeof(UIDragScrollView))]
public class RaidRankingListItemMission : MonoBehaviour 
{
	[SerializeField, Tooltip("【必須】褒賞アイテム名を表示します。")]
	UILabel m_name;
	[SerializeField, Tooltip("【必須】必要ポイント数を表示します。")]
	UILabel m_descLabel;

	//背景やクリア情報のImage類
	[SerializeField] UISprite m_bg;
	[SerializeField] UISprite m_iconClear;
	[SerializeField] UISprite m_pillow;
    [SerializeField] GameObject InventorySlot;

	/// <summary>
	/// Intiialize indexes this from 0 to ITEM_NUM_MAX - 1 and parents one inventory slot under each
	/// entry, so the Inspector must supply at least two textures.
	/// </summary>
	[SerializeField] UITexture[] m_icon = new UITexture[ITEM_NUM_MAX];
	const int ITEM_NUM_MAX = 2;

	/// <summary>
	/// Per slot, the player id, item id or inventory category id placed there; a value above zero
	/// marks the slot as taken, which is how the award loop decides to move to the next index.
	/// </summary>
	[SerializeField] private int[] m_playerOrItem_Id  = new int[]{0, 0}; 
	/// <summary>
	/// Per slot, the reward quantity; it decides whether a name is written and what count text is
	/// appended.
	/// </summary>
	[SerializeField] private int[] m_playerOrItem_count = new int[]{0, 0};
    /// <summary>
    /// Filled by Intiialize and grayed by SetReceivedStatus, one slot per icon texture.
    /// </summary>
    private InventorySlot[] Slots = new InventorySlot[ITEM_NUM_MAX];

	/// <summary>
	///アイコンの初期化
	/// </summary>
	/// <param name="data">表示するポイント報酬データ</param>
	/// <param name="myRaidPoint">自分のレイドポイント</param>
	/// <param name="listNo">リスト内の番号</param>
	public void Intiialize(RaidRanking.PointAwardData data, long myRaidPoint, int listNo)
	{
		// アイコン調整
		foreach(var tex in m_icon)
		{
			// Every icon starts hidden; only slots that receive an award are reactivated below, so
			// an unused second icon stays off.
			tex.gameObject.SetActive(false);
		}

        //Inventoryアイコンの作成
        for(int i = 0; i < ITEM_NUM_MAX; i++)
        {
            // Each slot is a child of its icon texture, so it shows only when that texture's
            // GameObject is active; it starts invisible and frameless, and only shoes or spray
            // awards turn it on.
            var item = NGUITools.AddChild(m_icon[i].gameObject, InventorySlot);
            item.name = "InventoryItem";
            var slot = item.GetComponent<InventorySlot>();
            slot.SetSlotSize(52, 52);
            slot.SetSlotPos(0, 0);
            slot.SetFrameVisible(false);
            slot.SetVisible(false);
            slot.SetDisable(false);
            slot.SetButtonScale(false);
            Slots[i] = slot;
        }

		//「XXポイント分の報酬」という値を設定
		m_name.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.RAID_POINT_GETITEM_MESSAGE), data.raid_point);

		// Cleared here because the first award's name replaces the text and later awards append to
		// it.
		m_descLabel.text = string.Empty;
		
		// アイテム設定
		var index = 0;
		foreach (var item in data.awards) 
		{	
            // With the arrays at {0, 0}, the first award stays at index 0 and fills it; the second
            // sees slot 0 taken and moves to 1; a third moves to 2 and trips the check below. An
            // award with no positive id leaves its slot at 0, so the next award reuses that index.
            if (m_playerOrItem_Id[index] > 0)
			{
				index++;
			}

			//もし、指定されているアイテム数と上限数が同じならForで抜ける。
			if (index >= m_playerOrItem_Id.Length)
			{
				// More awards than slots: all icons are hidden, both labels become dashes and the
				// loop stops; the background and clear state below are still applied.
				Debug.LogError("too match 'point award presents' ! : points=" + data.raid_point + ", Award num=" + data.awards.Count);
				foreach(var tex in m_icon)
				{
					tex.gameObject.SetActive(false);
				}
				m_name.text = "---------------------------";
				m_descLabel.text = "---------------------------";
				break;
			}

			if(item.player_id > 0)
			{	
				m_playerOrItem_Id[index] = item.player_id;
				// Player rewards all use one fixed sprite rather than a per-player image.
				ItemUtility.UpdateItemIcon(m_icon[index], "item_icon00_player_2");
				m_icon[index].gameObject.SetActive(true);
				m_playerOrItem_count[index] = item.count;
			}
			else if( item.item_id > 0)
			{
				m_playerOrItem_Id[index] = item.item_id;
				// The icon name comes from the item master record for this id.
				ItemUtility.UpdateItemIcon(m_icon[index], DataBase.Items.Get(m_playerOrItem_Id[index]).icon);
				m_icon[index].gameObject.SetActive(true);
				m_playerOrItem_count[index] = item.count;
            }
            else if (item.inventory_category_id > 0)
            {
                // For equipment the stored id is the category, while inventory_value_id picks the
                // specific shoes or spray record.
                m_playerOrItem_Id[index] = item.inventory_category_id;
                m_icon[index].gameObject.SetActive(true);
                m_playerOrItem_count[index] = item.count;
                switch (item.inventory_category_id)
                {
                    case (int)OwnerItemData.ItemType.SHOES:
                        var shoes = DataBase.Shoes.Get(item.inventory_value_id);
                        if(shoes == null)
                        {
                            // With no shoes record the icon texture is still active but its slot
                            // stays invisible.
                            Debug.LogWarning("<color=yellow>該当するシューズデータが存在しない。（inventory_value_id : " + item.inventory_value_id + "）</color>");                            
                        }
                        else
                        {
                            //新アイコンシステム用アイコンを設定
                            Slots[index].SetIcon(InventoryIconManager.IconType.Shoes, shoes.image_id);
                            Slots[index].SetRarity((InventorySlot.RarityType)shoes.rarity);
                            Slots[index].SetFrameVisible(true);
                            Slots[index].SetVisible(true);
                        }
                        break;
                    case (int)OwnerItemData.ItemType.SPRAY:
                        var spray = DataBase.Sprays.Get(item.inventory_value_id);
                        if (spray == null)
                        {
                            Debug.LogWarning("<color=yellow>該当するスプレーデータが存在しない。（inventory_value_id : " + item.inventory_value_id + "）</color>");
                        }
                        else
                        {
                            int icon_num;
                            // The spray's icon_file is read as a number for the slot icon; a
                            // non-numeric value falls back to 0.
                            if (!int.TryParse(spray.icon_file, out icon_num))
                            {
                                icon_num = 0;
                            }
                            //新アイコンシステム用アイコンを設定
                            Slots[index].SetIcon(InventoryIconManager.IconType.Spray, icon_num);
                            Slots[index].SetRarity((InventorySlot.RarityType)spray.rarity);
                            Slots[index].SetFrameVisible(true);
                            Slots[index].SetVisible(true);
                        }
                        break;
                    default:
                        // An unknown category only logs; the slot stays invisible.
                        Debug.Log("<color=red>装備品カテゴリが存在しません(" + item.inventory_category_id + ")</color>");
                        break;
                }
            }

			// 名前欄に直接記入
			if( m_playerOrItem_count[index] > 0)
			{
				// Names are written only for rewards with a positive count.
				string name = null;
				string rarity = null;
				if(item.player_id > 0) //プレイヤーだったら
				{
					var data1 = DataBase.Players.Get(item.player_id);
					var data2 = DataBase.Rarities.Get(data1.rarity_id);
					// Player name is built as base name, then season text, then the helper's color
					// string followed by the star-rarity text, closed by "[-]" which ends the NGUI
					// color tag; the star count comes from the player's rarity_id record.
					string colorChange = PlayerDataUtility.GetPlayerRarityColorString(data1.player_id);
					name = DataBase.PlayerNames.ChangeFromPlayerId(data1.player_id);
					name += string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.COMMON_PLAYERS_SEASON), data1.season);
					rarity += string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.COMMON_STAR_NUMBER), data2.rarity);
					name = name + colorChange + rarity + "[-]";
				}
				else if(item.item_id > 0)	//アイテムだったら
				{
					name = DataBase.TextDataManagerBase<DataBase.ItemNames>.Change(m_playerOrItem_Id[index]);
				}
                else if (item.inventory_category_id > 0)
                {
                    switch (item.inventory_category_id)
                    {
                        case (int)OwnerItemData.ItemType.SHOES:
                            var shoes = DataBase.Shoes.Get(item.inventory_value_id);
                            if (shoes == null)
                            {
                                Debug.LogWarning("<color=yellow>該当するシューズデータが存在しない。（inventory_value_id : " + item.inventory_value_id + "）</color>");
                            }
                            else
                            {
                                name = DataBase.TextDataManagerBase<DataBase.ShoesNames>.Change(item.inventory_value_id);
                                // Opens an NGUI color tag around the star-rarity text, closed by
                                // "[-]" two lines down.
                                name += string.Format("[{0}]", "ffd50f");
                                name += string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.COMMON_STAR_NUMBER), shoes.rarity);
                                name += "[-]";
                            }
                            break;
                        case (int)OwnerItemData.ItemType.SPRAY:
                            var spray = DataBase.Sprays.Get(item.inventory_value_id);
                            if (spray == null)
                            {
                                Debug.LogWarning("<color=yellow>該当するスプレーデータが存在しない。（inventory_value_id : " + item.inventory_value_id + "）</color>");
                            }
                            else
                            {
                                name = DataBase.TextDataManagerBase<DataBase.SprayNames>.Change(item.inventory_value_id);
                                name += string.Format("[{0}]", "ffd50f");
                                name += string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.COMMON_STAR_NUMBER), spray.rarity);
                                name += "[-]";
                            }
                            break;
                        default:
                            Debug.Log("<color=red>装備品カテゴリが存在しません(" + item.inventory_category_id + ")</color>");
                            break;
                    }
                }


				if(!string.IsNullOrEmpty(name))
				{
					// The first slot replaces the label text; the second is joined with " / ".
					if(index == 0)
					{
						m_descLabel.text = name;
					}
					else
					{
						m_descLabel.text += string.Format(" / {0}", name);
					}
				}
			}
			
			//ラベルの部分
			if(m_playerOrItem_count[index] == 1 && item.player_id > 0 )
			{
				//プレイヤーアイコンならば何もいらない
			}
			else 
			{
				// Count text is appended for every reward except a single player: a player with
				// count 1 adds nothing, an item with count 3 appends the formatted count; the
				// format's first argument is left empty.
				m_descLabel.text += string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.COMMON_ITEM_NUMBER), string.Empty, m_playerOrItem_count[index]);
			}
			
			
		}
		
		//背景画像を差し替え
		if (m_bg != null)
		{
			// Rows alternate backgrounds by position: listNo 0 uses Table_bg01, listNo 1 uses
			// Table_bg02, listNo 2 Table_bg01 again.
			if (listNo % 2 == 0)
			{
				m_bg.spriteName = "Table_bg01";
			}
			else
			{
				m_bg.spriteName = "Table_bg02";
			}
		}
		
		// 達成できていないならクリアアイコンを隠し、達成済みならグレーアウトする
		if(myRaidPoint < data.raid_point)
		{
			// Below the threshold (450 points against 500) the clear icon is hidden; exactly 500
			// already counts as achieved and goes to SetReceivedStatus.
			m_iconClear.gameObject.SetActive(false);
		}
		else
		{
			SetReceivedStatus();
		}
	}
	
	/// <summary>
	/// 「もう受け取ったよ～」的なステータス設定
	/// </summary>
	void SetReceivedStatus()
	{
		// Tints every label, icon, slot and decoration gray; the clear icon stays visible, so an
		// achieved row shows grayed with its clear mark.
		m_name.color =  Color.gray;
		m_descLabel.color =  Color.gray;
		
		foreach(var tex in m_icon)
		{
            tex.color = Color.gray;
		}

        // Relies on Intiialize having filled every entry of Slots.
        foreach (var tex in Slots)
        {
            tex.SetGrayout(true);
        }
		
		m_bg.color = Color.gray;
		m_iconClear.color = Color.gray;
		m_pillow.color = Color.gray;
	}

}
