/*
 * Shows the detail panel for one accessory item and routes its buttons. Setup must run first: it
 * stores the item, scene and back-list callback, and spawns the medal icon. It fills the rarity,
 * name, two rise parameters, skill and equippable-position icons, configures the item slot, and
 * finds the "Inventory UI Popup" object that the sell window is later parented to. The button
 * handlers share IsClickButton, which they set on entry and clear before returning. Enhance and
 * equip switch scenes through GameStateManager, while sell, medal information and upgrade
 * conditions each create their window once and reuse it.
 */
using System;
using UnityEngine;
using DataBase;

///<summary>
///アクセサリ装備タブアイテム詳細
///</summary>
namespace Inventory
{
    public class InventoryAccessory : MonoBehaviour
    {
        ///<summary>
        ///アイコン追加場所
        ///</summary>
        [SerializeField]
        private GameObject InventryMedalSlotContainer;

        ///<summary>
        ///アイコンプレハブ
        ///</summary>
        [SerializeField]
        private GameObject MedalSlotPrefab;

        ///<summary>
        ///メダルスロットアイコン
        ///</summary>
        private GameObject MedalSlot;

        /// <summary>
        /// Component of the spawned medal icon. OnclickAccessoryIcon uses it to turn off the tap
        /// sound when the item has no medal slots.
        /// </summary>
        private MedalSlot MedalSlotScript;
        ///<summary>
        ///追加したメダル用情報ウィンドウ追加場所
        ///</summary>
        private GameObject MedalInformationContainer;
        ///<summary>
        ///メダル用情報ウィンドウ
        ///</summary>
        [SerializeField]
        private GameObject MedalInformationWindowPrefab;
        ///<summary>
        ///メダル用情報ウィンドウ追加場所
        ///</summary>
        private GameObject MedalInformationWindow;

        /// <summary>
        /// Frame whose width, minus the rarity label's width, bounds the accessory name in Setup.
        /// </summary>
        [SerializeField]
        private UISprite AccessoryInformationGroup;
        ///<summary>
        ///レアリティ
        ///</summary>
        [SerializeField]
        private UILabel Rarity;
        ///<summary>
        ///シューズの名前
        ///</summary>
        [SerializeField]
        private UILabel AccessoryName;
        ///<summary>
        ///上昇パラメータ１
        ///</summary>
        [SerializeField]
        private UILabel RiseParameter1;
        ///<summary>
        ///上昇パラメータ１数値
        ///</summary>
        [SerializeField]
        private UILabel RiseValue1;
        ///<summary>
        ///上昇パラメータ２
        ///</summary>
        [SerializeField]
        private UILabel RiseParameter2;
        ///<summary>
        ///上昇パラメータ２数値
        ///</summary>
        [SerializeField]
        private UILabel RiseValue2;
        ///<summary>
        ///上昇ステータス開放条件ボタン
        ///</summary>
        [SerializeField]
        private GameObject UpgradeConditionButton;
        ///<summary>
        ///声援
        ///</summary>
        [SerializeField]
        private UILabel AccessorySkill;
        ///<summary>
        ///装備できる選手の配列
        ///</summary>
        [SerializeField]
        private UISprite[] PositionIconGroup;
        ///<summary>
        ///選手スロットアイコンの製作用インスタンス
        ///</summary>
        [SerializeField]
        private InventorySlot AccessorySlot;
        //連打防止フラグ
        bool IsClickButton = false;
        //このダイアログで表示しているデータ
        private InventoryData ItemData;


        //アクセサリ売却ウィンドウ
        [SerializeField]
        GameObject InventoryAccessorySellWindowPrefab;
        /// <summary>
        /// Created on the first sell press and reused afterwards; its component is cached in the
        /// next field.
        /// </summary>
        private GameObject InventoryAccessorySellWindow;
        InventoryAccessorySellWindow InventoryAccessorySellWindowScript;

        //ポップアップの親オブジェクト
        GameObject InventoryUiPopup;

        //アクセサリ強化条件ウィンドウ
        [SerializeField]
        GameObject AccessoryUpgradeConditionWindowPrefab;
        /// <summary>
        /// Instantiated on the first upgrade-condition press without a parent, and reused
        /// afterwards.
        /// </summary>
        private GameObject AccessoryUpgradeConditionWindow;

        //1つ前のリストを作成する
        System.Action BackListCallback;
        /// <summary>
        /// Scene passed on to the sell window, which registers its own object with it.
        /// </summary>
        InventoryScene InventoryScene;
        ///<summary>
        ///ポップアップに表示しているデータ取得
        ///</summary>
        public InventoryData GetItemData()
        {
            // Returns the item stored by the last Setup call, or null before any call.
            return ItemData;
        }


        ///<summary>
        ///初期化
        ///</summary>
        ///<param name="_data">表示する道具データ</param>
        public void Setup(InventoryData _data, InventoryScene scene, System.Action _backListCallback)
        {
            //初期化
            IsClickButton = false;
            ItemData = _data;
            this.InventoryScene = scene;
            BackListCallback = _backListCallback;

            //アイコン
            MedalSlot = NGUITools.AddChild(InventryMedalSlotContainer, MedalSlotPrefab);
            //すこし右に移動
            MedalSlot.transform.localPosition = new Vector3(-131, -30, 0);
            //アイコンスクリプト
            MedalSlotScript = MedalSlot.GetComponent<MedalSlot>();
            //アイコン生成
            MedalSlotScript.SetUp(_data);
            //クリックしたら情報表示
            MedalSlotScript.SetCallBack(new EventDelegate(OnclickAccessoryIcon));
            //情報を表示するコンテナの確保
            MedalInformationContainer = MedalSlotScript.GetMedalInformationContainer();


            // Rarity text comes from the COMMON_STAR_NUMBER text key with the rarity as its
            // argument; the name is looked up by ShoesId.
            Rarity.text = DataBase.TextDataManagerBase<TextResources>.Change("COMMON_STAR_NUMBER", _data.Rarity);
            AccessoryName.text = DataBase.TextDataManagerBase<ShoesNames>.Change(_data.ShoesId);
            //崩れる場合は表示を調整
            int width = AccessoryInformationGroup.width - Rarity.width;
            // If the name would overrun the space left beside the rarity, it switches to
            // shrink-to-fit at that width. For example, a 400-wide frame and a 120-wide rarity
            // label leave 280, so a 300-wide name is shrunk into 280.
            if (width < AccessoryName.width)
            {
                AccessoryName.overflowMethod = UILabel.Overflow.ShrinkContent;
                AccessoryName.width = width;
            }
            // A rise line is shown only when RiseType1 is a defined ParamType value other than 0.
            // Otherwise both of its labels are hidden.
            if (System.Enum.IsDefined(typeof(ParamType), _data.RiseType1) && _data.RiseType1 != 0)
            {
                RiseParameter1.enabled = true;
                RiseValue1.enabled = true;
                RiseParameter1.text = PlayerDataUtility.AbilityParameterName((ParamType)_data.RiseType1);
                // Value at the current enhance count, shown with a leading plus sign.
                int parameterValue = CalculateRiseParameter(_data.RiseInitValue1, _data.RiseScaleValue1, _data.RiseBottomupEnhanceCount1, _data.RiseBottomupValue1, _data.EnhanceCount);

                RiseValue1.text = "+" + parameterValue.ToString();
            }
            else
            {
                RiseParameter1.enabled = false;
                RiseValue1.enabled = false;
            }

            // Same rule for the second rise parameter, using the second set of values.
            if (System.Enum.IsDefined(typeof(ParamType), _data.RiseType2) && _data.RiseType2 != 0)
            {
                RiseParameter2.enabled = true;
                RiseValue2.enabled = true;
                RiseParameter2.text = PlayerDataUtility.AbilityParameterName((ParamType)_data.RiseType2);
                int parameterValue = CalculateRiseParameter(_data.RiseInitValue2, _data.RiseScaleValue2, _data.RiseBottomupEnhanceCount2, _data.RiseBottomupValue2, _data.EnhanceCount);

                RiseValue2.text = "+" + parameterValue.ToString();
            }
            else
            {
                RiseParameter2.enabled = false;
                RiseValue2.enabled = false;
            }

            // Hides the upgrade-condition button when neither rise bonus nor the skill upgrade has
            // an enhance-count threshold, since there would be no condition to show.
            if (_data.RiseBottomupEnhanceCount1 == 0 && _data.RiseBottomupEnhanceCount2 == 0 && _data.SkillUpgradeEnhanceCount == 0)
            {
                UpgradeConditionButton.SetActive(false);
            }

            // A result of 0 means no skill, so the COMMON_NO_DATA text is shown instead of a skill
            // name.
            int validAccessorySkillId = GetValidAccessorySkillId(_data);
            AccessorySkill.text = validAccessorySkillId != 0 ? DataBase.TextDataManagerBase<SkillNames>.Change(validAccessorySkillId) : DataBase.TextDataManagerBase<TextResources>.Change("COMMON_NO_DATA");

            //装備
            int positionIconIndex = 0;
            // Positions are packed from the front in the fixed order center, power forward, point
            // guard, small forward, shooting guard. For example, with only PF and SG set, icon 0
            // shows PF and icon 1 shows SG. PositionIconGroup needs one entry per true flag, or
            // indexing fails.
            if (_data.IsEquipCenter)
            {//装備できているなら

                PositionIconGroup[positionIconIndex].enabled = true;
                PositionIconGroup[positionIconIndex].spriteName = PlayerDataUtility.GetPositionIconName((int)Position.Cen);
                positionIconIndex++;
            }
            if (_data.IsEquipPowerForward)
            {//装備できているなら

                PositionIconGroup[positionIconIndex].enabled = true;
                PositionIconGroup[positionIconIndex].spriteName = PlayerDataUtility.GetPositionIconName((int)Position.PF);
                positionIconIndex++;
            }
            if (_data.IsEquipPointGuard)
            {//装備できているなら

                PositionIconGroup[positionIconIndex].enabled = true;
                PositionIconGroup[positionIconIndex].spriteName = PlayerDataUtility.GetPositionIconName((int)Position.PG);
                positionIconIndex++;
            }
            if (_data.IsEquipSmallForward)
            {//装備できているなら

                PositionIconGroup[positionIconIndex].enabled = true;
                PositionIconGroup[positionIconIndex].spriteName = PlayerDataUtility.GetPositionIconName((int)Position.SF);
                positionIconIndex++;
            }
            if (_data.IsEquipShootingGuard)
            {//装備できているなら

                PositionIconGroup[positionIconIndex].enabled = true;
                PositionIconGroup[positionIconIndex].spriteName = PlayerDataUtility.GetPositionIconName((int)Position.SG);
                positionIconIndex++;
            }
            // Hides every icon after the last filled one, which also clears icons left from an
            // earlier Setup.
            for (int i = positionIconIndex; i < PositionIconGroup.Length; i++)
            {
                PositionIconGroup[i].enabled = false;
            }

            InventorySlot slot = AccessorySlot;
            // Picks the icon set by data type; any other type leaves the slot's icon unchanged.
            switch (_data.Type)
            {
                case DataType.Accessory:
                    slot.SetIcon(InventoryIconManager.IconType.Shoes, _data.ImageID); break;
                case DataType.Material:
                    slot.SetIcon(InventoryIconManager.IconType.Spray, _data.ImageID); break;
                case DataType.Medal:
                    slot.SetIcon(InventoryIconManager.IconType.Medal, _data.ImageID); break;
                default:
                    break;
            }
            //拡大アニメーションは表示しないに設定
            slot.SetButtonScale(false);
            //レアリティ
            slot.SetRarity((InventorySlot.RarityType)_data.Rarity);
            //メダル
            slot.SetMedalSlot(_data.MedalSlot);
            // Medal count and markers are turned off on this slot, though the medal slot count is
            // still passed in.
            slot.SetMedalCount(0);
            slot.SetMedalVisible(false);
            //強化回数
            slot.SetEnhance(_data.EnhanceCount);
            //所持数
            slot.SetCountValue(_data.Amount);
            //装備数
            slot.SetEquipIconFlag(_data.EquipPlayerId != 0);
            slot.SetSlotSize(198, 198);


            //アイコンのタッチを押したらメダルの情報を表示
            slot.SetCallBack((InventorySlot.CallbackParam param) =>
            {
                //情報ウインドウがないもしくは非表示なら開く
                if (null == MedalInformationWindow)
                {
                    // Opens the medal window when it has never been created or is hidden. Touches
                    // while it is visible do nothing.
                    OnclickAccessoryIcon();
                }
                else if (!MedalInformationWindow.activeSelf)
                {
                    OnclickAccessoryIcon();
                }
                //情報ウィンドウがあって表示状態なら何もしない
            });
            // Looked up by name here. OnClickSellButton parents its window to this object, so
            // Setup must run before selling.
            InventoryUiPopup = GameObject.Find("Inventory UI Popup");
        }

        /// <summary>
        /// Rise value = init + scale × enhance count, plus the bottom-up bonus once the enhance
        /// count reaches its threshold; a threshold of 0 means no bonus. For example, init 10,
        /// scale 2 and enhance 5 give 20; with threshold 3 and bonus 5 it becomes 25, while at
        /// enhance 2 it stays 14.
        /// </summary>
        int CalculateRiseParameter(int RiseInitValue, int RiseScaleValue, int RiseBottomupEnhanceCount, int RiseBottomupValue, int EnhanceCount)
        {
            int parameterValue = RiseInitValue + (RiseScaleValue * EnhanceCount);
            if (RiseBottomupEnhanceCount != 0 && RiseBottomupEnhanceCount <= EnhanceCount)
            {
                parameterValue = parameterValue + RiseBottomupValue;
            }
            return parameterValue;
        }

        /// <summary>
        /// Picks the upgraded skill once the enhance count reaches SkillUpgradeEnhanceCount; a
        /// threshold of 0 always keeps the initial skill. For example, with threshold 5 the initial
        /// skill shows at 4 and the upgraded skill at 5.
        /// </summary>
        int GetValidAccessorySkillId(InventoryData _data)
        {
            if (_data.SkillUpgradeEnhanceCount == 0 || _data.EnhanceCount < _data.SkillUpgradeEnhanceCount)
            {
                return _data.SkillIdInit;
            }
            else
            {
                return _data.SkillIdUpgrade;
            }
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
            Debug.Log("強化ボタンを押した");

            // Hands the item to the enhance scene through a new object named ThrownAccessoryData,
            // which carries an InventoryAccessory holding this ItemData. DontDestroyOnLoad on the
            // component keeps its GameObject alive across the scene change started next.
            GameObject ThrownAccessoryDataObj = new GameObject();
            InventoryAccessory script = ThrownAccessoryDataObj.AddComponent("InventoryAccessory") as InventoryAccessory;
            ThrownAccessoryDataObj.name = "ThrownAccessoryData";
            script.ItemData = ItemData;
            DontDestroyOnLoad(script);

            //選手の能力強化に移行する
            Singleton<GameStateManager>.Instance.GotoScene(GameScene.AccessoryEnhance, false);

            //押していないフラグ設定
            IsClickButton = false;


        }
        ///<summary>
        ///装備ボタンを押した時
        ///</summary>
        public void OnClickEquipButton()
        {
            //すでに押されていたら戻る
            if (IsClickButton)
            {
                return;
            }
            //押したフラグ設定
            IsClickButton = true;
            Debug.Log("装備ボタンを押した");


            //チームシーンに移行する
            Singleton<GameStateManager>.Instance.GotoSceneFromMenu(GameScene.Team, false);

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
            if (null == InventoryAccessorySellWindow)
            {
                // Parented under the popup object found in Setup; later presses reuse this window.
                InventoryAccessorySellWindow = NGUITools.AddChild(InventoryUiPopup, InventoryAccessorySellWindowPrefab);
                InventoryAccessorySellWindowScript = InventoryAccessorySellWindow.GetComponent<InventoryAccessorySellWindow>();
            }
            // Setup runs on every press, so the window always reflects the current item and
            // callbacks.
            InventoryAccessorySellWindowScript.Setup(ItemData, InventoryScene, BackListCallback);

            Debug.Log("売却ボタンを押した");
            //押していないフラグ設定
            IsClickButton = false;
        }

        public void OnclickAccessoryIcon()
        {
            // Items with no medal slots open no window. Instead, the slot is greyed out and the
            // medal icon's tap sound is turned off.
            if (ItemData.MedalSlot == 0)
            {
                AccessorySlot.SetDisable(true);
                MedalSlotScript.SetTapSound(false);
                return;
            }
            //すでに押されていたら戻る
            if (IsClickButton)
            {
                return;
            }
            //押したフラグ設定
            IsClickButton = true;
            if (null == MedalInformationWindow)
            {
                // Created once under the container taken from the medal icon, then shown and
                // refreshed on each open.
                MedalInformationWindow = NGUITools.AddChild(MedalInformationContainer, MedalInformationWindowPrefab);
            }
            // Each open re-anchors the window to the medal container so it sits below the icon,
            // and raises its depth by 100 so it draws in front.
            MedalInformationWindow.SetActive(true);
            //UIアンカーの場所をアイコンの下にする
            MedalInformationWindow.GetComponent<UIAnchor>().container = MedalInformationContainer;
            //ウィンドウに情報を送る
            MedalInformationWindow.GetComponent<MedalInformationWindow>().Setup(ItemData);
            //描画順をウィンドウを前にする
            NGUITools.AdjustDepth(MedalInformationWindow.gameObject, 100);
            //押していないフラグ設定
            IsClickButton = false;
        }
        //アクセサリ強化条件の表示
        public void OnclickAccessoryUpgradeConditionWindow()
        {
            //すでに押されていたら戻る
            if (IsClickButton)
            {
                return;
            }
            //押したフラグ設定
            IsClickButton = true;
            //初回なら作る
            if (null == AccessoryUpgradeConditionWindow)
            {
                // Instantiated without a parent once per panel, and reused on later presses.
                AccessoryUpgradeConditionWindow = UnityEngine.Object.Instantiate(AccessoryUpgradeConditionWindowPrefab) as GameObject;
            }
            var accessoryUpgradeConditionWindowScript = AccessoryUpgradeConditionWindow.GetComponent<AccessoryUpgradeConditionWindow>();
            // The window receives the current back-key handler before it is replaced, and the new
            // handler closes this window.
            accessoryUpgradeConditionWindowScript.Setup(ItemData, Singleton<GameStateManager>.Instance.CallBackAndroidKey);
            Singleton<GameStateManager>.Instance.CallBackAndroidKey = () =>
            {
                accessoryUpgradeConditionWindowScript.OnCloseAccessoryUpgradeConditionWindow();
            };
            //押していないフラグ設定
            IsClickButton = false;
        }
    }
}// namespace Inventory
