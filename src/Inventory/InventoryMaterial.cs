/*
 * Shows the detail panel for one spray material and routes its enhance and sell buttons. Setup
 * stores the item, scene and back-list callback, and finds the "Inventory UI Popup" parent. It
 * fills the name and description by SprayId and sets up a display-only slot with no medals or
 * enhance count. Both buttons share the IsClickButton guard, which they set on entry and clear
 * before returning.
 */
using System;
using UnityEngine;

///<summary>
///画像強化タブアイテム詳細
///</summary>
namespace Inventory
{
    public class InventoryMaterial : MonoBehaviour
    {
        //ウィンドウに表示する情報
        //名前
        [SerializeField]
        private UILabel ItemName;
        //説明
        [SerializeField]
        private UILabel EffectLabel;
        ///<summary>
        ///素材売却ウィンドウ
        ///</summary>
        [SerializeField]
        private GameObject InventoryMaterialSellWindowPrefab;
        /// <summary>
        /// Sell window instance created on the first sell press; it stays non-null while the window
        /// exists.
        /// </summary>
        private GameObject InventoryMaterialSellWindowInstance;

        //ポップアップの親オブジェクト
        GameObject InventoryUiPopup;

        //選手スロットアイコンの製作用インスタンス
        [SerializeField]
        private InventorySlot MaterialSlot;
        //連打防止フラグ
        bool IsClickButton = false;
        //このダイアログで表示しているデータ
        private InventoryData ItemData;
        //1つ前のリストを作成する
        System.Action BackListCallback;
        InventoryScene InventoryScene;
        ///<summary>
        ///初期化
        ///</summary>
        ///<param name="_data">表示する素材データ</param>
        public void Setup(InventoryData _data, InventoryScene scene, System.Action _backListCallback)
        {
            //初期化
            IsClickButton = false;
            ItemData = _data;
            this.InventoryScene = scene;
            BackListCallback = _backListCallback;

            // Must be found before a sell press, which parents the sell window to this object.
            InventoryUiPopup = GameObject.Find("Inventory UI Popup");

            ItemName.text = DataBase.TextDataManagerBase<DataBase.SprayNames>.Change(_data.SprayId);

            EffectLabel.text = DataBase.TextDataManagerBase<DataBase.SprayDescriptions>.Change(_data.SprayId);


            // The icon always comes from the spray set, regardless of the item's data type.
            MaterialSlot.SetIcon(InventoryIconManager.IconType.Spray, ItemData.ImageID);
            //レアリティ
            MaterialSlot.SetRarity((InventorySlot.RarityType)ItemData.Rarity);
            //メダル
            MaterialSlot.SetMedalSlot(0);
            MaterialSlot.SetMedalCount(0);
            MaterialSlot.SetMedalVisible(false);
            //強化回数
            MaterialSlot.SetEnhance(0);
            //所持数
            MaterialSlot.SetCountValue(ItemData.Amount);
            MaterialSlot.SetSlotSize(180, 180);
            MaterialSlot.SetDisable(true);


        }



        ///<summary>
        ///強化ボタンを押した時
        ///</summary>
        public void OnClickEnhanceButton()
        {
            //すでに押されていたら戻る
            if (IsClickButton)
            {
                return;
            }
            //押したフラグ設定
            IsClickButton = true;

            // Switches to the same enhance scene the accessory panel uses, without passing any
            // item data.
            Singleton<GameStateManager>.Instance.GotoScene(GameScene.AccessoryEnhance, false);

            //押していないフラグ設定
            IsClickButton = false;
        }
        ///<summary>
        ///売却ボタンを押した
        ///</summary>
        public void OnClickSellButton()
        {
            //すでに押されていたら戻る
            if (IsClickButton)
            {
                return;
            }
            //押したフラグ設定
            IsClickButton = true;
            //初回なら作る
            if (null == InventoryMaterialSellWindowInstance)
            {
                // Setup runs only when the window is created. A destroyed instance compares equal
                // to null under Unity's overloaded ==, so the next press creates and sets up a
                // fresh one, while a live one is left as it is.
                InventoryMaterialSellWindowInstance = NGUITools.AddChild(InventoryUiPopup, InventoryMaterialSellWindowPrefab);
                InventoryMaterialSellWindowInstance.GetComponent<InventoryMaterialSellWindow>().Setup(ItemData, this.InventoryScene, BackListCallback);
            }
            //押していないフラグ設定
            IsClickButton = false;
        }
    }
}// namespace Inventory
