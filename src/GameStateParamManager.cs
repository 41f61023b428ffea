using System;

/// <summary>
/// GameStateParam 全体の管理
/// </summary>
public static class GameStateParamManager
{
    /// <summary>各 GameStateParam が取得済みフラグを戻すために登録する</summary>
    public static event Action OnClearFinish;

    /// <summary>全パラメータを未取得に戻す（次の GetServer は必ず送信する）</summary>
    public static void ClearFinish()
    {
        if (OnClearFinish != null) { OnClearFinish(); }
    }
}
