using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスターデータ管理。Sets up the master tables from their CSV files (file name -> CSV text).
/// </summary>
public class MasterDataManager : Singleton<MasterDataManager>
{
    /// <summary>
    /// 表示地域 (chooses the player-name column and the web pages' language)
    /// </summary>
    public static DataBase.Region Region;

    public static string RegionString
    {
        get { return Region.ToString(); }
    }

    public bool IsSetting { get; private set; }

    public bool IsLoading { get; private set; }

    public void SetupAll(Dictionary<string, string> datas)
    {
        IsSetting = true;
        DataBase.ManagerBase.SetupAll(datas);
        IsSetting = false;
    }

    /// <summary>
    /// アプリ内のマスターデータを読む: each table's CSV at Resources "MasterData/(table name)".
    /// The callback gets whether any file was found.
    /// </summary>
    public void LoadLocalAll(Action<bool> callback)
    {
        IsLoading = true;
        Dictionary<string, string> datas = new Dictionary<string, string>();
        foreach (string name in DataBase.ManagerBase.TableNames)
        {
            TextAsset asset = Resources.Load("MasterData/" + name) as TextAsset;
            if (asset != null)
            {
                datas[name] = asset.text;
            }
        }
        SetupAll(datas);
        IsLoading = false;
        callback(datas.Count > 0);
    }
}
