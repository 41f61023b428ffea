/*
 * Drives a pop-up list of toggles that acts as a single-choice picker, plus static helpers for
 * shop screens. Start gives each toggle's ButtonState its array index and routes its clicks to
 * OnClickToggleCallback, which checks that one toggle and stores the index. Confirming passes the
 * stored index to the optional callback and closes the window by reversing its scale tween. When
 * the tween ends, the root is deactivated. ShopUtility checks point balances, builds the
 * owned-count label, picks payment icon names, and gives text and colours for purchase limits.
 */
using UnityEngine;

namespace Shop
{
    public class ShopSelectWindow : MonoBehaviour
    {
        [Header("--- Window ---")]
        public GameObject m_SelectWindowRoot = null;
        public GameObject m_SelectWindow = null;

        [Header("--- 項目 ---")]
        public UIToggle[] m_Toggles;

        [Header("--- 選択ID ---")]
        [SerializeField]
        private int m_SelectNum = 0;
        public delegate void SelectCallback(int _id);
        public SelectCallback callback = null;

        private void Start()
        {
            // Every toggle needs a ButtonState component. Its id is the toggle's position in
            // m_Toggles, so the callback reports that index.
            for(int i=0;i<m_Toggles.Length;i++)
            {
                ButtonState state = m_Toggles[i].GetComponent<ButtonState>();
                state.mId = i;
                state.callbackSimple = OnClickToggleCallback;
            }
        }

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public void OnClickSelectClose()
        {
            // Closing only plays the tween backwards. The root is switched off later, in
            // WindowTweenScaleCallback, once the shrink has finished.
            TweenScale scaleTween = m_SelectWindow.GetComponent<TweenScale>();
            scaleTween.PlayReverse();
        }

        /// <summary>
        /// Tweenendコールバック
        /// </summary>
        public void WindowTweenScaleCallback()
        {
            TweenScale scaleTween = m_SelectWindow.GetComponent<TweenScale>();
            // The tween-end callback runs after opening and after closing. Only a scale back at
            // the tween's from value counts as a finished close, so the root is not hidden after
            // an open. The test is an exact float comparison on x.
            if (m_SelectWindow.transform.localScale.x == scaleTween.from.x)
            {
                m_SelectWindowRoot.SetActive(false);
            }
        }

        public void SetCheckMark(int _id)
        {
            // Clearing every toggle before setting one leaves exactly one checked. _id must be a
            // valid index into m_Toggles.
            for(int i=0;i<m_Toggles.Length;i++)
            {
                m_Toggles[i].value = false;
            }
            m_Toggles[_id].value = true;
        }

        /// <summary>
        /// トグルクリック時
        /// </summary>
        public void OnClickToggleCallback(int _id)
        {
            SetCheckMark(_id);

            // A click only records the choice. Nothing is reported until OnClickSelectStart.
            m_SelectNum = _id;
        }

        /// <summary>
        /// 選択確定
        /// </summary>
        public void OnClickSelectStart()
        {
            // The callback is optional. The window closes whether or not one is set.
            if (callback != null)
            {
                callback.Invoke(m_SelectNum);
            }
            OnClickSelectClose();
        }
    }
    //-----------------------------------------------------------------------------------
    /// <summary>
    /// ショップUtilityクラス 
    /// </summary>
    public static class ShopUtility
    {
        public static bool CheckNeedCTPoint(int _needPoint, int _iapPoint)
        {
            // Equal amounts pass, e.g. a need of 100 with 100 held returns true.
            return _needPoint <= _iapPoint;
        }

        public static bool CheckPossessionCTPoint()
        {
            return true;
        }

        public static bool CheckNeedTeamPoint(int _needPoint)
        {
            var user = Singleton<GameStateManager>.Instance.User.Value;
            // Compares against team_point on the current user held by GameStateManager.
            return user.team_point >= _needPoint;
        }

        public static string GetPossessionString(int itemId, Network.ShopPaymentType paymentType, int categoryId, int inventoryLimit)
        {
            string tag = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_POSSESSION_NUMBER");    // 所持数:
            int possessionNumber = 0;

            // For real-money items the label shows the user's IapPoint balance, not a count of the
            // item.
            if (paymentType == Network.ShopPaymentType.RealMoney)       // 所持数表示
            {
                possessionNumber = Singleton<GameStateManager>.Instance.IapPoint;
                tag = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_USER_CTPOINT");               // CT Points:   
            }
            else
            {
                if (categoryId == 3)    // インベントリありの商品の場合はマックスインベントリを表示
                {
                    possessionNumber = inventoryLimit;
                    tag = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_USER_INVENTORY_LIMIT");  // 所持上限数:   
                }
                else
                {
                    possessionNumber = ItemUtility.GetPossessionNumber(itemId);

                    // 選手枠拡張の場合は文言を変える
                    if (itemId == 501)
                    {
                        tag = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_PLAYERS_FULL_MOMENT");  // 最大保有数;    
                    }
                }
            }

            // N0 prints the number with no decimals and with the current culture's group
            // separators, e.g. 12345 as "12,345" in English cultures.
            return string.Format("{0} {1:N0}", tag, possessionNumber);
        }

        public static string GetPurchaseItemSpriteName(Network.ShopPaymentType paymentType)
        {
            // RealMoney and unknown types both fall through to an empty name. Only unknown types
            // log an error.
            switch (paymentType)
            {
                case Network.ShopPaymentType.RealMoney:
                    break;
                case Network.ShopPaymentType.InAppPurchasePoint:
                    return "Icon_CTcoin";
                case Network.ShopPaymentType.InGamePoint:
                    return "Icon_Tpoint";
                default:
                    Debug.LogError("不正な PaymentType です：" + paymentType);
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Extension method on the limit type. The looked-up text is used as a format string with
        /// number as its argument. Any limit type other than Global, Personal or Initial gives an
        /// empty string.
        /// </summary>
        public static string GetLimitCountText(this Network.ShopLimitType limitType, int number)
        {
            string text = string.Empty;

            if (limitType == Network.ShopLimitType.Global)
            {
                text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("DRAFT_LIMITED_COUNTS_OF_MULTI_GLOBAL"), number);
            }
            else if (limitType == Network.ShopLimitType.Personal || limitType == Network.ShopLimitType.Initial)
            {
                text = string.Format(DataBase.TextDataManagerBase<DataBase.TextResources>.Change("DRAFT_LIMITED_COUNTS_OF_MULTI_PERSONAL"), number);
            }

            return text;
        }

        /// <summary>
        /// Global limits get a red tone, and Personal and Initial share an orange one. Every other
        /// value falls back to white.
        /// </summary>
        public static Color GetLimitCountColor(this Network.ShopLimitType limitType)
        {
            switch (limitType)
            {
                case Network.ShopLimitType.Global:
                    return new Color32(219, 0, 57, 255);
                case Network.ShopLimitType.Personal:
                case Network.ShopLimitType.Initial:
                    return new Color32(255, 178, 0, 255);
                default:
                    return Color.white;
            }
        }
    }

}
