/*
 * Keeps one persistent manager that holds the game's SaveData and reads or writes it as a binary
 * file named game.sav under the document path. The first access to Instance or Data creates a
 * GameObject with this component. Its Awake registers the instance, keeps it across scene loads
 * and loads the file, falling back to fresh initial data when loading fails. Save serializes the
 * current Data with BinaryFormatter and logs the purchase fields if writing fails.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Utility = Network.Utility;


/// <summary> セーブデータマネージャー </summary>
public class SaveDataManager : MonoBehaviour
{
    private static SaveDataManager instance;

    private SaveData saveData;
    
    private static readonly string SAVE_FILENAME = "game.sav";   // セーブデータファイル名

    public static SaveDataManager Instance { get { return GetInstance(); } }

    // インスタンス存在判定
    public static bool IsExistInstance { get { return instance != null; } }

    /// <summary> セーブデータ </summary>
    public static SaveData Data {
        get { return GetInstance().saveData; }
        set { GetInstance().saveData = value; }
    }

    /// <summary> インスタンス取得 </summary>
    public static SaveDataManager GetInstance() {
        if (instance == null) {
            GameObject go = new GameObject();
            // AddComponent runs Awake at once, which sets instance, so the return below sees the
            // new manager.
            go.AddComponent<SaveDataManager>();
            go.name = "SaveDataManager";
        }
        return instance;
    }

    /// <summary> アプリ終了コールバック </summary>
    public void OnApplicationQuit() {
        if (instance != null) {
            Destroy(instance);
        }
    }

    // 初期化コールバック
    public void Awake()
    {
        if (instance != null) {
            
            // A second manager, for example one placed in a scene, destroys its own GameObject and
            // leaves the first one in charge.
            Destroy(gameObject);

        } else {
           
            DontDestroyOnLoad(gameObject);

            // Set before Load, because Load assigns Data and that setter goes through GetInstance;
            // with instance still null it would create another manager.
            instance = this;

            Debug.Log("SaveDataManager#Awake");
            Load();
        }
    }

    /// <summary> 解放 </summary> 
    public void OnDestroy()
    {
        if (instance == this) {
            // Only the registered manager clears the field, so destroying a duplicate leaves the
            // field in place.
            instance = null;
        }
    }

    /// <summary> セーブ </summary>
    public void Save()
    {
        var isSuccess = Utility.EasySave(
            Utility.GetDocumentPath(),
            SAVE_FILENAME, 
            true, 
            delegate(System.IO.Stream stream) { 
                
                IFormatter bf = new BinaryFormatter();
            
                var saveData = Data; // コピー

                // シリアライズ
                bf.Serialize(stream, saveData);

                // The version is logged in hex, so version 258 appears as 0x102.
                Debug.Log("SaveData save success version=0x" + saveData.version.ToString("X"));

                // セーブ成功
                return true;
            }
        );

        // 入出力失敗
        if (!isSuccess) {

            Debug.LogError("SaveData save fail");

            // レシートが失われてしまう可能性があるので、エラーログ吐いとく
            if (Data.shopSignature != null)
            {
                Debug.LogError("SaveData lost receipt=[" + Data.shopProductName + "]");
                Debug.LogError("SaveData lost receipt=[" + Data.shopSignature + "]");
                Debug.LogError("SaveData lost receipt=[" + Data.shopPackageName + "]");
                Debug.LogError("SaveData lost receipt=[" + Data.shopOrderId + "]");
                Debug.LogError("SaveData lost receipt=[" + Data.shopProductId + "]");
                Debug.LogError("SaveData lost receipt=[" + Data.shopDeveloperPayload + "]");
                Debug.LogError("SaveData lost receipt=[" + Data.shopPurchaseTime + "]");
                Debug.LogError("SaveData lost receipt=[" + Data.shopPurchaseState + "]");
                Debug.LogError("SaveData lost receipt=[" + Data.shopPurchaseToken + "]");
            }
        }
    }

    /// <summary> ロード </summary>
    public void Load()
    {
        bool isSuccess = Utility.EasyLoad(Utility.GetDocumentPath(), SAVE_FILENAME, true, delegate(Stream stream) {

            IFormatter bf = new BinaryFormatter();
            
            // デシリアライズ
            var saveData=(SaveData)bf.Deserialize(stream);

            Debug.Log("SaveData load success version=0x" + saveData.version.ToString("X"));

            // 内部的にコピー
            Data = saveData;

            // ロード成功
            return true;
        } );


        // 入出力失敗
        if (!isSuccess) {

            Debug.LogWarning("SaveData load fail");

            // 初期化して内部的にコピー
            Data = new SaveData().InitialSetup();
        }
    }
}
