/*
 * Fills the item detail panel from one Network.ItemData. It first picks the icon and an optional
 * plus-count label, then sets the name, summary and owned-count labels from the text tables. The
 * ITEM_ICON_CHANGE game constant decides which icon rule applies. Under one setting every item
 * shows its own icon. Under the other, effect ids 60 and 70 get a fixed icon with their
 * effect_value shown beside it.
 */
using UnityEngine;

namespace RENLEZA.Item
{
    /// <summary>
    /// 使用アイテム詳細
    /// </summary>
    public class UseItemDetail : MonoBehaviour
    {
        [SerializeField]
        private UITexture mItemSprite;          // アイテムのアイコン
        [SerializeField]
        private UILabel mItemCountLabel;        // アイテム数のラベル
        [SerializeField]
        private UILabel mItemNameLabel;         // アイテム名のラベル
        [SerializeField]
        private UILabel mItemDetailLabel;       // アイテム詳細のラベル
        [SerializeField]
        private UILabel mItemHaveParamLabel;    // 所持数のラベル
        [SerializeField]
        private UILabel mItemHaveParamValue;    // 所持数の値

        /// <summary>
        /// アイテムの詳細をセットする.
        /// </summary>
        /// <param name="itemData">Item data.</param>
        public void Setup( Network.ItemData itemData ) {
            // The constant is compared as text. Only the exact value "0" keeps each item's own
            // icon and hides the count; any other value goes through the effect_id switch below.
            string valueIconChange = DataBase.GameConstants.Get( "ITEM_ICON_CHANGE" ).stringValue;

            // アイテムの画像と数値の有効化
            if ( valueIconChange == "0" ) {
                // 通常のアイテム画像
                ItemUtility.UpdateItemIcon( mItemSprite, itemData.icon );
                this.mItemCountLabel.enabled = false;

            } else {
            	switch ( itemData.effect_id ) {
				//経験値強化アイテム
                case 60:
					ItemUtility.UpdateItemIcon( mItemSprite, "item_icon12_exp0" );
                    this.mItemCountLabel.enabled = true;
                    // effect_value is passed as the first argument of the COMMON_COUNT_PLUS
                    // format, so an effect_value of 5 fills the format's placeholder with 5.
                    this.mItemCountLabel.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_COUNT_PLUS" ), itemData.effect_value);
                    break;

				//脚力強化アイテム
                case 70:
					ItemUtility.UpdateItemIcon( mItemSprite, "item_icon13_lv0" );
                    this.mItemCountLabel.enabled = true;
                    this.mItemCountLabel.text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_COUNT_PLUS"), itemData.effect_value);
                    break;

                default:    // 通常のアイテム画像
                    ItemUtility.UpdateItemIcon( mItemSprite, itemData.icon );
                    this.mItemCountLabel.enabled = false;
                    break;
            	}
			}

            // Name and summary are both looked up by item_id in their own text tables, so they are
            // set the same way whichever icon branch ran above.
            this.mItemNameLabel.text = DataBase.TextDataManagerBase<DataBase.ItemNames>.Change(itemData.item_id);
            this.mItemDetailLabel.text = DataBase.TextDataManagerBase<DataBase.ItemSummaries>.Change(itemData.item_id);
            this.mItemHaveParamLabel.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change( "COMMON_POSSESSION_NUMBER" );
            // cnt is shown as is. ShoesGachaWindow calls Setup again after each draw, so this
            // label follows the updated count.
            this.mItemHaveParamValue.text = itemData.cnt.ToString();


        }

    }
}
