/*
 * Starts a SoftWorld purchase for ProductId. The server answers with a transaction ID, a
 * transaction time and an encrypted key. The reply handler joins the transaction ID, the current
 * session ID and the time into a password, then decrypts the key into CompanySecurityKey. decrypt
 * hashes that password with SHA-256 and uses the hash as the AES key.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Network
{
    /// <summary>
    /// ソフトワールド 購入開始
    /// </summary>
	public class MessageShopPrepareIapPointSoftWorld : Message
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageShopPrepareIapPointSoftWorld(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.ShopPrepareIapPointSoftWorld, callback, callbackError)
        {
        }

        /// <summary>
        /// [送]product_idパラメータ
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// [受]トランザクションID
        /// </summary>
        public string TxnId { get; private set; }

        /// <summary>
        /// [受]復号したCSK
        /// </summary>
        public string CompanySecurityKey { get; private set; }

        /// <summary>
        /// パラメーター送信
        /// </summary>
        /// <param name="url">送信先URL (パラメーター送信関数で決定される)</param>
        /// <param name="data">送信データ (パラメーター送信関数で決定される)</param>
        protected override bool SendContent(ref string url, ref IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);

            // POSTデータ
            data = new Dictionary<string, string>();
            data["product_id"] = ProductId;

            return true;
        }

        /// <summary>
        /// コンテンツ受信成功
        /// </summary>
        /// <param name="success">通信が成功したか</param>
        /// <param name="data">返答データ</param>
        /// <param name="statusCode">処理のステータスコード</param>
        protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode)
        {
            if (!success) {
                return false;
            }

            // TxnId is assigned before txn_time and csk are checked, so a reply that fails later
            // still leaves the new transaction ID on this instance.
            if (!GetData(data, "txn_id", out string txnId))
            {
                return false;
            }
            TxnId = txnId;

            // txn_time is only used as part of the password below and is not kept in a property.
            if (!GetData(data, "txn_time", out int txnTime))
            {
                return false;
            }

            if (!GetData(data, "csk", out string csk))
            {
                return false;
            }

            // TxnIdとSessionIdとTxnTimeを複合してパスワードを作成してCSKを復元
            try
            {
                // Example: txn_id "T1", session ID "S9" and txn_time 1700 give the password
                // "T1-S9-1700". A change in any part yields a different key, and decryption then
                // throws or returns different text.
                string password = TxnId + "-" + NetworkManager.Instance.SessionId + "-" + txnTime;
                CompanySecurityKey = this.decrypt(csk, password);
            }
            catch (Exception e)
            {
                // A bad Base64 string or a padding mismatch throws inside decrypt and ends here,
                // failing the reply and leaving CompanySecurityKey as it was.
                Debug.LogError("[MessageShopPrepareIapPointSoftWorld] can't decrypted the CSK: txn_id=" + TxnId + ", e=" + e, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// CSK復号処理
        /// </summary>
        /// <param name="toDecrypt">復号対象文字列</param>
        /// <param name="password">復号用SHA256パスワード</param>
        private String decrypt(string toDecrypt, string password)
        {
            SHA256 sha256 = SHA256.Create();
            // A SHA-256 hash is 32 bytes, so the key is 256 bits; the password's bytes depend on
            // Encoding.Default.
            byte[] bytes = sha256.ComputeHash(Encoding.Default.GetBytes(password));
            byte[] iv = new byte[16];
            // The IV is the first 16 bytes of the same hash, matching the 128-bit block size that
            // RijndaelManaged uses by default.
            Array.Copy(bytes, iv, 16);

            RijndaelManaged aes = new RijndaelManaged();
            aes.Key = bytes;
            aes.IV = iv;
            aes.Padding = PaddingMode.PKCS7;

            var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
            byte[] toDecryptBytes = Convert.FromBase64String(toDecrypt);
            // TransformFinalBlock decrypts the whole buffer in one call and strips the PKCS7
            // padding; the plaintext bytes are then decoded with Encoding.Default.
            return Encoding.Default.GetString(decryptor.TransformFinalBlock(toDecryptBytes, 0, toDecryptBytes.Length));
        }
    }
}
