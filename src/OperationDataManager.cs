using System.Collections.Generic;

/// <summary>
/// オペレーションデータ管理。Sets up the operation tables from their CSV files (file name -> CSV text).
/// </summary>
public class OperationDataManager : Singleton<OperationDataManager>
{
    public bool IsSetting { get; private set; }

    public void SetupAll(Dictionary<string, string> datas)
    {
        IsSetting = true;
        DataBase.ManagerBase.SetupAll(datas);
        IsSetting = false;
    }
}
