/*
 * Turns three kinds of server shop records into one view model that the detail panel reads: IAP
 * point packs, consumable shop items, and items with expiry and stock limits. Each constructor
 * copies its source's fields, fetches localized name, summary and description text keyed by the
 * record's shop ID, and sets purchaseType. The limited-item constructors first chain to the
 * ShopItemData constructor and then add expiry and limit fields. Fields a constructor does not set
 * keep their type defaults. The properties work out campaign, expiry and buyability state from
 * those fields each time they are read.
 */
namespace Shop
{

using System;
using Utility = Network.Utility;

/// <summary>
/// アイテムリストデータ
/// </summary>
public class ItemListData
{
    /// <summary>
    /// Set once in each constructor: InAppPurchaseItem for ShopIapPointData, and ConsumableItem for
    /// every ShopItemData-based source, including the chained ones.
    /// </summary>
    public readonly PurchaseType purchaseType;

	public int id;
	public int sequence;
	public string product_id;
	public string icon_id;
	public string name;
	public string summary;
	public string description;
	public Network.ShopPaymentType payment_type;
	public int intPrice;
	public string stringPrice;
	public int itemId;						//アイテムID
	public int possessionNum;				//情報　数量・人数括り
	public int campaignPrice;				//キャンペーン価格

	/// <summary>
	/// Expiry as a numeric timestamp. It stays 0 for sources that never set it, and HasExpireLimit
	/// treats any value of 0 or less as no expiry. expireTime is only filled in alongside it.
	/// </summary>
	public long expire;
	public DateTime expireTime;
	public Network.ShopLimitType limitType;
	public int limitCount;

	public int CategoryId;					// アイテムカテゴリID
	public int InventoryLimit;				// 所持可能数

	/// <summary>
	/// Iapポイント情報
	/// </summary>
	/// <param name="_data"></param>
	public ItemListData(Network.ShopIapPointData _data)
	{
        this.purchaseType = PurchaseType.InAppPurchaseItem;
		this.id = _data.shop_iap_point_id;
		this.sequence = _data.sequence;
		this.product_id = _data.product_id;
		this.icon_id = _data.icon;
		this.name = _data.name;
		this.summary = DataBase.TextDataManagerBase<DataBase.ShopIapPointSummaries>.Change(_data.shop_iap_point_id);
		this.description = DataBase.TextDataManagerBase<DataBase.ShopIapPointDescriptions>.Change(_data.shop_iap_point_id);
		this.payment_type = Network.ShopPaymentType.RealMoney;
		// The numeric point price is truncated to int, while stringPrice keeps the record's own
		// display string unchanged.
		this.intPrice = (int)_data.iap_point_price;
		this.stringPrice = _data.price;
		this.itemId = 0;
		// For IAP items this holds the player's point balance, read when the object is built, not
		// a bundle count. It does not follow later balance changes.
		this.possessionNum = Singleton<GameStateManager>.Instance.IapPoint;
        this.campaignPrice = 0;
	}

	/// <summary>
	/// アイテム情報
	/// </summary>
	/// <param name="_data"></param>
	public ItemListData(Network.ShopItemData _data)
	{
        this.purchaseType = PurchaseType.ConsumableItem;
		this.id = _data.shop_item_id;
		this.sequence = _data.sequence;
		this.icon_id = _data.icon;
		this.name = DataBase.TextDataManagerBase<DataBase.ShopItemNames>.Change(_data.shop_item_id);
		this.summary = DataBase.TextDataManagerBase<DataBase.ShopItemSummaries>.Change(_data.shop_item_id);
		this.description = DataBase.TextDataManagerBase<DataBase.ShopItemDescriptions>.Change(_data.shop_item_id);
		this.payment_type = _data.payment_type;
		this.intPrice = _data.price;
		// N0 formats with group separators and no decimals for the current culture, e.g. 12000
		// becomes "12,000" under a comma-separator culture.
		this.stringPrice = _data.price.ToString("N0");
		// These are the values kept when there are no contents. Each pass of the loop below
		// overwrites both fields, so with several contents only the last one's item_id and cnt
		// remain.
		this.itemId = 1;
		this.possessionNum = 1;
        this.campaignPrice = _data.campaign_price;
		
		foreach(Network.ShopItemContent itemContent in _data.shop_item_contents)
		{
			this.itemId = itemContent.item_id;
			this.possessionNum = itemContent.cnt;
		}     
	}

	/// <summary>
	/// アイテム有効期限付き
	/// </summary>
	/// <param name="item"></param>
	public ItemListData(Network.ShopLimitedItemData item):this((Network.ShopItemData)item)
	{
		this.expire = item.limit_end_at;
		this.expireTime = Utility.ToDateTime(expire);
		this.limitType = item.limit_type;
		this.limitCount = item.limit_count;
	}

	/// <summary>
	/// Same as the limited-item constructor, plus the item's category ID and the inventory limit
	/// the caller passes, both of which feed the possession text in the detail panel.
	/// </summary>
	public ItemListData(Network.ShopInfoItemData item, int _inventoryLimit):this((Network.ShopItemData)item)
	{
		this.expire = item.limit_end_at;
		this.expireTime = Utility.ToDateTime(expire);
		this.limitType = item.limit_type;
		this.limitCount = item.limit_count;
		this.CategoryId = item.category_id;
		this.InventoryLimit = _inventoryLimit;
	}

    public override string ToString()
    {
        return Utility.ToDefaultString(this);
    }

    public bool IsInCampaign
    {
        get
        {
            // Any nonzero campaignPrice counts as a campaign. The IAP constructor always sets 0.
            return this.campaignPrice != 0;
        }
    }

    public bool HasExpireLimit
    {
        get
        {
            return 0 < this.expire;
        }
    }

    public bool IsExpired
    {
        get
        {
            if (!this.HasExpireLimit)
                return false;
            // Compared with local DateTime.Now, so the result follows the device clock. An
            // expireTime equal to now is not yet expired.
            return (this.expireTime - DateTime.Now).TotalSeconds < 0;
        }
    }

    /// <summary>
    /// Items with limitType None are always buyable, even with an expiry. Any other limit type
    /// needs a remaining count above 0 and no passed expiry. Example: limitCount 3 with expireTime
    /// in the past gives false.
    /// </summary>
    public bool CanBuy
    {
        get
        {
            // 期限なし or 在庫あり かつ 期限切れでないのなら購入可能
            return (this.limitType == Network.ShopLimitType.None)
                || (0 < this.limitCount && !this.IsExpired);
        }
    }
}




}
