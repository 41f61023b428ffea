/*
 * Waits until the network manager has set the API server URL, then starts the game and loads the
 * top scene.
 */
using UnityEngine;
using System.Collections;
using Network;

/// <summary>
/// タイトル画面。通信マネージャがアプリ情報（バージョン）を確かめ終えたらゲームを始め、
/// ログインしてトップ画面へ進む。端末にユーザーIDが無ければ StartGame がサインアップへ送る。
/// </summary>
public class TitleScene : MonoBehaviour
{
    IEnumerator Start()
    {
        // 通信マネージャを作る（Start でバージョンを確認する）
        NetworkManager.GetInstance();

        // アプリ情報が読めてAPIサーバが決まるまで待つ（バージョン違いなら更新ダイアログのまま止まる）
        while (NetworkDefine.UrlApiServer == null)
        {
            yield return null;
        }

        // Once StartGame calls back, LoadLevelAndEffect loads the scene named by the Top label.
        GameStateManager.Instance.StartGame(() => GameStateManager.Instance.LoadLevelAndEffect(GameScene.Top.GetLabel()));
    }
}
