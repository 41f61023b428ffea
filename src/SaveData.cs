/*
 * Holds everything the app keeps on the device in one serializable object: a pending purchase
 * receipt, account-link tokens, a first-login flag, counters used for missions and three user
 * settings. InitialSetup puts every field back to its default and returns the same instance.
 */
using System;

/// <summary>
/// 端末に保存するデータ（SaveDataManager が BinaryFormatter で game.sav に書く）
/// </summary>
[Serializable]
public class SaveData
{
    /// <summary>セーブデータの形式</summary>
    public int version;

    // 未処理の課金レシート（サーバに届けるまで保持する）
    public string shopProductName;
    public string shopSignature;
    public string shopPackageName;
    public string shopOrderId;
    public string shopProductId;
    public string shopDeveloperPayload;
    public long shopPurchaseTime;
    public int shopPurchaseState;
    public string shopPurchaseToken;

    // 引き継ぎ（外部アカウント連携）
    public bool mispSaved;
    public string mispAccessToken;
    public string mispIdToken;

    /// <summary>ユーザーデータ作成済み（初回ログイン後の処理をしたか）</summary>
    public bool makeUserData;

    // ミッション判定用の回数
    public int trainingCombo;
    public int championshipEntryCount;
    public int memberChangeCount;
    public int draftCount;

    // 設定
    public bool tweetEnable;
    public bool notificationEnable;
    public bool notificationSoundEnable;

    /// <summary>初期値に戻す</summary>
    public SaveData InitialSetup()
    {
        // Every field is reset here. The three settings are the only ones that start true and
        // version starts at 1; returning this lets a caller write new SaveData().InitialSetup() in
        // one expression.
        version = 1;
        shopProductName = null;
        shopSignature = null;
        shopPackageName = null;
        shopOrderId = null;
        shopProductId = null;
        shopDeveloperPayload = null;
        shopPurchaseTime = 0;
        shopPurchaseState = 0;
        shopPurchaseToken = null;
        mispSaved = false;
        mispAccessToken = null;
        mispIdToken = null;
        makeUserData = false;
        trainingCombo = 0;
        championshipEntryCount = 0;
        memberChangeCount = 0;
        draftCount = 0;
        tweetEnable = true;
        notificationEnable = true;
        notificationSoundEnable = true;
        return this;
    }
}
