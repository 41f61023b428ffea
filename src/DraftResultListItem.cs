/*
 * Fills one row of the draft result list from either a drawn entry (UserGetTargetData) or an owned
 * player (UserPlayerData). setUpListData dispatches on the data type; SetupGachaListItem then
 * chooses between a player, item or equipment layout. Each layout writes its texts, picks the
 * alternating background and calls SetObjectActive so that only that layout's widgets show.
 * PlayTween slides the row at a given Y and reports the row's data index and number through a
 * callback once the tween stops. OnDestroy calls kill, which runs the base cleanup and destroys
 * the game object.
 */
using UnityEngine;
using System.Collections;
using Network;
using ItemData = DataBase.ItemData;
using DataBase;

public class DraftResultListItem : CListBaseObj
{
	[Header("選手名はbaseLabelに")]
	[SerializeField]
	[Header("アイテムラベル")]
	private UILabel		itemName		= null;

	[SerializeField]
	[Header("アイテムアイコン")]
	private UITexture	itemIcon		= null;

	[Header("メインポジションアイコン")]
	[SerializeField]
	private UISprite	PositionIcon	= null;

	[SerializeField]
	[Header("選手のレアリティ")]
	private UISprite	Rarity			= null;

	[Header("レベル")]
	[SerializeField]
	private UILabel		Level			= null;

	[Header("総合力")]
	[SerializeField]
	private UILabel		TotalPower		= null;

	[Header("リスト背景")]
	[SerializeField]
	private UISprite	Background		= null;

	[SerializeField]
	[Header("選手詳細ボタン")]
	private GameObject PlayerDetailButton;

	[Header("リストアイテムアニメーション用")]
	[SerializeField]
	private TweenPosition	TwPos	= null;

	[SerializeField]
	[Header("装備品表示用")]
	private InventorySlot	InventorySlotScript = null;

	public string	ButtonName
	{
		// Setup methods name the detail button "Button_" plus the row's ItemNumber, which tells
		// the rows' buttons apart.
		set{ PlayerDetailButton.name = value; }
	}

	protected override void init()
	{
		base.init();
	}

	// Use this for initialization
	void Start()
	{
		this.init();
	}

	void OnDestroy()
	{
		this.kill();
	}

	protected override void kill(){
		base.kill();
		Destroy(this.gameObject);
	}

	void Update()
	{
		// Visibility is re-checked only on frames where moveCheck returns true.
		if(this.moveCheck())
		{
			this.checkVisibilty();
		}
	}

	protected override void checkVisibilty()
	{
		base.checkVisibilty();
	}

	protected override bool moveCheck()
	{
		return base.moveCheck();
	}

	public override bool verifyVisibility()
	{
		return base.verifyVisibility();
	}

	public void OnPushButton()
	{
		m_listCreator.itemIsPushButton();
	}

	public override void setUpListData(object in_listOneData)
	{
		// The types are tried in order; data of any other type leaves the row unchanged.
		UserGetTargetData userGetTarget = in_listOneData as UserGetTargetData;
		if(userGetTarget != null)
		{
			this.SetupGachaListItem(userGetTarget);
			return;
		}
		UserPlayerData userPlayerData = in_listOneData as UserPlayerData;
		if( userPlayerData != null)
		{
			this.SetupPlayer(userPlayerData);
			return;
		}
	}


	/// <summary>
	/// パックから当選した選手の1行を作成する(結果発表)
	/// </summary>
	/// <param name='_target'>
	/// _target.
	/// </param>
	public void SetupGachaListItem(UserGetTargetData _target)
	{
		PlayerData playerData = ManagerBase<Players, PlayerData>.Get(_target.player_id);
		
		ItemData item = ManagerBase<Items, ItemData>.Get(_target.item_id);
		
		// 選手データが取得できたら
		bool isUserPlayerData = (playerData != null);
		bool isIventoryItem = false;
		// A nonzero equipment category clears the player case even when player data was found. The
		// item check still comes before the equipment branch, so category 1 together with a known
		// item_id shows the item layout.
		if(_target.inventory_category_id != 0)
		{
			isUserPlayerData = false;
			isIventoryItem = true;
		}

		// For cnt 3 the shown name is rebuilt through COMMON_ITEM_NUMBER from the current text and
		// 3; cnt 1 or 0 leaves it as is.
		bool isMulty = _target.cnt >1;
		
		
		if (isUserPlayerData)
		{
			SetupPlayer(CopyUserPlayerData(playerData));

			if(isMulty)
			{
				m_baseLabel.text = string.Format(TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), m_baseLabel.text, _target.cnt);
			}
			// SetupPlayer wrote the copied data's level of 1, so the drawn level replaces it:
			// level 5 with max_level 50 reads as the COMMON_LV text followed by "5/ 50".
			Level.text = TextDataManagerBase<TextResources>.Change("COMMON_LV") + _target.level + "/ " + ManagerBase<Rarities, RarityData>.Get(playerData.rarity_id).max_level.ToString();
		}
		else if( item != null)
		{
			SetupItem(item);

			if(isMulty)
			{
				itemName.text = string.Format(TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), itemName.text, _target.cnt);
			}
		}
		else if(isIventoryItem)
		{
			// When none of the three cases applies, the row keeps its previous contents.
			SetupInventory(_target.inventory_category_id, _target.inventory_value_id , _target.cnt);
		}

	}

	void SetupItem (ItemData _item)
	{
		itemName.text = DataBase.TextDataManagerBase<DataBase.ItemNames>.Change(_item.item_id);
		ItemUtility.UpdateItemIcon(itemIcon, _item.icon);
		ButtonName = "Button_" + this.ItemNumber;
		
		// Even data indices get Table_bg01 and odd ones Table_bg02, which stripes the list.
		if (this.itemDataIndex % 2 == 0)
		{
			this.Background.spriteName = "Table_bg01";
		}
		else
		{
			this.Background.spriteName = "Table_bg02";
		}

		// Shows the item name and icon and hides the player widgets and the equipment slot.
		this.SetObjectActive(false);
	}

	//装備品セットアップ
	void SetupInventory(int inventory_category_id, int inventory_value_id, int cnt)
	{
		// Shows the item name and the equipment slot while hiding the player widgets and the plain
		// item icon.
		this.SetObjectActive(false, true);

		bool isMulty = cnt >1;

		// Category 1 reads shoes and category 2 reads sprays; any other category only sets the
		// visibility and the background.
		switch(inventory_category_id)
		{
		case 1:
			{
				var data = ManagerBase<Shoes, ShoesData>.Get(inventory_value_id);
				this.InventorySlotScript.SetIcon(InventoryIconManager.IconType.Shoes, data.image_id);

				this.InventorySlotScript.SetRarity((InventorySlot.RarityType)data.rarity);

				this.InventorySlotScript.SetMedalSlot(data.medal_slot);

				this.InventorySlotScript.SetMedalCount(0);
				this.InventorySlotScript.SetMedalVisible(false);
				this.InventorySlotScript.SetEquipIconFlag(false);
				this.InventorySlotScript.SetSlotSize(60, 60);
				this.InventorySlotScript.SetDisable(true);

				// The text starts with the star rarity and then appends the shoe name, which
				// carries the count when cnt is above 1.
				itemName.text = TextDataManagerBase<TextResources>.Change("COMMON_STAR_NUMBER", data.rarity);
				itemName.text += isMulty ? string.Format( TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"), TextDataManagerBase<ShoesNames>.Change(data.shoes_id),cnt):TextDataManagerBase<ShoesNames>.Change(data.shoes_id);
			}
			break;
		case 2:
			{
				var data = ManagerBase<Sprays, SprayData>.Get(inventory_value_id);
				int iconId = 0;
				// A non-numeric icon_file falls back to icon 0.
				if(!int.TryParse(data.icon_file, out iconId))
				{
					iconId = 0;
				}
				this.InventorySlotScript.SetIcon(InventoryIconManager.IconType.Spray, iconId);

				this.InventorySlotScript.SetRarity((InventorySlot.RarityType)data.rarity);

				this.InventorySlotScript.SetMedalSlot(0);
				this.InventorySlotScript.SetMedalCount(0);
				this.InventorySlotScript.SetMedalVisible(false);

				this.InventorySlotScript.SetEnhance(0);
				this.InventorySlotScript.SetSlotSize(60, 60);
				this.InventorySlotScript.SetDisable(true);


				itemName.text = isMulty ? string.Format( TextDataManagerBase<TextResources>.Change("COMMON_ITEM_NUMBER"),TextDataManagerBase<SprayNames>.Change(data.spray_id), cnt) : TextDataManagerBase<SprayNames>.Change(data.spray_id);
			}break;
		}

		if (this.itemDataIndex % 2 == 0)
		{
			this.Background.spriteName = "Table_bg01";
		}
		else
		{
			this.Background.spriteName = "Table_bg02";
		}
	}



	/// <summary>
	/// ユーザーが持っている選手のセットアップ
	/// </summary>
	/// <param name="userPlayerData">User player data.</param>
	void SetupPlayer (UserPlayerData userPlayerData)
	{
		PlayerData playerData = ManagerBase<Players, PlayerData>.Get(userPlayerData.player_id);
		
		this.PositionIcon.spriteName = PlayerDataUtility.GetPositionIconName(playerData.position_id_main);

		// The rarity sprite is 21 wide per rarity step and 21 high: rarity 4 gives 84 by 21.
		this.Rarity.SetDimensions(21 * ManagerBase<Rarities, RarityData>.Get(playerData.rarity_id).rarity, 21);
		this.Rarity.color = PlayerDataUtility.GetPlayerRarityColor(playerData.player_id);

		this.m_baseLabel.text = PlayerNames.ChangeFromSamePlayerId(playerData.same_player_id);

		this.Level.text = TextDataManagerBase<TextResources>.Change("COMMON_LV") + userPlayerData.level + "/ " + ManagerBase<Rarities, RarityData>.Get(playerData.rarity_id).max_level.ToString();

		this.TotalPower.text = TextDataManagerBase<TextResources>.Change("COMMON_TOTAL_POWER") + TeamUtility.TotalPower(userPlayerData);

		this.ButtonName = "Button_" + this.ItemNumber;

		
		if (this.itemDataIndex % 2 == 0)
		{
			this.Background.spriteName = "Table_bg01";
		}
		else
		{
			this.Background.spriteName = "Table_bg02";
		}

		this.SetObjectActive(true);
	}

	/// <summary>
	/// isPlayer switches between player widgets and the item name. The plain item icon shows only
	/// when the row is neither a player nor equipment, and the equipment slot shows only for
	/// equipment.
	/// </summary>
	void SetObjectActive(bool isPlayer, bool isInventory = false)
	{
		this.m_baseLabel.gameObject.SetActive(isPlayer);
		this.PositionIcon.gameObject.SetActive(isPlayer);
		this.Rarity.gameObject.SetActive(isPlayer);
		this.Level.gameObject.SetActive(isPlayer);
		this.TotalPower.gameObject.SetActive(isPlayer);
		this.PlayerDetailButton.gameObject.SetActive(isPlayer);

		this.itemName.gameObject.SetActive(!isPlayer);
		this.itemIcon.gameObject.SetActive(!isPlayer && !isInventory);

		this.InventorySlotScript.gameObject.SetActive(isInventory);
	}

	public void PlayTween(float in_posY,System.Action<int, int> in_callback)
	{
		// The tween is reset before its ends change; both ends get in_posY, so the row moves only
		// along x and z.
		this.TwPos.ResetToBeginning();
		
		this.TwPos.from	= new Vector3(TwPos.from.x, in_posY, TwPos.from.z);
		this.TwPos.to	= new Vector3(TwPos.to.x, in_posY, TwPos.to.z);

		this.TwPos.PlayForward();
		this.gameObject.SetActive(true);
		
		this.StartCoroutine(WaitTweenComplete(this.TwPos, in_callback));
	}

	private IEnumerator WaitTweenComplete(UITweener _tween, System.Action<int, int> _callback)
	{
		// Waits one frame at a time while the tween component stays enabled, then reports the
		// row's index and number.
		while(_tween.enabled)
		{
			yield return 0;
		}

		if(_callback != null)
		{
			_callback(this.ItemDataIndex, this.ItemNumber);
		}
	}


	//selected_partyからUserPlayerDataを作成
	private UserPlayerData CopyUserPlayerData(PlayerData in_playerData)
	{
		// The copy starts at level 1 with 0 experience; exp_total comes from the level table when
		// it has an entry and otherwise keeps its default.
		UserPlayerData userData = new UserPlayerData();
		userData.player_id = in_playerData.player_id;
		userData.level = 1;
		userData.exp = 0;
		
		PlayerLevelData playerLvData = PlayerLevels.Get(userData.level, userData.rarity_id);
		
		if(playerLvData != null)
		{
			userData.exp_total = playerLvData.exp;
		}
		return userData;
	}


}
