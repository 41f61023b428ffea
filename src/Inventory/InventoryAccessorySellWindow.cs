/*
 * Confirmation window for selling one accessory item. Setup stores the item and callbacks,
 * registers the window with the inventory scene when one is given, and fills the price, the
 * rarity-based warning and a disabled item icon. Confirming sends a sell message. On success, a
 * result dialog is added beside this window, the returned team points are added to the user, and
 * the window destroys itself.
 */
using DataBase;
using Network;
using UnityEngine;

///<summary>
///インベントリ売却ウィンドウ
///</summary>
namespace Inventory
{
    public class InventoryAccessorySellWindow : MonoBehaviour
    {
        /// <summary>
        /// Price label, filled in Initialize with NGUI color tags around the formatted price.
        /// </summary>
        [SerializeField]
        UILabel SellPrice;
        /**
         * UILabel WarningMessage
         * レアリティ別の売却時の警告文を表示するためのラベル。
         **/
        [SerializeField]
        UILabel WarningMessage;
        /**
         * ⭐︎4以上|⭐︎5のアイテムを売却しようとした時に表示する警告文を表示するためのラベル。
         **/
        [SerializeField]
        UILabel SupplementMessage;

        [SerializeField]
        GameObject ResultDialog;

        ///<summary>
        ///アイテムアイコン
        ///</summary>
        [SerializeField]
        InventorySlot AccessorySlot;
        //アイコンの場所
        [SerializeField]
        GameObject AccessoryContainer;
        //このダイアログで表示しているデータ
        private InventoryData ItemData;
        //連打防止変数
        bool IsClickButton;

        //1つ前のリストを作成する
        System.Action BackListCallback;
        InventoryScene InventoryScene;


        public void Setup(InventoryData _itemData, InventoryScene scene, System.Action _backListCallback)
        {

            ItemData = _itemData;
            BackListCallback = _backListCallback;
            this.InventoryScene = scene;
            // A null scene is allowed; registration is then skipped.
            if (null != this.InventoryScene)
            {
                this.InventoryScene.SetupOpenObject(this.gameObject);
            }
            Initialize();

        }
        void Initialize()
        {
            // Formats with thousands separators inside an NGUI color tag, so 12345 becomes
            // [FFB50D]12,345[-].
            SellPrice.text = "[FFB50D]" + string.Format("{0:#,0}", ItemData.SellPrice) + "[-]";

            var WarningMessageText = "INVENTORY_SELL_RARITY_MESSAGE";
            var WarningMessageColor = "";
            // Rarity 3 and above switches to the stronger warning text, prefixes it with the red
            // color string and shows the supplement label. Lower rarities keep the default text
            // with no color prefix.
            if (3 <= ItemData.Rarity)
            {
                WarningMessageText = "INVENTORY_SELL_RARITY_RARITY_MESSAGE";
                WarningMessageColor = PlayerDataUtility.GetColorStringWithGameConstants("TEXT_COLOR_RED");
                SupplementMessage.gameObject.SetActive(true);
            }
            WarningMessage.text = WarningMessageColor + DataBase.TextDataManagerBase<TextResources>.Change(WarningMessageText);

            //アイコン生成
            int imageID = ItemData.ImageID;
            // Types other than the three listed leave the icon unchanged.
            switch (ItemData.Type)
            {
                case DataType.Accessory:
                    AccessorySlot.SetIcon(InventoryIconManager.IconType.Shoes, imageID); break;
                case DataType.Material:
                    AccessorySlot.SetIcon(InventoryIconManager.IconType.Spray, imageID); break;
                case DataType.Medal:
                    AccessorySlot.SetIcon(InventoryIconManager.IconType.Medal, imageID); break;
            }
            //レアリティ
            AccessorySlot.SetRarity((InventorySlot.RarityType)ItemData.Rarity);
            //メダル
            AccessorySlot.SetMedalSlot(ItemData.MedalSlot);
            AccessorySlot.SetMedalCount(0);
            AccessorySlot.SetMedalVisible(true);
            //強化回数
            AccessorySlot.SetEnhance(ItemData.EnhanceCount);
            //所持数
            AccessorySlot.SetCountValue(ItemData.Amount);
            AccessorySlot.SetEquipIconFlag(ItemData.EquipPlayerId != 0);
            AccessorySlot.SetSlotSize(161, 161);
            // The icon is display-only in this window.
            AccessorySlot.SetDisable(true);


        }


        //スクリーンをクリックしたら消える
        public void OnTuchScreen()
        {
            DestroyImmediate(gameObject);
        }

        public void OnClickYes()
        {
            // The flag is set here and not cleared anywhere in this class, so each window instance
            // sends at most one sell request.
            if (IsClickButton)
                return;
            IsClickButton = true;
            ShoesSell(ItemData.UserShoesId);
        }

        // シューズ売却
        public void ShoesSell(long _userShoesId)
        {
            // Only a success handler is given; it passes the response on as
            // MessageAccessoryShoesSell.
            MessageAccessoryShoesSell _sellEnd = new MessageAccessoryShoesSell(
                result => SucceededSpraySell(result as MessageAccessoryShoesSell),
                null)
            {
                UserShoesId = _userShoesId
            };
            _sellEnd.Send();
        }

        // スプレー売却
        private bool SucceededSpraySell(MessageAccessoryShoesSell _response)
        {
            ShoesSellCallback(_response.GetTeamPoint);
            return true;
        }

        // アイテム売却完了
        private void ShoesSellCallback(int _getTeamPoint)
        {
            //売れた！と出す
            string message = DataBase.TextDataManagerBase<TextResources>.Change("INVENTORY_SOLD_MESSAGE", DataBase.TextDataManagerBase<ShoesNames>.Change(ItemData.ShoesId));
            // The result dialog is added under this window's parent rather than under this window,
            // so it outlives the Destroy call below.
            var tmpDialog = NGUITools.AddChild(this.transform.parent.gameObject, ResultDialog);
            tmpDialog.GetComponent<InventoryResultDialog>().Setup(message, this.InventoryScene, BackListCallback);

            // Adds the amount from the response to the cached user's team points.
            Singleton<GameStateManager>.Instance.User.Value.team_point += _getTeamPoint;

            Destoroy();
        }



        //ダイアログを削除
        private void Destoroy()
        {
            Object.Destroy(gameObject);
        }
        /// <summary>
        /// Closes through the Dialog component when one is attached, and reports the back press as
        /// handled.
        /// </summary>
        public bool OnBack()
        {
            Dialog dialog = GetComponent<Dialog>();
            if (null != dialog)
                dialog.Exit();
            return true;
        }
    }
}
