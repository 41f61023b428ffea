/*
 * Sends an access token, an identity token and the nonce used in the OIDC authentication request,
 * and reads back one integer status for the campaign entry. Sending is a plain string map; the
 * reply needs only pre_open_campaign_status.
 */
using UnityEngine;
using System.Collections;

namespace Network
{
    /// <summary>
    /// エターナルオープン応募受付処理（MISP連携のみ）
    /// </summary>
    public class MessagePreOpenCampaignReceiveByMispConnect : Message
    {
        public MessagePreOpenCampaignReceiveByMispConnect(CallbackSuccess callback, CallbackError callbackError = null)
            : base(Command.PreOpenCampaignReceiveByMispConnect, callback, callbackError)
        {
        }

        #region 送信項目
        /// <summary>
        /// アクセストークン
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// アイデンティティトークン
        /// </summary>
        public string IdToken { get; set; }

        /// <summary>
        /// OIDC認証リクエストに含めたnonce値
        /// </summary>
        public string Nonce { get; set; }
        #endregion

        #region 受信項目
        /// <summary>
        /// エターナルオープン応募状態
        /// </summary>
        public int PreOpenCampaignStatus { get; private set; }
        #endregion

        #region 個別処理
        /// <summary>
        /// Sends the content.
        /// </summary>
        /// <returns>string</returns>
        protected override bool SendContent(ref string url,ref System.Collections.IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);
            // Only string values fit this dictionary. A null token is stored as a null entry and
            // is not left out.
            data = new System.Collections.Generic.Dictionary<string, string>();
            data["access_token"] = this.AccessToken;
            data["id_token"] = this.IdToken;
            data["nonce"] = this.Nonce;
            return true;
        }

        /// <summary>
        /// Netwok callback.
        /// </summary>
        /// <returns>The network content.</returns>
        /// <param name="success">If set to <c>true</c> success.</param>
        /// <param name="data">Data.</param>
        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if(!success)
                return false;

            // The local has the same name as the property, so this. on the assignment below is
            // what writes the property; without it the local would be assigned to itself.
            int PreOpenCampaignStatus;
            // If the status key cannot be read, the reply fails and PreOpenCampaignStatus keeps
            // its previous value.
            if(!GetData(data, "pre_open_campaign_status", out PreOpenCampaignStatus)){
                return false;
            }
            this.PreOpenCampaignStatus = PreOpenCampaignStatus;
            return true;
        }
        #endregion
    }
}
