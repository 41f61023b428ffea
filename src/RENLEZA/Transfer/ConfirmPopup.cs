/*
 * Transfer confirmation popup. Open lists the players selected in the scene's model, shows a
 * high-rarity marker when any of them qualify, fills the message with the team points to be gained
 * and plays the tween. Decide and Cancel record the answer and close by playing the tween again.
 * When the popup's OnClose event fires, InternalClosed hides it and calls kill on the player list
 * built in Open. Clicks are ignored until the tween is initialized and while it runs.
 */
using System;
using System.Linq;
using UnityEngine;
using Popups;

namespace RENLEZA.Transfer
{
    /// <summary>
    /// 移籍確認ポップアップ
    /// </summary>
    [RequireComponent(typeof(UIPlayTween))]
    [RequireComponent(typeof(CTPlaySound))]
    public class ConfirmPopup : PopupBase
    {
        [Header("Confirm Popup")]
        [SerializeField, Tooltip("")]
        TransferScene m_scene;
        [SerializeField, Tooltip("")]
        UILabel m_messageLabel;
        [SerializeField, Tooltip("")]
        GameObject m_highRarityObject;
        [SerializeField, Tooltip("")]
        CListPoolCreator m_playerList;

        /// <summary>
        /// キャンセル音
        /// </summary>
        public CTPlaySound CancelSound { get { return GetComponent<CTPlaySound>(); } }

        protected sealed override void Awake()
        {
            base.Awake();

            // Paired with the removal in OnDestroy, so a destroyed popup is no longer called on
            // close.
            this.OnClose += InternalClosed;

            InitializeTween();
        }

        private void OnDestroy()
        {
            ReleaseTween();

            this.OnClose -= InternalClosed;
        }

        private void OnClick()
        {
            // These guards drop clicks before the tween is ready or while it is animating, so
            // Cancel and the sound can't fire again during a close.
            if (!this.IsTweenInitialized) { return; }
            if (this.IsTweenRunning) { return; }

            Cancel();

            CancelSound.Play();
        }

        /// <summary>
        /// ポップアップを表示する
        /// </summary>
        public override bool Open()
        {
            // A second Open while already open returns false without rebuilding the list.
            if (this.IsOpened) { return false; }

            SetVisible(true);
            FitToScreenSize();

            Network.UserPlayerData[] userPlayers = m_scene.Model.GetSelectedPlayers();
            Debug.Log("userPlayers: " + userPlayers.Length);
            m_playerList.initTableView(new System.Collections.ArrayList(userPlayers), null, 0);

            if (m_highRarityObject != null)
            {
                var highRarityPlayers = userPlayers.ExtractPlayers(n => n.IsHighRarity());
                m_highRarityObject.SetActive(highRarityPlayers.Count() > 0);
            }

            m_messageLabel.text = string.Format( DataBase.TextDataManagerBase<DataBase.TextResources>.Change("DELIVERYBOX_SALE_CHACK"), m_scene.Model.AcquireTeamPoint);

            PlayTween(false);
            return true;
        }
        public override bool Close()
        {
            if (!this.IsOpened) { return false; }

            PlayTween(true);

            return true;
        }

        protected override bool Decide()
        {
            // The answer flag is set before Close, so it is already recorded when closing
            // proceeds.
            m_isPositiveAnswer = true;
            return Close();
        }

        protected override bool Cancel()
        {
            m_isPositiveAnswer = false;
            return Close();
        }

        public void OnPositive()
        {
            Decide();
        }
        public void OnNegative()
        {
            Cancel();
        }

        private void InternalClosed(bool isPositive)
        {
            SetVisible(false);
            m_playerList.kill();
        }
    }
}
