/*
 * Shows one item's name, summary, description, icon, owned count and expiry. Every label is
 * optional, and each property skips its work when its label is not assigned. The Setup overloads
 * accept master data, network, delivery-box, shop and history records, shoes and sprays, and all
 * of them write through the same properties. Named icons load from asset bundles through a loader
 * added in Awake, while shoes and sprays use the inventory icon component. A count of -1 means
 * unknown, and an expiry of 0 means none.
 */
using System;
using System.IO;
using UnityEngine;
using Utility = Network.Utility;

public class ItemWindow : MonoBehaviour
{
	//============================
	// 変数
	//============================
	/// <summary>
	/// アイテム名
	/// </summary>
	[Header("アイテム名")]
	[SerializeField, Tooltip("アイテム名を表示するラベルを指定します。")]
	UILabel m_itemNameLabel = null;
	public UILabel ItemNameLabel
	{
		get { return m_itemNameLabel; }
		set { m_itemNameLabel = value; }
	}
	/// <summary>
	/// Assigning null to the label turns this off, after which ItemName reads as null and writes
	/// are ignored.
	/// </summary>
	public bool ItemNameEnabled { get { return this.ItemNameLabel != null; } }
	public string ItemName
	{
		get { return this.ItemNameEnabled ? this.ItemNameLabel.text : null; }
		set { if (this.ItemNameEnabled) { this.ItemNameLabel.text = value; } }
	}
	/// <summary>
	/// アイテムの簡潔な説明
	/// </summary>
	[Header("アイテムの簡潔な説明"), Tooltip("")]
	[SerializeField]
	UILabel m_itemSummaryLabel = null;
	public UILabel ItemSummaryLabel
	{
		get { return m_itemSummaryLabel; }
		set { m_itemSummaryLabel = value; }
	}
	public bool ItemSummaryEnabled { get { return this.ItemSummaryLabel != null; } }
	public string ItemSummary
	{
		get { return this.ItemSummaryEnabled ? this.ItemSummaryLabel.text : null; }
		set { if (this.ItemSummaryEnabled) { this.ItemSummaryLabel.text = value; } }
	}
	/// <summary>
	/// アイテムの説明
	/// </summary>
	[SerializeField, Header("アイテムの説明"), Tooltip("アイテムの説明を表示するラベルを指定します。")]
	UILabel m_itemDescriptionLabel = null;
	public UILabel ItemDescriptionLabel
	{
		get { return m_itemDescriptionLabel; }
		set { m_itemDescriptionLabel = value; }
	}
	public bool ItemDescriptionEnabled { get { return this.ItemDescriptionLabel != null; } }
	public string ItemDescription
	{
		get { return this.ItemDescriptionEnabled ? this.ItemDescriptionLabel.text : null; }
		set { if (this.ItemDescriptionEnabled) { this.ItemDescriptionLabel.text = value; } }
	}
	/// <summary>
	/// アイテムのアイコン
	/// </summary>
	[SerializeField, Header("アイテムのアイコン"), Tooltip("アイテムのアイコンを表示するスプライトを指定します。")]
	UITexture m_iconSprite = null;
	public UITexture IconSprite
	{
		get { return m_iconSprite; }
		set { m_iconSprite = value; }
	}
	public bool IconEnabled { get { return this.IconSprite != null; } }
	/// <summary>
	/// The getter reports the current texture's name, which can still be the previous icon while a
	/// load is pending. The setter starts that load.
	/// </summary>
	public string IconName { get { return this.IconEnabled ? this.IconSprite.mainTexture.name : null; } set { this.SetupIcon(value); } }

	[SerializeField, Tooltip("インベントリアイコンを表示する")]
	InventoryIcon	Icon;

	[Tooltip("アイテムの所持数を表示するラベルの設定ができます。")]
	[SerializeField]
	ParameterIntLabel	m_havingCount = null;

	[SerializeField, Tooltip("アイテムのアイコンを表示するスプライトを指定します。")]
	UILabel m_expireLabel = null;

	/// <summary>
	/// アイコン画像の設定
	/// </summary>
	/// <param name="iconName">The icon file name.</param>
	void SetupIcon(string iconName)
	{
		if ( IconEnabled )
		{
			// For example, "a1" combines to 2DAssets/Item/a1 on platforms that use / as the
			// separator.
			var assetPath = Path.Combine("2DAssets/Item", iconName);
			// A bundle already present locally loads without a coroutine. Otherwise the loader's
			// Load coroutine fetches it, and a null bundle leaves the old texture in place.
			if ( assetBundleLoader.CheckFile(assetPath) )
			{
				assetBundleLoader.LocalLoad(assetPath, (bundle) =>
				{
					var texture = bundle.Load("icon.png") as Texture;
					this.IconSprite.mainTexture = texture;
					// Unload(false) frees the bundle but keeps the texture just assigned to the
					// sprite.
					bundle.Unload(false);
				});
			}
			else
			{
				StartCoroutine(assetBundleLoader.Load(assetPath, (bundle) =>
				{
					if (bundle == null)
					{
						return;
					}
					var texture = bundle.Load("icon.png") as Texture;
					this.IconSprite.mainTexture = texture;
					bundle.Unload(false);
				}));
			}
		}
	}

	AssetBundleLoader assetBundleLoader;
	void Awake()
	{
		// The loader is created here, so SetupIcon, and every Setup that assigns IconName, needs
		// Awake to have run first.
		this.assetBundleLoader = this.gameObject.AddComponent<AssetBundleLoader>();
	}

	/// <summary>
	/// アイテムの保有数
	/// </summary>
	public ParameterIntLabel Posession { get { return m_havingCount; } set { m_havingCount = value; } }
	/// <summary>
	/// Both the component and its label are required. Without them the count reads 0 and writes are
	/// ignored.
	/// </summary>
	public bool PosessionCountEnabled { get { return this.Posession != null && this.Posession.Label != null; } }
	public int PosessionCount
	{
		get { return this.PosessionCountEnabled ? this.Posession.Value : 0; } 
		set
		{
			if (PosessionCountEnabled)
			{
				// Any negative value, such as the -1 passed by Setup overloads that have no count,
				// marks the count unknown and stores 0.
				if (value < 0)
				{
					this.Posession.IsUnknown = true;
					this.Posession.Value = 0;
				}
				else
				{
					this.Posession.IsUnknown = false;
					this.Posession.Value = value;
				}
			}
		}
	}

	public string ItemExpire { get { return ItemExpireEnabled ? m_expireLabel.text : null; } set { if (this.ItemExpireEnabled) { m_expireLabel.text = value; } } }

	public bool ItemExpireEnabled { get { return m_expireLabel != null; } }

	void SetupExpireDate( int unixTimeStampExpireAt)
	{
		// Zero means no expiry and blanks the label. Otherwise the Unix timestamp becomes a date,
		// and then the time-limit text.
		if( unixTimeStampExpireAt != 0)
		{
			DateTime date = Utility.ToDateTime(unixTimeStampExpireAt);
			this.ItemExpire = Utility.GetTimeLimitText(date);
		}
		else
		{
			this.ItemExpire = string.Empty;
		}
	}


	//============================
	// Methods : サジェスト
	//============================
	/// <summary>
	/// 指定したアイテムIDに基づいて表示をセットアップする。
	/// </summary>
	/// <param name="itemId">Item identifier.</param>
	public void Setup(int itemId)
	{
		DataBase.ItemData data = DataBase.Items.Get(itemId);
		// An unknown id leaves the window unchanged.
		if (data != null) this.Setup(data);
	}
	/// <summary>
	/// 指定したアイテム情報に基づいて表示をセットアップする
	/// </summary>
	/// <param name="item">Item.</param>
	public void Setup(DataBase.ItemData item)
	{
		this.ItemName        = DataBase.TextDataManagerBase<DataBase.ItemNames>.Change(item.item_id);
		this.ItemSummary     = DataBase.TextDataManagerBase<DataBase.ItemSummaries>.Change(item.item_id);
		this.ItemDescription = DataBase.TextDataManagerBase<DataBase.ItemDescriptions>.Change(item.item_id);
		// Master data has no owned count, so -1 shows it as unknown.
		this.PosessionCount  = -1;
		this.IconName        = item.icon;

		this.SetupExpireDate(0);
	}

	public void Setup(Network.ItemData item)
	{
		this.ItemName        = DataBase.TextDataManagerBase<DataBase.ItemNames>.Change(item.item_id);
		this.ItemSummary     = DataBase.TextDataManagerBase<DataBase.ItemSummaries>.Change(item.item_id);
		this.ItemDescription = DataBase.TextDataManagerBase<DataBase.ItemDescriptions>.Change(item.item_id);
		this.PosessionCount  = item.cnt;
		this.IconName        = item.icon;

		this.SetupExpireDate(item.expires_at);
	}

	public void Setup(Network.DeliveryBoxItemData item)
	{
		this.ItemName        = DataBase.TextDataManagerBase<DataBase.ItemNames>.Change(item.item_id);
		this.ItemSummary     = DataBase.TextDataManagerBase<DataBase.ItemSummaries>.Change(item.item_id);
		this.ItemDescription = DataBase.TextDataManagerBase<DataBase.ItemDescriptions>.Change(item.item_id);
		this.PosessionCount  = item.cnt;
		this.IconName        = item.icon;

		this.SetupExpireDate(item.expires_at);
	}

	/// <summary>
	/// Shop entries already carry their display text, so no text-table lookup happens here.
	/// </summary>
	public void Setup(Shop.ItemListData shopItem)
	{
		this.ItemName        = shopItem.name;
		this.ItemSummary     = shopItem.summary;
		this.ItemDescription = shopItem.description;
		this.PosessionCount  = shopItem.possessionNum;
		this.IconName        = shopItem.icon_id;

		this.SetupExpireDate(0);
	}

	public void Setup(Shop.HistoryData history)
	{
		// History entries are keyed by shop item id and read the shop text tables, not the item
		// tables.
		this.ItemName        = DataBase.TextDataManagerBase<DataBase.ShopItemNames>.Change(history.shop_item_id);
		this.ItemSummary     = DataBase.TextDataManagerBase<DataBase.ShopItemSummaries>.Change(history.shop_item_id);
		this.ItemDescription = DataBase.TextDataManagerBase<DataBase.ShopItemDescriptions>.Change(history.shop_item_id);
		this.PosessionCount  = -1;
		this.IconName        = history.icon;

		this.SetupExpireDate(0);
	}
	
	/// <summary>
	/// Shoes and sprays leave ItemSummary as it was and draw through Icon rather than IconSprite.
	/// </summary>
	public void Setup(DataBase.ShoesData shoes)
	{
		this.ItemName        = DataBase.TextDataManagerBase<DataBase.ShoesNames>.Change(shoes.shoes_id);
		this.ItemDescription = shoes.description;
		this.PosessionCount  = -1;
		this.Icon.SetIcon(InventoryIconManager.IconType.Shoes, shoes.image_id);

		this.SetupExpireDate(0);
	}
	
	public void Setup(DataBase.SprayData spray)
	{
		int image_id;

		// A non-numeric icon_file becomes image 0, so "7" gives 7 and "x7" gives 0.
		if(int.TryParse( spray.icon_file, out image_id) == false)
			image_id = 0;

		this.ItemName        = DataBase.TextDataManagerBase<DataBase.SprayNames>.Change(spray.spray_id);
		this.ItemDescription = spray.description;
		this.PosessionCount  = -1;
		this.Icon.SetIcon(InventoryIconManager.IconType.Spray, image_id);

		this.SetupExpireDate(0);
	}


}
