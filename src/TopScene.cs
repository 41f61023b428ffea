/*
 * Sets up the top screen: it hides the login bonus popup, waits for any scene load to finish,
 * starts the game with Initialize as its callback, and creates the grand menu. Initialize fades in
 * and opens the bonus popup only when the bonus id is positive.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// トップ画面。ほかのシーンと同じく StartGame から始め、グランドメニューを出し、
/// その日のログインボーナスがあればポップアップを開く。
/// </summary>
public class TopScene : MonoBehaviour
{
    //----------public parameter----------
    [SerializeField]
    private DailyLoginBonus dailyLoginBonus;

    [SerializeField]
    private UIButton dailyLoginBonusCloseButton;

    IEnumerator Start()
    {
        // Both start hidden, so nothing shows before the bonus check.
        dailyLoginBonus.gameObject.SetActive(false);
        dailyLoginBonusCloseButton.gameObject.SetActive(false);
        // Set replaces any earlier handlers on the close button instead of adding another one.
        EventDelegate.Set(dailyLoginBonusCloseButton.onClick, OnClickDailyLoginBonusClose);

        //ゲーム画面でロード中だった時のために待機
        while (!GameStateManager.Instance.IsFinishSceneLoad) yield return null;

        GameStateManager.Instance.StartGame(Initialize);

        //GrandMenuManagerを作る
        GrandMenuManager.CreateInstance();
    }

    private void Initialize()
    {
        FadeManager.Instance.FadeIn(0.0f, null);

        // 受け取っていないボーナスがあるときだけ開く（受け取ると DailyLoginBonusMenu の値になる）
        if (GameStateManager.Instance.DailyLoginBonusId > 0)
        {
            dailyLoginBonus.gameObject.SetActive(true);
            dailyLoginBonusCloseButton.gameObject.SetActive(true);
            dailyLoginBonus.Initial();
        }
    }

    //----------public method----------

    /// <summary>ログインボーナスのポップアップを閉じる</summary>
    public void OnClickDailyLoginBonusClose()
    {
        dailyLoginBonus.gameObject.SetActive(false);
        dailyLoginBonusCloseButton.gameObject.SetActive(false);
    }
}
