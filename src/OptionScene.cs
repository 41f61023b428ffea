/*
 * Opens the option screen: it removes any "Tweet" object, fades out at once and starts the game
 * state. The game state's callback points the menu's back action at the previous scene and starts
 * ResetPosition.
 */
using UnityEngine;
using System.Collections;
using DataBase;

public class OptionScene : MonoBehaviour
{
	[SerializeField] private GameObject settingUI;

	void Start () 
	{
		Destroy(GameObject.Find("Tweet"));
		Singleton<FadeManager>.Instance.FadeOut(0, delegate(){}, false, true);
		Singleton<GameStateManager>.Instance.StartGame(delegate() {
			DebugManager.GetInstance();
			Singleton<GrandMenuManager>.Instance.BackCallback = () => {
				Singleton<GameStateManager>.Instance.GotoScene(
					Singleton<GameStateManager>.Instance.PrevScene,
					false
				);
			};
			StartCoroutine(ResetPosition());
		}, false, false);
	}

	void Update () {
	
	}

    /// <summary>
    /// Waits a frame between steps so the grid lays out before the scroll view resets, then snaps
    /// the settings panel to its tween start before fading in and playing the tween.
    /// </summary>
    IEnumerator ResetPosition()
    {
        yield return 0;
        GameObject.Find("DragScrollView").GetComponent<UIGrid>().Reposition();
        yield return 0;
        GameObject.Find("ScrollView").GetComponent<UIScrollView>().ResetPosition();
        yield return 0;

        TweenPosition pos = settingUI.GetComponent<TweenPosition>();

        settingUI.transform.position = pos.from;

        pos.ResetToBeginning();
        yield return 0;
        Singleton<FadeManager>.Instance.FadeIn(0.5f, () => { settingUI.GetComponent<TweenPosition>().PlayForward(); }, false, true);
    }

}
