/*
 * Drives one row of a pooled list of shoes. The list creator hands the row a shoes id through
 * setUpListData, which looks the record up, highlights the row if the id matches the one given to
 * SetSelectShoesId, and shows rarity, name and icon. Unity callbacks forward to the CListBaseObj
 * hooks, and clicks and button presses are reported back to the list creator.
 */
using UnityEngine;
using DataBase;

public class GetShoesListItem : CListBaseObj
{
	[SerializeField]
	private UISprite BackgroundSprite = null;

	[SerializeField]
	private UISprite SelectBackLight = null;

	[SerializeField]
	private UISprite UnknownShoesIcon = null;

	[SerializeField]
	private InventorySlot DropShoesIcon = null;

	private int shoesId = 0;

	private int selectShoesId = 0;

	private ShoesData shoesData = null;

	/// <summary>
	/// アイテムのIDを取る
	/// </summary>
	public int ShoesID { get { return shoesId; } }

	/// <summary>
	/// アイテムのデータを取る
	/// </summary>
	public ShoesData ShoesData { get { return shoesData; } }

	protected override void init()
	{
		base.init();
	}

	protected override void kill()
	{
		base.kill();
	}

	protected override bool moveCheck()
	{
		return base.moveCheck();
	}

	protected override void checkVisibilty()
	{
		base.checkVisibilty();
	}

	public override bool verifyVisibility()
	{
		return base.verifyVisibility();
	}


	void Start()
	{
		init();
	}

	void OnDestroy()
	{
		kill();
	}

	void Update()
	{
		// Visibility is rechecked only on frames where moveCheck reports movement.
		if (moveCheck())
		{
			checkVisibilty();
		}
	}

	void OnClick()
	{
		m_listCreator.itemClicked(ItemDataIndex);
	}

	//リスト内のボタンが押された時のコールバック
	public void OnPush()
	{
		m_listCreator.itemIsPushButton();
	}

	//選択しているスパイクの場合、明るく表示する
	public void changeBackLightActive(bool in_isActive)
	{
		SelectBackLight.gameObject.SetActive(in_isActive);
	}

	//選択したスパイクのIDをセットする
	public void SetSelectShoesId(int shoesId)
	{
		// Call this before setUpListData, because the highlight is decided only there.
		selectShoesId = shoesId;
	}

	//データをセットする
	public override void setUpListData(object in_listOneData)
	{
		//データがない場合は、リストに表示しない
		if (in_listOneData == null)
		{
			Debug.LogError("Null Data memberListItem + " + itemDataIndex);
			return;
		}

		// The list data must be a boxed int shoes id; any other type throws on this cast.
		shoesId = (int)in_listOneData;

		// When no record exists for the id, the row shows the name text with no rarity prefix and
		// the unknown icon.
		shoesData = Shoes.Get(shoesId);

		//リスト内のアイテムなのか判別する用
		if (shoesId == selectShoesId)
		{
			changeBackLightActive(true);
		}
		else
		{
			changeBackLightActive(false);
		}

		//アイテムの情報を表示する
		{
			//スパイクのレアリティ
			m_baseLabel.text = (shoesData != null) ? "[ffd515]" + TextResources.Change("COMMON_STAR_NUMBER", shoesData.rarity) + "[-]" : "";

			//スパイクの名前
			m_baseLabel.text += ShoesNames.Change(shoesId);

			//スパイクがあった場合は、スパイクのアイコンを表示する
			if (shoesData != null)
			{
				UnknownShoesIcon.gameObject.SetActive(false);
				DropShoesIcon.gameObject.SetActive(true);

				DropShoesIcon.SetIcon(InventoryIconManager.IconType.Shoes, shoesData.image_id);
				// The icon is placed and sized locally and shows its rarity and medal slots. It
				// shows no medals and is drawn disabled.
				DropShoesIcon.SetSlotPos(-142, 0);
				DropShoesIcon.SetSlotSize(64, 64);
				DropShoesIcon.SetRarity((InventorySlot.RarityType)shoesData.rarity);
				DropShoesIcon.SetMedalSlot(shoesData.medal_slot);
				DropShoesIcon.SetMedalCount(0);
				DropShoesIcon.SetMedalVisible(false);
				DropShoesIcon.SetEquipIconFlag(false);
				DropShoesIcon.SetDisable(true);
			}
			else
			{
				//スパイクのデータがない場合は、？かアイコンを表示する
				UnknownShoesIcon.gameObject.SetActive(true);
				DropShoesIcon.gameObject.SetActive(false);
			}
		}
	}
}
