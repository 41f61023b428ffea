/*
 * Runs the accessory enhancement screen: it fetches the inventory from the server, lists the
 * accessories in rows of six, and lets the user pick one to see its required spray materials, its
 * parameter values now and after one more enhancement, and the team point price. Start waits for
 * the scene load and hands Initialize to GameStateManager.StartGame. Initialize builds the icon
 * objects and sends the inventory request, and the request's success callback rebuilds
 * AccessoryData and MaterialData and reselects an accessory through SetEnhance. The enhance-method
 * button cycles EnhanceMethodChangeCount through normal materials and each distinct special spray
 * held, and each step ends by recomputing whether the enhance button is enabled. Moves to and from
 * the player detail view run as coroutines stored in AsyncProcess, and BackStep routes back input
 * so an open detail view or popup can consume it before the screen is left.
 */
namespace Inventory
{
    using DataBase;
    using Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Holds all screen state as fields. The icon objects in SelectedAccessory and EnhanceMaterials
    /// are created once in Initialize and afterwards only redrawn, so methods that index
    /// EnhanceMaterials[0..2] depend on Initialize having run.
    /// </summary>
    public class AccessoryEnhanceScene : MonoBehaviour
    {
        /// <summary>
        /// Items per list row; SortListComparer splits the accessory list into rows of this size
        /// for CListPoolCreator.
        /// </summary>
        private const int LIST_ROW_COUNT = 6;
        private const int DEFALUT_NORMAL_SPRAY_ID = 0;
        /// <summary>
        /// Local position of the large selected-accessory icon inside SelectedAccessoryGroup.
        /// </summary>
        private readonly UnityEngine.Vector3 SELECTED_ACCESSORY_POS = new UnityEngine.Vector3(-146f, 31f, 0f);
        private readonly int SELECTED_ACCESSORY_SIZE = 100;
        /// <summary>
        /// Position of the first material icon; SetMaterialPos shifts each following icon right by
        /// MATERIAL_ICON_SIZE plus MATERIAL_ICON_INTERVAL.
        /// </summary>
        private readonly UnityEngine.Vector3 MATERIAL_BASEPOS_OF_SELECTED = new UnityEngine.Vector3(-38f, 15f, 0f);
        private readonly int MATERIAL_ICON_SIZE = 70;
        private readonly int INVENTORY_ICON_SIZE = 50;
        private readonly int MATERIAL_ICON_INTERVAL = 5;
        /// <summary>
        /// Spray id chosen by the enhance-method button: 0 while normal materials are used,
        /// otherwise the SprayId of the selected special spray. It is passed to the confirmation
        /// popup and read by CheckEnoughEnhanceMaterial.
        /// </summary>
        public int SelectedMaterialId;
        /// <summary>
        /// Enhancement cap: at this EnhanceCount the enhance button is disabled, the material icons
        /// are hidden and the parameters are shown as maxed.
        /// </summary>
        private const int MAX_ENHANCE = 10;
        [SerializeField, Header("--- TagWindow ---")]
        private TagWindowEvent TagWindow;
        [SerializeField, Header("--- ListPool ---")]
        private CListPoolCreator AccessoryListCreator;
        [SerializeField, Header("アイテムを所持していないとき")]
        private GameObject ItemNoneText;
        [SerializeField, Header("---親---"), Header("---選択中オブジェクト情報---")]
        private UnityEngine.GameObject SelectedAccessoryGroup;
        [SerializeField, Header("---アイコンのプレハブ---")]
        private UnityEngine.GameObject IconPrefab;
        [Header("---選択中の装備品---")]
        private UnityEngine.GameObject SelectedAccessory;
        /// <summary>
        /// InventoryData of the accessory being enhanced, or null when nothing is selected; set by
        /// SetEnhance or through SetSelectedAccessoryData.
        /// </summary>
        private InventoryData SelectedAccessoryData;
        [SerializeField, Header("---メダルのプレハブ---")]
        private UnityEngine.GameObject MedalInstance;
        [Header("---選択中のスプレーオブジェクト")]
        private System.Collections.Generic.List<UnityEngine.GameObject> EnhanceMaterials = new System.Collections.Generic.List<UnityEngine.GameObject>();
        /// <summary>
        /// Re-entry guard used by CheckOnButtonFlg.
        /// </summary>
        private bool OnButtonFlag;
        private readonly string IMPROVED_ENHANCE_BUTTON_NONE = "Button01_front";
        private readonly string IMPROVED_ENHANCE_BUTTON_ROOP = "Button01_front2";
        private readonly string IMPROVED_ENHANCE_BUTTON_FINISH = "icon_ball01";
        [SerializeField, Header("強化改良ボタンのスプライト")]
        private UIButton ImprovedEnhanceButton;
        [SerializeField, Header("強化改良ボタンのテキスト")]
        private UILabel ImprovedEnhanceMethodText;
        [SerializeField, Header("強化値"), Header("---パラメータ表示---")]
        private UnityEngine.GameObject EnhanceCountObject;
        private ParameterAccessory EnhanceCount;
        [SerializeField, Header("基本値")]
        private UnityEngine.GameObject RiseInitValueObject;
        private ParameterAccessory RiseInitValue;
        [SerializeField, Header("上昇値")]
        private UnityEngine.GameObject RiseScaleValueObject;
        private ParameterAccessory RiseScaleValue;
        [SerializeField, Header("消費チームポイント")]
        private UILabel TeamPointPay;
        [SerializeField, Header("装備品情報ウィンドウ")]
        private AccessoryWindow AccessoryInfoWindow;
        /// <summary>
        /// Rebuilt from each inventory response: AccessoryData holds one entry per shoes item and
        /// MaterialData one entry per spray stack of at most 99.
        /// </summary>
        private System.Collections.Generic.List<InventoryData> AccessoryData = new System.Collections.Generic.List<InventoryData>();
        private System.Collections.Generic.List<InventoryData> MaterialData = new System.Collections.Generic.List<InventoryData>();
        private System.Collections.Generic.List<InventoryData> MedalData = new System.Collections.Generic.List<InventoryData>();
        /// <summary>
        /// True when a special spray was chosen through the enhance-method button; the accessory's
        /// listed sprays are then not required, only SelectedMaterialId.
        /// </summary>
        private bool SelectedMaterialIsSpecial = false;
        private readonly int ENHANCE_METHOD_CHANGE_INITIAL = 0;
        /// <summary>
        /// Position in the enhance-method cycle: 0 means normal materials and n selects the n-th
        /// distinct special spray held, as worked out in IndicateEnhanceMethodChangeButton.
        /// </summary>
        private int EnhanceMethodChangeCount = 0;
        /// <summary>
        /// Method-button sprites: index 0 marks the button unusable and goes with a disabled
        /// collider, index 1 is the ordinary state, and index 2 is shown on the last special spray
        /// before the cycle returns to normal.
        /// </summary>
        private string[] EnhanceMethodChangeSpriteName = new string[] { "Button09_reform_strengthening1", "Button09_reform_strengthening2", "Button09_reform_strengthening3" };
        [SerializeField, Header("ポップアップ用の親プレハブ")]
        private UnityEngine.GameObject PopupUiRoot;
        [SerializeField, Header("強化確認ポップアップ")]
        private UnityEngine.GameObject EnhanceConfirmationPopup;
        [SerializeField, Header("強化ボタン")]
        private UISprite EnhanceButtonTextSprite;
        [SerializeField]
        private UIButton EnhanceButton;
        /// <summary>
        /// Result of CheckEnoughEnhanceMaterial, read by EnhanceButtonIndicate.
        /// </summary>
        private bool IsEnoughEnhanceMaterial = false;
        /// <summary>
        /// Index 0 is the disabled look of the enhance button, index 1 the enabled look.
        /// </summary>
        private string[] EnhanceButtonSpriteName = new string[] { "Button10_strengthening1", "Button10_strengthening2" };
        /// <summary>
        /// The popup currently open, set through SetPopupOpenObject or by
        /// OnClickAccessoryUpgradeConditionWindow; BackStep offers back input to it first.
        /// </summary>
        private UnityEngine.GameObject PopupOpenObject;
        [SerializeField, Header("覚醒条件ウィンドウ")]
        private UnityEngine.GameObject AccessoryUpgradeConditionWindow;
        [SerializeField]
        private UnityEngine.GameObject AccessoryUpgradeConditionButton;
        /// <summary>
        /// UserShoesId to select after each inventory response; -1 until an item is chosen in the
        /// list or supplied by the ThrownAccessoryData object.
        /// </summary>
        private long EnhanceUserShoesId = -1L;
        [SerializeField, Header("--- 通常カメラ ---")]
        private UnityEngine.Camera AccessoryEnhanceCamera;
        [SerializeField, Header("--- 選手詳細プレハブ ---")]
        private UIPanel PlayerDetailPanel;
        [SerializeField]
        private UnityEngine.GameObject PlayerDetailPrefab;
        /// <summary>
        /// Non-null while the player detail view exists; BackStep and GetInventoryListCallback
        /// branch on it.
        /// </summary>
        private PlayerDetail PlayerDetailObject;
        [SerializeField, Header("--- ヘッダー・フッダー　メニュー ---")]
        private UnityEngine.GameObject HeaderFooterMenu;
        [SerializeField, Header("--- ヘッダー　チーム表示 ---")]
        private TeamNameAndScore HeaderTeamNameAndScore;
        [Header("画面下部左側に配置されている戻るボタン(フッターボタン)"), SerializeField]
        private TweenButtonCustom LeftButton;
        [Header("画面下部左側に配置されている戻るボタンのテキスト"), SerializeField]
        private UILabel LeftButtonLabel;
        /// <summary>
        /// The pending inventory request. It is set when sent and cleared in
        /// SucceededGetInventoryList, so BackPlayerDetail can wait on it.
        /// </summary>
        private Network.MessageInventoryGetList SendInventoryGetListAPI;
        /// <summary>
        /// The running transition coroutine, or null. BackStep, OnClickEnhanceButton,
        /// OnClickListCallback and SetGrandMenuBack return early while it is set, and each
        /// coroutine clears it as its last step.
        /// </summary>
        private IEnumerator AsyncProcess;

        /// <summary>
        /// Handles back input in priority order. It ignores the input during a transition. An open
        /// player detail view gets the first chance, and if the view does not consume the input,
        /// closing it starts. Next, whichever popup component sits on PopupOpenObject may consume
        /// it; otherwise the screen is left. The null checks use Unity's overloaded comparison, so
        /// a destroyed popup counts as null and falls through to SetGrandMenuBack.
        /// </summary>
        private void BackStep()
        {
            if (this.AsyncProcess != null)
            {
                return;
            }
            if (null != this.PlayerDetailObject)
            {
                if (this.PlayerDetailObject.OnBackFromPlayerDetail())
                {
                    return;
                }
                // The coroutine is stored before it starts so the AsyncProcess guard blocks
                // further input at once.
                this.AsyncProcess = this.BackPlayerDetail();
                base.StartCoroutine(this.AsyncProcess);
                return;
            }
            if (null != this.PopupOpenObject)
            {
                // Each popup component type is tried in turn; the first whose AndroidBack returns
                // true ends the handling, and if all return false or none is present the screen is
                // left.
                EnhanceConfirmationPopup popup = this.PopupOpenObject.GetComponent<EnhanceConfirmationPopup>();
                if (null != popup && popup.AndroidBack())
                {
                    return;
                }
                AnimationUIRoot root = this.PopupOpenObject.GetComponent<AnimationUIRoot>();
                if (null != root && root.AndroidBack())
                {
                    return;
                }
                EnhanceResultPopup popup2 = this.PopupOpenObject.GetComponent<EnhanceResultPopup>();
                if (null != popup2 && popup2.AndroidBack())
                {
                    return;
                }
                AccessoryUpgradeConditionWindow window = this.PopupOpenObject.GetComponent<AccessoryUpgradeConditionWindow>();
                if (null != window && window.AndroidBack())
                {
                    return;
                }
            }
            this.SetGrandMenuBack();
        }

        /// <summary>
        /// Lets the detail view route its back action through this screen's BackStep.
        /// </summary>
        public void BackToFromPlayerDetail()
        {
            this.BackStep();
        }

        /// <summary>
        /// Closes the player detail view: fade out, restore the grand menu and tag window, refetch
        /// the inventory, and only after the response arrives destroy the view and fade back in.
        /// </summary>
        private IEnumerator BackPlayerDetail()
        {
            bool fadeOutFlag = true;
            Singleton<FadeManager>.Instance.FadeOut(0.5f, delegate { fadeOutFlag = false; }, false, true);
            while (fadeOutFlag)
            {
                yield return true;
            }
            Singleton<GrandMenuManager>.Instance.SetAllActive(true);
            this.HeaderFooterMenu.SetActive(false);
            this.TagWindow.gameObject.SetActive(true);
            yield return true;
            // PlayerDetailObject is still set when the response arrives, so
            // GetInventoryListCallback skips its own fade-in and this coroutine fades in after the
            // view is gone.
            this.GetInventoryList(false, false, false, false, false);
            // SendInventoryGetListAPI becomes null only in SucceededGetInventoryList, after the
            // screen data has been rebuilt.
            while (this.SendInventoryGetListAPI != null)
            {
                yield return true;
            }
            UnityEngine.Object.DestroyObject(this.PlayerDetailObject.gameObject);
            this.PlayerDetailObject = null;
            this.PlayerDetailPanel.gameObject.SetActive(false);
            bool fadeInFlag = true;
            Singleton<FadeManager>.Instance.FadeIn(0.5f, delegate { fadeInFlag = false; }, false, true);
            while (fadeInFlag)
            {
                yield return true;
            }
            // Restores OnBackStep as the footer button's handler before input is unblocked.
            EventDelegate.Set(this.LeftButton.onFinish, new EventDelegate.Callback(this.OnBackStep));
            this.AsyncProcess = null;
        }

        /// <summary>
        /// Adds one material icon under the parent and draws it with spray id 1 at slot position
        /// iconNumber; IndicateMaterialSlot later redraws it with the accessory's real spray ids.
        /// </summary>
        private UnityEngine.GameObject CreateMaterials(UnityEngine.GameObject parentObject, int iconId, int iconNumber)
        {
            UnityEngine.GameObject icon = NGUITools.AddChild(parentObject, this.IconPrefab);
            this.IndicateMaterials(icon, iconNumber, 1);
            return icon;
        }

        /// <summary>
        /// Adds the large accessory icon at pos; SetEnhance redraws it for the chosen accessory.
        /// </summary>
        private UnityEngine.GameObject CreateSelectedAccessory(UnityEngine.GameObject parentObject, UnityEngine.Vector3 pos)
        {
            UnityEngine.GameObject icon = NGUITools.AddChild(parentObject, this.IconPrefab);
            icon.transform.localPosition = pos;
            this.IndicateSelectedAccessory(icon, 0x7e8, InventorySlot.RarityType.Grade1, 0);
            return icon;
        }

        /// <summary>
        /// Gives the parameter value at an enhance level: initial value plus scale times level,
        /// plus the bottom-up bonus once the level reaches riseButtomupEnhanceCount. For init 10,
        /// scale 3 and a bonus of 8 at level 5, level 4 gives 10 + 12 = 22 and level 5 gives 10 +
        /// 15 + 8 = 33. A threshold of 0 makes the bonus apply from level 0.
        /// </summary>
        private int CastAccessoryParameter(int riseInitValue, int riseScaleValue, int enhanceCount, int riseButtomupEnhanceCount, int riseButtomupValue)
        {
            int num = 0;
            if (enhanceCount >= riseButtomupEnhanceCount)
            {
                num = riseInitValue + (riseScaleValue * enhanceCount) + riseButtomupValue;
            }
            else
            {
                num = riseInitValue + (riseScaleValue * enhanceCount);
            }
            return num;
        }

        /// <summary>
        /// Sets IsEnoughEnhanceMaterial from the current selection. With a special spray selected,
        /// the flag is set to true when a stack with SelectedMaterialId is held. Otherwise each
        /// non-zero EnhanceSprayId of the accessory must appear among the distinct non-special
        /// spray ids held. Only presence is checked here, not amounts.
        /// </summary>
        private void CheckEnoughEnhanceMaterial()
        {
            if (this.SelectedAccessoryData == null)
            {
                this.IsEnoughEnhanceMaterial = false;
                return;
            }
            if (this.SelectedMaterialIsSpecial)
            {
                int heldCount = 0;
                for (int i = 0; i < this.MaterialData.Count; i++)
                {
                    if (this.MaterialData[i].SprayId == this.SelectedMaterialId)
                    {
                        heldCount++;
                    }
                }
                if (heldCount >= 1)
                {
                    this.IsEnoughEnhanceMaterial = true;
                }
                return;
            }
            // Slots with spray id 0 are unused and not required; if all three are 0 the list is
            // empty, matchCount stays 0 and the result is true.
            List<int> requiredSprayIds = new List<int>();
            if (this.SelectedAccessoryData.EnhanceSprayId1 != 0)
            {
                requiredSprayIds.Add(this.SelectedAccessoryData.EnhanceSprayId1);
            }
            if (this.SelectedAccessoryData.EnhanceSprayId2 != 0)
            {
                requiredSprayIds.Add(this.SelectedAccessoryData.EnhanceSprayId2);
            }
            if (this.SelectedAccessoryData.EnhanceSprayId3 != 0)
            {
                requiredSprayIds.Add(this.SelectedAccessoryData.EnhanceSprayId3);
            }
            // Distinct non-special spray ids held, so one id counts once however many stacks
            // exist.
            List<int> heldSprayIds = new List<int>();
            if (this.MaterialData != null)
            {
                for (int j = 0; j < this.MaterialData.Count; j++)
                {
                    if (!this.MaterialData[j].IsSpecial && !heldSprayIds.Contains(this.MaterialData[j].SprayId))
                    {
                        heldSprayIds.Add(this.MaterialData[j].SprayId);
                    }
                }
            }
            // Counts pairs of equal held and required ids. Required {5, 9} with held {5, 9, 12}
            // gives matchCount 2, equal to the two required, so enhancing is allowed; held {5, 12}
            // gives 1, and it is not.
            int matchCount = 0;
            for (int k = 0; k < heldSprayIds.Count; k++)
            {
                for (int m = 0; m < requiredSprayIds.Count; m++)
                {
                    if (heldSprayIds[k] == requiredSprayIds[m])
                    {
                        matchCount++;
                    }
                }
            }
            this.IsEnoughEnhanceMaterial = matchCount == requiredSprayIds.Count;
        }

        /// <summary>
        /// Runs the callback only if no other call through this method is in progress, clearing the
        /// flag after it returns.
        /// </summary>
        private void CheckOnButtonFlg(Action _callback)
        {
            if (this.OnButtonFlag)
            {
                return;
            }
            this.OnButtonFlag = true;
            _callback();
            this.OnButtonFlag = false;
        }

        /// <summary>
        /// Write-only setter for the selected accessory; unlike SetEnhance it redraws nothing.
        /// </summary>
        public InventoryData SetSelectedAccessoryData
        {
            set
            {
                this.SelectedAccessoryData = value;
            }
        }

        /// <summary>
        /// Write-only hook through which popups register themselves so BackStep can route back
        /// input to them.
        /// </summary>
        public GameObject SetPopupOpenObject
        {
            set
            {
                this.PopupOpenObject = value;
            }
        }

        /// <summary>
        /// Called through GameStateManager.StartGame from Start. The parameter components and icon
        /// objects must exist before GetInventoryList is sent, because its success callback draws
        /// into them through SetEnhance.
        /// </summary>
        private void Initialize()
        {
            // An object at the scene root named ThrownAccessoryData, when present, carries the
            // accessory to preselect; its UserShoesId goes into EnhanceUserShoesId and the object
            // is then destroyed.
            UnityEngine.GameObject thrownData = UnityEngine.GameObject.Find("/ThrownAccessoryData");
            if (null != thrownData)
            {
                this.EnhanceUserShoesId = thrownData.GetComponent<InventoryAccessory>().GetItemData().UserShoesId;
            }
            UnityEngine.Object.Destroy(thrownData);
            this.EnhanceCount = this.EnhanceCountObject.GetComponent<ParameterAccessory>();
            this.RiseInitValue = this.RiseInitValueObject.GetComponent<ParameterAccessory>();
            this.RiseScaleValue = this.RiseScaleValueObject.GetComponent<ParameterAccessory>();
            this.SelectedAccessory = this.CreateSelectedAccessory(this.SelectedAccessoryGroup, this.SELECTED_ACCESSORY_POS);
            // The three material slots are created in order so that EnhanceMaterials[0..2] match
            // slot positions 1 to 3.
            this.EnhanceMaterials.Add(this.CreateMaterials(this.SelectedAccessoryGroup, 1, 1));
            this.EnhanceMaterials.Add(this.CreateMaterials(this.SelectedAccessoryGroup, 1, 2));
            this.EnhanceMaterials.Add(this.CreateMaterials(this.SelectedAccessoryGroup, 1, 3));
            // The grand menu's back action and the Android key both end in this screen's back
            // handling.
            Singleton<GrandMenuManager>.Instance.BackCallback = new System.Action(this.SetGrandMenuBack);
            this.GetInventoryList(false, false, false, false, false);
            this.EnhanceMethodChangeCount = this.ENHANCE_METHOD_CHANGE_INITIAL;
            this.SelectedMaterialIsSpecial = false;
            this.SelectedMaterialId = 0;
            this.IsEnoughEnhanceMaterial = false;
            Singleton<GameStateManager>.Instance.CallBackAndroidKey = new System.Action(this.BackStep);
        }

        /// <summary>
        /// Recomputes material sufficiency, then enables the enhance button only when an accessory
        /// is selected, team_point is at least EnhancePrice, materials are enough and EnhanceCount
        /// is below MAX_ENHANCE. With team_point 500 and EnhancePrice 800 the text dims to alpha
        /// 0.5 and the collider is disabled. Callers must settle SelectedMaterialIsSpecial and
        /// SelectedMaterialId first, since the check reads them.
        /// </summary>
        private void EnhanceButtonIndicate(InventoryData selectedAccessoryData)
        {
            this.CheckEnoughEnhanceMaterial();
            if (selectedAccessoryData == null)
            {
                this.EnhanceButtonTextSprite.alpha = 0.5f;
                this.EnhanceButton.normalSprite = this.EnhanceButtonSpriteName[0];
                this.EnhanceButton.GetComponent<BoxCollider>().enabled = false;
            }
            else if (Singleton<GameStateManager>.Instance.User.Value.team_point < selectedAccessoryData.EnhancePrice || !this.IsEnoughEnhanceMaterial || MAX_ENHANCE <= selectedAccessoryData.EnhanceCount)
            {
                this.EnhanceButtonTextSprite.alpha = 0.5f;
                this.EnhanceButton.normalSprite = this.EnhanceButtonSpriteName[0];
                this.EnhanceButton.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                this.EnhanceButtonTextSprite.alpha = 1f;
                this.EnhanceButton.normalSprite = this.EnhanceButtonSpriteName[1];
                this.EnhanceButton.GetComponent<BoxCollider>().enabled = true;
            }
        }

        /// <summary>
        /// Sends the inventory list request with the Exclude flags copied onto it. Only a success
        /// callback is given; it rebuilds the screen and clears SendInventoryGetListAPI.
        /// </summary>
        public void GetInventoryList(bool _excludeShoes, bool _excludeWristband, bool _excludeSpray, bool _excludeOridecon, bool _excludeMedal)
        {
            this.SendInventoryGetListAPI = new Network.MessageInventoryGetList(new Network.Message.CallbackSuccess(delegate (Network.Message result)
            {
                this.SucceededGetInventoryList(result as Network.MessageInventoryGetList);
                return true;
            }), null);
            this.SendInventoryGetListAPI.ExcludeShoes = _excludeShoes;
            this.SendInventoryGetListAPI.ExcludeWristband = _excludeWristband;
            this.SendInventoryGetListAPI.ExcludeSpray = _excludeSpray;
            this.SendInventoryGetListAPI.ExcludeOridecon = _excludeOridecon;
            this.SendInventoryGetListAPI.ExcludeMedal = _excludeMedal;
            this.SendInventoryGetListAPI.Send();
        }

        /// <summary>
        /// Rebuilds from the response first and clears the pending request afterwards, so
        /// coroutines waiting on SendInventoryGetListAPI resume only once the data is in place.
        /// </summary>
        private bool SucceededGetInventoryList(Network.MessageInventoryGetList _response)
        {
            this.GetInventoryListCallback(_response.InventoryLimit, _response.ShoesData, _response.SprayData);
            this.SendInventoryGetListAPI = null;
            return true;
        }

        /// <summary>
        /// Rebuilds the accessory, material and medal data, refills the list, then reselects the
        /// accessory whose UserShoesId equals EnhanceUserShoesId. If none matches, Find returns
        /// null and SetEnhance shows the empty state.
        /// </summary>
        private void GetInventoryListCallback(int _inventoryLimit, List<InventoryShoesData> _shoesData, List<InventorySprayData> _sprayData)
        {
            this.InitAccessoryData(_inventoryLimit, _shoesData);
            this.InitMaterialData(_inventoryLimit, _sprayData);
            this.InitMedalData(_inventoryLimit, null);
            this.InitList(this.AccessoryListCreator, this.AccessoryData);
            // With no shoes at all the parameter rows are hidden; SetEnhance below then shows
            // ItemNoneText because AccessoryData is empty.
            if (1 <= _shoesData.Count)
            {
                this.ItemNoneText.SetActive(false);
                this.AccessoryListCreator.gameObject.SetActive(true);
            }
            else
            {
                this.EnhanceCountObject.SetActive(false);
                this.RiseInitValueObject.SetActive(false);
                this.RiseScaleValueObject.SetActive(false);
            }
            this.SetEnhance(this.AccessoryData.Find(c => c.UserShoesId == this.EnhanceUserShoesId));
            // Without a detail view open, calls LoadingManager.DestroyObj and fades in, sliding
            // the tag window in when the fade ends; while the view exists BackPlayerDetail does
            // the fade-in itself.
            if (null == this.PlayerDetailObject)
            {
                LoadingManager.Instance.DestroyObj();
                Singleton<FadeManager>.Instance.FadeIn(0.5f, new System.Action(this.SlideMainWindowIn), false, true);
            }
        }

        /// <summary>
        /// Returns a text key: the no-items key for an empty list, else the select key.
        /// </summary>
        private string GetTitleString(List<InventoryData> _data)
        {
            string str = (_data.Count == 0) ? "ITEM_NOT_HAVE" : "ITEM_SELECT";
            return str;
        }

        /// <summary>
        /// The upgrade-condition button is shown only for an accessory with a bottom-up threshold
        /// on at least one of its two rise types.
        /// </summary>
        private void IndicateAccessoryUpgradeConditionButton(InventoryData selectedAccessoryData)
        {
            if (selectedAccessoryData == null || (selectedAccessoryData.RiseBottomupEnhanceCount1 == 0 && selectedAccessoryData.RiseBottomupEnhanceCount2 == 0))
            {
                this.AccessoryUpgradeConditionButton.SetActive(false);
            }
            else
            {
                this.AccessoryUpgradeConditionButton.SetActive(true);
            }
        }

        /// <summary>
        /// Applies one step of the enhance-method cycle. Distinct special spray ids are collected
        /// in first-seen order. Step 0 shows the accessory's normal materials. Step n, for 1 &lt;=
        /// n &lt;= count, shows the n-th special spray as the only material, and any higher step
        /// returns to normal and resets EnhanceMethodChangeCount to 0. With no selection, no
        /// special sprays or a maxed accessory, the button uses sprite 0 and is not clickable.
        /// </summary>
        public void IndicateEnhanceMethodChangeButton(int enhanceMethodChangeCount)
        {
            if (this.SelectedAccessoryData == null)
            {
                this.ImprovedEnhanceButton.normalSprite = this.EnhanceMethodChangeSpriteName[0];
                this.ImprovedEnhanceMethodText.text = TextDataManagerBase<TextResources>.Change("ACCESSORY_ENHANCE_REFORM");
                this.ImprovedEnhanceButton.GetComponent<BoxCollider>().enabled = false;
                this.SelectedMaterialIsSpecial = false;
                this.SelectedMaterialId = 0;
                return;
            }
            // Distinct special spray ids held, kept in first-seen order. firstStackIndexes holds the
            // MaterialData index of each id's first stack.
            List<int> specialSprayIds = new List<int>();
            List<int> firstStackIndexes = new List<int>();
            if (this.MaterialData != null)
            {
                for (int index = 0; index < this.MaterialData.Count; index++)
                {
                    if (this.MaterialData[index].IsSpecial && !specialSprayIds.Contains(this.MaterialData[index].SprayId))
                    {
                        specialSprayIds.Add(this.MaterialData[index].SprayId);
                        firstStackIndexes.Add(index);
                    }
                }
            }
            else
            {
                this.ImprovedEnhanceButton.normalSprite = this.EnhanceMethodChangeSpriteName[0];
                this.ImprovedEnhanceMethodText.text = TextDataManagerBase<TextResources>.Change("ACCESSORY_ENHANCE_REFORM");
                this.ImprovedEnhanceButton.GetComponent<BoxCollider>().enabled = false;
                this.SelectedMaterialIsSpecial = false;
                this.SelectedMaterialId = 0;
                return;
            }
            // No special spray held, or the accessory is at MAX_ENHANCE: normal materials stay
            // selected and the material icons are left as they are.
            if (specialSprayIds.Count <= 0 || (this.SelectedAccessoryData != null && MAX_ENHANCE <= this.SelectedAccessoryData.EnhanceCount))
            {
                this.ImprovedEnhanceButton.normalSprite = this.EnhanceMethodChangeSpriteName[0];
                this.ImprovedEnhanceMethodText.text = TextDataManagerBase<TextResources>.Change("ACCESSORY_ENHANCE_REFORM");
                this.SelectedMaterialIsSpecial = false;
                this.SelectedMaterialId = 0;
            }
            else if (enhanceMethodChangeCount == 0)
            {
                this.ImprovedEnhanceButton.normalSprite = this.EnhanceMethodChangeSpriteName[1];
                this.IndicateMaterialsUpdate(this.SelectedAccessoryData);
                this.ImprovedEnhanceMethodText.text = TextDataManagerBase<TextResources>.Change("ACCESSORY_ENHANCE_REFORM");
                this.SelectedMaterialIsSpecial = false;
                this.SelectedMaterialId = 0;
            }
            else if (specialSprayIds.Count == 1 && enhanceMethodChangeCount == 1)
            {
                this.ImprovedEnhanceButton.normalSprite = this.EnhanceMethodChangeSpriteName[2];
                this.IndicatePayMaterialsUpdate(this.MaterialData[firstStackIndexes[0]]);
                this.ImprovedEnhanceMethodText.text = TextDataManagerBase<TextResources>.Change("ACCESSORY_ENHANCE_NORMAL");
                this.SelectedMaterialIsSpecial = true;
                this.SelectedMaterialId = this.MaterialData[firstStackIndexes[0]].SprayId;
            }
            else if (enhanceMethodChangeCount < specialSprayIds.Count)
            {
                this.ImprovedEnhanceButton.normalSprite = this.EnhanceMethodChangeSpriteName[1];
                this.IndicatePayMaterialsUpdate(this.MaterialData[firstStackIndexes[enhanceMethodChangeCount - 1]]);
                this.ImprovedEnhanceMethodText.text = TextDataManagerBase<TextResources>.Change("ACCESSORY_ENHANCE_REFORM");
                this.SelectedMaterialIsSpecial = true;
                this.SelectedMaterialId = this.MaterialData[firstStackIndexes[enhanceMethodChangeCount - 1]].SprayId;
            }
            else if (enhanceMethodChangeCount == specialSprayIds.Count)
            {
                this.ImprovedEnhanceButton.normalSprite = this.EnhanceMethodChangeSpriteName[2];
                this.IndicatePayMaterialsUpdate(this.MaterialData[firstStackIndexes[enhanceMethodChangeCount - 1]]);
                this.ImprovedEnhanceMethodText.text = TextDataManagerBase<TextResources>.Change("ACCESSORY_ENHANCE_NORMAL");
                this.SelectedMaterialIsSpecial = true;
                this.SelectedMaterialId = this.MaterialData[firstStackIndexes[enhanceMethodChangeCount - 1]].SprayId;
            }
            else
            {
                this.ImprovedEnhanceButton.normalSprite = this.EnhanceMethodChangeSpriteName[1];
                this.IndicateMaterialsUpdate(this.SelectedAccessoryData);
                this.ImprovedEnhanceMethodText.text = TextDataManagerBase<TextResources>.Change("ACCESSORY_ENHANCE_REFORM");
                this.EnhanceMethodChangeCount = this.ENHANCE_METHOD_CHANGE_INITIAL;
                this.SelectedMaterialIsSpecial = false;
                this.SelectedMaterialId = 0;
            }
            // Sprite 0 is the one state in which the method button takes no input.
            if (this.EnhanceMethodChangeSpriteName[0] == this.ImprovedEnhanceButton.normalSprite)
            {
                this.ImprovedEnhanceButton.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                this.ImprovedEnhanceButton.GetComponent<BoxCollider>().enabled = true;
            }
            // Re-evaluates the enhance button now that SelectedMaterialIsSpecial and
            // SelectedMaterialId are settled.
            this.EnhanceButtonIndicate(this.SelectedAccessoryData);
            Debug.Log("選択中スプレーID:" + this.SelectedMaterialId);
        }

        /// <summary>
        /// Draws a spray icon into the slot. The icon number is the spray master data's icon_file
        /// parsed as an integer, with 0 when it does not parse; size, slot position and rarity
        /// follow.
        /// </summary>
        private void IndicateMaterials(UnityEngine.GameObject prefabObject, int iconNumber, int sprayId)
        {
            SprayData data = ManagerBase<Sprays, SprayData>.Get(sprayId);
            int num = 0;
            if (!int.TryParse(data.icon_file, out num))
            {
                num = 0;
            }
            InventorySlot slot = prefabObject.GetComponent<InventorySlot>();
            slot.SetIcon(InventoryIconManager.IconType.Spray, num);
            slot.SetSlotSize(this.MATERIAL_ICON_SIZE, this.MATERIAL_ICON_SIZE);
            slot.transform.localPosition = this.SetMaterialPos(this.MATERIAL_BASEPOS_OF_SELECTED, this.MATERIAL_ICON_SIZE, (float) this.MATERIAL_ICON_INTERVAL, iconNumber);
            slot.SetRarity((InventorySlot.RarityType) data.rarity);
        }

        /// <summary>
        /// Gives the x position of material icon iconNumber, counted from 1. With base x -38, size
        /// 70 and interval 5, icon 1 sits at -38, icon 2 at -38 + 5 + 70 = 37 and icon 3 at -38 +
        /// 10 + 140 = 112. An iconNumber of 0 or below places the icon at x -1500.
        /// </summary>
        private UnityEngine.Vector3 SetMaterialPos(UnityEngine.Vector3 enhanceMaterialBasePos, int iconSize, float posInterval, int iconNumber)
        {
            iconNumber--;
            float x = 0f;
            if (iconNumber < 0)
            {
                x = -1500f;
            }
            else
            {
                x = enhanceMaterialBasePos.x + (posInterval * iconNumber) + (iconSize * iconNumber);
            }
            return new UnityEngine.Vector3(x, enhanceMaterialBasePos.y, enhanceMaterialBasePos.z);
        }

        /// <summary>
        /// Shows the accessory's required sprays in the three slots and grays out those not covered
        /// by stock. Stock is the summed Amount per SprayId over all Material entries, so the
        /// 99-sized stacks from InitSprayList are merged back together.
        /// </summary>
        public void IndicateMaterialsUpdate(InventoryData shoesData)
        {
            Dictionary<int, int> materialList = this.MaterialData
                .Where(a => a.Type == DataType.Material)
                .GroupBy(a => a.SprayId)
                .ToDictionary(a => a.Key, a => a.Sum(item => item.Amount));
            // With no accessory or a maxed one, all three material icons are hidden.
            if (shoesData == null || MAX_ENHANCE <= shoesData.EnhanceCount)
            {
                if (0 < this.EnhanceMaterials.Count)
                {
                    this.EnhanceMaterials[0].SetActive(false);
                    this.EnhanceMaterials[1].SetActive(false);
                    this.EnhanceMaterials[2].SetActive(false);
                }
                return;
            }
            this.IndicateMaterialSlot(materialList, 0, shoesData.EnhanceSprayId1);
            this.IndicateMaterialSlot(materialList, 1, shoesData.EnhanceSprayId2);
            this.IndicateMaterialSlot(materialList, 2, shoesData.EnhanceSprayId3);
        }

        /// <summary>
        /// Draws one required spray into slot index, or hides the slot for spray id 0. Each drawn
        /// slot uses up one unit of stock from materialList. If the same spray is required in two
        /// slots and one unit is held, the first slot shows normally and the second is grayed.
        /// Slots are disabled as buttons either way.
        /// </summary>
        private void IndicateMaterialSlot(Dictionary<int, int> materialList, int index, int sprayId)
        {
            if (sprayId == 0)
            {
                this.EnhanceMaterials[index].SetActive(false);
                return;
            }
            this.EnhanceMaterials[index].SetActive(true);
            this.IndicateMaterials(this.EnhanceMaterials[index], index + 1, sprayId);
            InventorySlot slot = this.EnhanceMaterials[index].GetComponent<InventorySlot>();
            if (materialList.ContainsKey(sprayId) && 0 < materialList[sprayId])
            {
                materialList[sprayId]--;
                slot.SetDisable(true);
                slot.SetGrayout(false);
            }
            else
            {
                slot.SetDisable(true);
                slot.SetGrayout(true);
            }
        }

        /// <summary>
        /// Shows a single special spray in the first slot and hides the other two. The flag set
        /// here is recomputed by CheckEnoughEnhanceMaterial when EnhanceButtonIndicate runs.
        /// </summary>
        private void IndicatePayMaterialsUpdate(InventoryData materialData)
        {
            this.EnhanceMaterials[0].SetActive(true);
            this.EnhanceMaterials[1].SetActive(false);
            this.EnhanceMaterials[2].SetActive(false);
            this.IndicateMaterials(this.EnhanceMaterials[0], 1, materialData.SprayId);
            InventorySlot slot = this.EnhanceMaterials[0].GetComponent<InventorySlot>();
            slot.SetDisable(true);
            slot.SetGrayout(false);
            this.IsEnoughEnhanceMaterial = true;
        }

        /// <summary>
        /// Redraws the big accessory icon with the given image, rarity and enhance level; it is
        /// display-only, so button scaling and input are turned off.
        /// </summary>
        private void IndicateSelectedAccessory(UnityEngine.GameObject prefabObject, int iconId, InventorySlot.RarityType rarityType, int accessoryEnhance)
        {
            InventorySlot slot = prefabObject.GetComponent<InventorySlot>();
            slot.SetIcon(InventoryIconManager.IconType.Shoes, iconId);
            slot.SetSlotSize(this.SELECTED_ACCESSORY_SIZE, this.SELECTED_ACCESSORY_SIZE);
            slot.SetRarity(rarityType);
            slot.SetEnhance(accessoryEnhance);
            slot.SetButtonScale(false);
            slot.SetDisable(true);
        }

        /// <summary>
        /// Wraps each server shoes entry as an Accessory-type InventoryData.
        /// </summary>
        private List<InventoryData> InitShoesList(int _inventoryLimit, List<InventoryShoesData> _shoesList)
        {
            List<InventoryData> list = new List<InventoryData>();
            foreach (InventoryShoesData current in _shoesList)
            {
                list.Add(new InventoryData(_inventoryLimit, current, DataType.Accessory));
            }
            return list;
        }

        /// <summary>
        /// Splits each spray entry into stacks of at most 99. An amount of 250 yields 99, 99 and
        /// 52; 100 yields 99 and 1; 99 or less yields one entry with that amount, 0 included. The
        /// amount is rewritten on the item from the Utility.DeepCopy result just before each
        /// InventoryData is built.
        /// </summary>
        private List<InventoryData> InitSprayList(int _inventoryLimit, List<InventorySprayData> _sprayList)
        {
            List<InventoryData> list = new List<InventoryData>();
            List<InventorySprayData> list2 = (List<InventorySprayData>) Utility.DeepCopy(_sprayList);
            foreach (InventorySprayData current in list2)
            {
                int num = current.amount;
                for (; 100 <= num; num -= 99)
                {
                    current.amount = 99;
                    list.Add(new InventoryData(_inventoryLimit, current, DataType.Material));
                }
                current.amount = num;
                list.Add(new InventoryData(_inventoryLimit, current, DataType.Material));
            }
            return list;
        }

        /// <summary>
        /// Fills the pooled list with rows from SortListComparer and points every pooled row's
        /// button at OnClickListCallback.
        /// </summary>
        private void InitList(CListPoolCreator _listCreator, List<InventoryData> _listData)
        {
            List<List<InventoryData>> list = this.SortListComparer(_listData);
            _listCreator.initTableView(new ArrayList(list), null, 0);
            for (int i = 0; i < _listCreator.ItemPool.Count; i++)
            {
                _listCreator.ItemPool[i].GetComponent<EnhanceInventoryList>().SetCallback(new EnhanceInventoryList.ButtonCallBack(this.OnClickListCallback));
            }
        }

        /// <summary>
        /// Cuts the list into consecutive rows of LIST_ROW_COUNT without reordering. Thirteen items
        /// give ceil(13 / 6) = 3 rows of 6, 6 and 1, and an empty list gives no rows. Rows are
        /// taken from the Utility.DeepCopy result rather than from _list.
        /// </summary>
        private List<List<InventoryData>> SortListComparer(List<InventoryData> _list)
        {
            List<List<InventoryData>> rows = new List<List<InventoryData>>();
            List<InventoryData> copy = (List<InventoryData>) Utility.DeepCopy(_list);
            int rowCount = (int) Math.Ceiling(Convert.ToDouble(copy.Count) / LIST_ROW_COUNT);
            for (int i = 0; i < rowCount; i++)
            {
                int count = Math.Min(LIST_ROW_COUNT, copy.Count);
                rows.Add(copy.GetRange(0, count));
                copy.RemoveRange(0, count);
            }
            return rows;
        }

        /// <summary>
        /// Clears and refills AccessoryData; a null or empty list leaves it empty.
        /// </summary>
        private void InitAccessoryData(int _inventoryLimit, List<InventoryShoesData> _shoesList)
        {
            this.AccessoryData.Clear();
            if (!Utility.IsNullOrEmpty<InventoryShoesData>(_shoesList))
            {
                List<InventoryData> list = this.InitShoesList(_inventoryLimit, _shoesList);
                this.AccessoryData.AddRange(list);
            }
        }

        private void InitMaterialData(int _inventoryLimit, List<InventorySprayData> _sprayList)
        {
            this.MaterialData.Clear();
            if (!Utility.IsNullOrEmpty<InventorySprayData>(_sprayList))
            {
                List<InventoryData> list = this.InitSprayList(_inventoryLimit, _sprayList);
                this.MaterialData.AddRange(list);
            }
        }

        private void InitMedalData(int _InventoryLimit, List<InventoryMedalData> _medalList)
        {
            this.MedalData.Clear();
        }

        /// <summary>
        /// Opens the detail view for the player wearing the tapped accessory. It fades out, hides
        /// the grand menu and creates the view under PlayerDetailPanel with the header and footer
        /// shown. After the view's Init coroutine finishes it fades in and releases AsyncProcess.
        /// </summary>
        private IEnumerator OpenPlayerDetail(Network.UserPlayerData userPlayer, InventoryData data)
        {
            bool fadeOutFlag = true;
            Singleton<FadeManager>.Instance.FadeOut(0.5f, delegate { fadeOutFlag = false; }, false, true);
            while (fadeOutFlag)
            {
                yield return true;
            }
            Singleton<GrandMenuManager>.Instance.SetAllActive(false);
            UnityEngine.GameObject detailObject = UnityEngine.Object.Instantiate(this.PlayerDetailPrefab) as UnityEngine.GameObject;
            this.PlayerDetailObject = detailObject.GetComponent<PlayerDetail>();
            this.PlayerDetailObject.NewIconActive = false;
            detailObject.transform.SetParent(this.PlayerDetailPanel.transform, false);
            detailObject.transform.localPosition = UnityEngine.Vector3.zero;
            this.HeaderFooterMenu.SetActive(true);
            this.HeaderTeamNameAndScore.Init(true);
            this.PlayerDetailPanel.gameObject.SetActive(true);
            DataBase.PlayerData openPlayer = DataBase.ManagerBase<DataBase.Players, DataBase.PlayerData>.Get(userPlayer.player_id);
            // Waiting on the nested coroutine keeps the screen faded out until the detail view has
            // finished its setup; this scene's camera and gameObject are handed to it.
            yield return base.StartCoroutine(this.PlayerDetailObject.Init((int) this.PlayerDetailPanel.GetViewSize().x, openPlayer, userPlayer, true, true, 0, this.AccessoryEnhanceCamera, base.gameObject));
            bool fadeInFlag = true;
            Singleton<FadeManager>.Instance.FadeIn(0.5f, delegate { fadeInFlag = false; }, false, true);
            while (fadeInFlag)
            {
                yield return true;
            }
            this.AsyncProcess = null;
        }

        /// <summary>
        /// Opens the upgrade-condition window for the selected accessory and records it in
        /// PopupOpenObject so back input reaches it; without a selection nothing happens.
        /// </summary>
        public void OnClickAccessoryUpgradeConditionWindow()
        {
            if (this.SelectedAccessoryData != null)
            {
                this.PopupOpenObject = UnityEngine.Object.Instantiate(this.AccessoryUpgradeConditionWindow, this.AccessoryUpgradeConditionWindow.transform.localPosition, Quaternion.identity) as GameObject;
                this.PopupOpenObject.GetComponent<AccessoryUpgradeConditionWindow>().Setup(this.SelectedAccessoryData, null);
            }
        }

        /// <summary>
        /// Opens the confirmation popup under PopupUiRoot. The popup receives the selected
        /// accessory, the chosen method (the special flag and SelectedMaterialId), the icon prefab
        /// and this component.
        /// </summary>
        public void OnClickEnhanceButton()
        {
            if (this.AsyncProcess != null)
            {
                return;
            }
            GameObject obj2 = NGUITools.AddChild(this.PopupUiRoot, this.EnhanceConfirmationPopup);
            obj2.GetComponent<EnhanceConfirmationPopup>().Setup(base.gameObject, this.PopupUiRoot, this.SelectedAccessoryData, this.SelectedMaterialIsSpecial, this.IconPrefab, this.SelectedMaterialId, this);
        }

        /// <summary>
        /// An equipped list item opens the detail view of the player wearing it. An unequipped one
        /// becomes the selection and is kept in EnhanceUserShoesId so later inventory refreshes
        /// reselect it.
        /// </summary>
        private void OnClickListCallback(InventoryData _itemData)
        {
            if (this.AsyncProcess != null)
            {
                return;
            }
            if (_itemData.EquipPlayerId != 0L)
            {
                Network.UserPlayerData data2 = null;
                // Players hold the shoes id as a string; it is parsed, with 0 when parsing fails,
                // and compared with the item's UserShoesId. If no player matches, the tap is
                // ignored.
                foreach (Network.UserPlayerData player in Singleton<GameStateManager>.Instance.UserPlayers.Value)
                {
                    if (player.shoes_data == null)
                    {
                        continue;
                    }
                    long userShoesId = 0L;
                    long.TryParse(player.shoes_data.user_shoes_id, out userShoesId);
                    if (userShoesId != _itemData.UserShoesId)
                    {
                        continue;
                    }
                    data2 = player;
                    break;
                }
                if (data2 == null)
                {
                    return;
                }
                this.AsyncProcess = this.OpenPlayerDetail(data2, _itemData);
                base.StartCoroutine(this.AsyncProcess);
                return;
            }
            this.EnhanceUserShoesId = _itemData.UserShoesId;
            this.SetEnhance(_itemData);
        }

        /// <summary>
        /// Advances the method cycle by one step; IndicateEnhanceMethodChangeButton wraps the count
        /// back to 0 past the last special spray.
        /// </summary>
        public void OnEnhanceMethodChange()
        {
            this.EnhanceMethodChangeCount += 1;
            this.IndicateEnhanceMethodChangeButton(this.EnhanceMethodChangeCount);
        }

        /// <summary>
        /// Loads NetworkDefine.UrlHelpEnhance into the web view and shows it.
        /// </summary>
        public void OnHelp()
        {
            CTWebView.Instance.LoadUrl(NetworkDefine.UrlHelpEnhance);
            CTWebView.Instance.Show(null);
        }

        /// <summary>
        /// Leaves for the inventory scene unless a transition coroutine is running.
        /// </summary>
        private void SetGrandMenuBack()
        {
            if (this.AsyncProcess != null)
            {
                return;
            }
            Singleton<GameStateManager>.Instance.GotoScene(GameScene.Inventory, false);
        }

        /// <summary>
        /// Fills the three parameter rows with current and next-level values, or hides them when
        /// nothing is selected. The RiseInitValue row shows the first rise type and the
        /// RiseScaleValue row shows the second. A row is hidden when its type is 0 or not a
        /// ParamType value, and at MAX_ENHANCE the flag passed to SetStatus is true.
        /// </summary>
        public void SetupParameter(InventoryData inventoryData)
        {
            if (inventoryData == null)
            {
                this.EnhanceCountObject.SetActive(false);
                this.RiseInitValueObject.SetActive(false);
                this.RiseScaleValueObject.SetActive(false);
                return;
            }
            this.EnhanceCountObject.SetActive(true);
            this.RiseInitValueObject.SetActive(true);
            this.RiseScaleValueObject.SetActive(true);
            UILabel label = this.RiseInitValueObject.transform.FindChild("ParamName").gameObject.GetComponent<UILabel>();
            UILabel label2 = this.RiseScaleValueObject.transform.FindChild("ParamName").gameObject.GetComponent<UILabel>();
            bool flag = MAX_ENHANCE == inventoryData.EnhanceCount;
            this.EnhanceCount.SetStatus(inventoryData.EnhanceCount, inventoryData.EnhanceCount + 1, flag);
            if (Enum.IsDefined(typeof(ParamType), inventoryData.RiseType1) && inventoryData.RiseType1 != 0)
            {
                label.text = PlayerDataUtility.AbilityParameterName(inventoryData.RiseType1);
                // The current value at EnhanceCount and the preview at EnhanceCount + 1 both go
                // through CastAccessoryParameter, so the bottom-up bonus shows from the level
                // where it is reached.
                this.RiseInitValue.SetStatus(this.CastAccessoryParameter(inventoryData.RiseInitValue1, inventoryData.RiseScaleValue1, inventoryData.EnhanceCount, inventoryData.RiseBottomupEnhanceCount1, inventoryData.RiseBottomupValue1), this.CastAccessoryParameter(inventoryData.RiseInitValue1, inventoryData.RiseScaleValue1, inventoryData.EnhanceCount + 1, inventoryData.RiseBottomupEnhanceCount1, inventoryData.RiseBottomupValue1), flag);
            }
            else
            {
                this.RiseInitValueObject.SetActive(false);
            }
            if (Enum.IsDefined(typeof(ParamType), inventoryData.RiseType2) && inventoryData.RiseType2 != 0)
            {
                label2.text = PlayerDataUtility.AbilityParameterName(inventoryData.RiseType2);
                this.RiseScaleValue.SetStatus(this.CastAccessoryParameter(inventoryData.RiseInitValue2, inventoryData.RiseScaleValue2, inventoryData.EnhanceCount, inventoryData.RiseBottomupEnhanceCount2, inventoryData.RiseBottomupValue2), this.CastAccessoryParameter(inventoryData.RiseInitValue2, inventoryData.RiseScaleValue2, inventoryData.EnhanceCount + 1, inventoryData.RiseBottomupEnhanceCount2, inventoryData.RiseBottomupValue2), flag);
            }
            else
            {
                this.RiseScaleValueObject.SetActive(false);
            }
        }

        /// <summary>
        /// Plays the tag window tween forward from the start point recorded in Start.
        /// </summary>
        private void SlideMainWindowIn()
        {
            this.TagWindow.GetComponent<TweenPosition>().PlayForward();
        }

        private void SlideMainWindowOut()
        {
            this.TagWindow.GetComponent<TweenPosition>().PlayReverse();
        }

        /// <summary>
        /// Coroutine entry point: the screen is faded out instantly, and setup waits until
        /// GameStateManager reports the scene load finished.
        /// </summary>
        private IEnumerator Start()
        {
            Singleton<FadeManager>.Instance.FadeOut(0f, null, false, true);
            while (!Singleton<GameStateManager>.Instance.IsFinishSceneLoad)
            {
                yield return true;
            }
            LoadingManager.Instance.ShortLoadingDraw(true);
            // Moves the tag window to x = -(Screen.width + 400) and records that as the tween's
            // start, so SlideMainWindowIn slides it in from beyond the left edge.
            float xPos = ((float) Screen.width) + 400f;
            float yPos = -100f;
            this.TagWindow.transform.localPosition = new Vector3(-xPos, yPos, 0f);
            this.TagWindow.GetComponent<TweenPosition>().SetStartToCurrentValue();
            this.LeftButtonLabel.text = TextDataManagerBase<TextResources>.Change("COMMON_BUTTON_BACK");
            this.PlayerDetailPanel.gameObject.SetActive(false);
            if (null != this.LeftButton)
            {
                EventDelegate.Set(this.LeftButton.onFinish, new EventDelegate.Callback(this.OnBackStep));
            }
            yield return true;
            // Initialize runs as the StartGame callback rather than being called directly.
            Singleton<GameStateManager>.Instance.StartGame(new System.Action(this.Initialize), false, true);
        }

        /// <summary>
        /// Subtracts the cost from the locally held team_point and refreshes the grand menu's cost
        /// display; EnhanceButtonIndicate compares against this local value.
        /// </summary>
        public void TeamPointCalculation(int teamPointDecrease)
        {
            Singleton<GameStateManager>.Instance.User.Value.team_point -= teamPointDecrease;
            Singleton<GrandMenuManager>.Instance.SetCostPointInfo();
        }

        /// <summary>
        /// Requests fresh inventory and at once resets the method button against the current
        /// MaterialData; when the response arrives, SetEnhance redraws the selection and resets
        /// EnhanceMethodChangeCount.
        /// </summary>
        public void RefreshList()
        {
            this.GetInventoryList(false, false, false, false, false);
            this.IndicateEnhanceMethodChangeButton(0);
        }

        public TweenButtonCustom GetLeftButton()
        {
            return this.LeftButton;
        }

        /// <summary>
        /// Makes shoesData the selection and redraws everything that depends on it; an equipped
        /// accessory (EquipPlayerId not 0) is treated as no selection. SelectedAccessoryData is
        /// assigned before the method and enhance buttons are updated, because both read it.
        /// </summary>
        public void SetEnhance(InventoryData shoesData)
        {
            if (shoesData != null && shoesData.EquipPlayerId != 0L)
            {
                shoesData = null;
            }
            if (shoesData == null)
            {
                this.IndicateSelectedAccessory(this.SelectedAccessory, 0, InventorySlot.RarityType.None, 0);
                this.SelectedAccessoryData = null;
                this.IndicateMaterialsUpdate(shoesData);
                // With no accessory selected, IndicateEnhanceMethodChangeButton returns early and
                // clears the special spray choice.
                this.IndicateEnhanceMethodChangeButton(this.ENHANCE_METHOD_CHANGE_INITIAL);
                this.EnhanceMethodChangeCount = this.ENHANCE_METHOD_CHANGE_INITIAL;
                this.SetupParameter(shoesData);
                this.TeamPointPay.text = "0";
                this.EnhanceButtonIndicate(shoesData);
                this.AccessoryInfoWindow.SetNoneAccessory();
            }
            else
            {
                this.IndicateSelectedAccessory(this.SelectedAccessory, shoesData.ImageID, (InventorySlot.RarityType) shoesData.Rarity, shoesData.EnhanceCount);
                this.SelectedAccessoryData = shoesData;
                this.MedalInstance.GetComponent<MedalSlot>().SetUp(shoesData);
                this.IndicateMaterialsUpdate(shoesData);
                this.IndicateEnhanceMethodChangeButton(this.ENHANCE_METHOD_CHANGE_INITIAL);
                // The count is reset after the button call; step 0 has already left
                // SelectedMaterialId at 0.
                this.EnhanceMethodChangeCount = this.ENHANCE_METHOD_CHANGE_INITIAL;
                this.AccessoryInfoWindow.SetupAccessoryInfo(shoesData);
                this.SetupParameter(shoesData);
                this.TeamPointPay.text = this.SelectedAccessoryData.EnhancePrice.ToString();
                this.EnhanceButtonIndicate(shoesData);
            }
            // The empty-state text follows AccessoryData, not the selection, so an inventory
            // holding only equipped accessories still shows the list.
            if (this.AccessoryData.Count < 1)
            {
                this.ItemNoneText.SetActive(true);
                this.AccessoryListCreator.gameObject.SetActive(false);
            }
            else
            {
                this.ItemNoneText.SetActive(false);
                this.AccessoryListCreator.gameObject.SetActive(true);
            }
            this.IndicateAccessoryUpgradeConditionButton(shoesData);
        }

        public void OnBackStep()
        {
            this.BackStep();
        }

        public void ReverseWindowEnd()
        {
        }
    }
}
