/*
 * Base for delivery-box views. It requires a UIPlayTween on the same object, holds the main panel
 * and adds a Model to View's initialize and uninitialize lifecycle. Subclasses implement tab
 * switching, error display and one display method per kind of delivered content; accessories and
 * medals share DeliveryBoxInventoryItemData.
 */
using Network;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RENLEZA.DeliveryBox
{
    /// <summary>
    /// 配信ボックス画面上のView。
    /// </summary>
    [RequireComponent(typeof(UIPlayTween))]
    public abstract class AbstractView : View
    {
        [SerializeField, Tooltip("【必須】画面のメインパネルを指定します。")]
        private UIPanel m_mainPanel;

        /// <summary>
        /// Set by Initialize, and cleared by Uninitialize or by a failed Initialize; null outside
        /// that span.
        /// </summary>
        private Model m_model;

        #region 抽象メソッド

        /// <summary>
        /// 表示するタブを切り替えます。
        /// <para>アニメーションありで切り替えの場合は事前に切り替え指定する等、段取の考慮してください。</para>
        /// </summary>
        /// <param name="newTab">新しいタブ</param>
        public abstract void ChangeTab(TabType newTab);

        /// <summary>
        /// エラーを表示します。
        /// </summary>
        public abstract bool ShowError(StatusCode statusCode);

        /// <summary>
        /// 配信アイテムを表示します。
        /// </summary>
        public abstract void ShowItems(DeliveryBoxItemData[] items);

        /// <summary>
        /// 配信選手を表示します。
        /// </summary>
        public abstract void ShowPlayers(DeliveryBoxPlayerData[] players);

        /// <summary>
        /// 配信アクセサリーを表示します。
        /// </summary>
        public abstract void ShowAccessories(DeliveryBoxInventoryItemData[] accessories);

        /// <summary>
        /// 配信メダルを表示します。
        /// </summary>
        public abstract void ShowMedals(DeliveryBoxInventoryItemData[] medals);

        #endregion 抽象メソッド

        #region プロパティ

        /// <summary>
        /// モデルを取得します。
        /// </summary>
        public Model Model
        {
            get { return m_model; }
        }

        /// <summary>
        /// メインパネルを取得します。
        /// </summary>
        public UIPanel MainPanel
        {
            get { return m_mainPanel; }
        }

        /// <summary>
        /// UIPlayTweenを取得します。
        /// </summary>
        public UIPlayTween PlayTween
        {
            // Looked up on each access; RequireComponent makes Unity add a UIPlayTween whenever
            // this component is added.
            get { return GetComponent<UIPlayTween>(); }
        }

        #endregion プロパティ

        #region 初期化、終了化

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public bool Initialize(Model model)
        {
            // A null model throws instead of returning false, so a false result means only that
            // base.Initialize failed.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // The model is stored before base.Initialize runs and cleared again if that call
            // fails, so a failed initialization leaves Model null.
            m_model = model;
            if (!base.Initialize())
            {
                m_model = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 終了化を行います。
        /// </summary>
        public sealed override bool Uninitialize()
        {
            // Sealed, so clearing the model always follows a successful base.Uninitialize. When
            // the base call fails, the model stays set and false is returned.
            if (!base.Uninitialize())
            {
                return false;
            }

            m_model = null;
            return true;
        }

        #endregion 初期化、終了化
    }
}
