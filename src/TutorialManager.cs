/*
 * Takes the user to the screen for their current tutorial stage and shows tutorial explanations in
 * a one-button dialog. The stage is read from the GameStateManager user data on every call.
 * GetScene maps it to a scene, and Title there means the stage has no screen. JumpScene records
 * that the move came from here, which IsJump reports. SetupOkButtonCallback must run after
 * ShowMatchTutorial or ShowTrainingTutorial, because Show clears any handler set before it.
 */
using System;
using UnityEngine;
using Tutorial;

/// <summary>
/// チュートリアルの進行。ユーザーのチュートリアル段階（Tutorial.STATE）からその段階の画面へ進め、
/// 説明を OK ボタン付きのダイアログで出す。
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
	private Action	m_okCallback;
	private bool	m_isJump;

	/// <summary>今のチュートリアルの段階</summary>
	private STATE State
	{
		get { return (STATE)Singleton<GameStateManager>.Instance.User.Value.tutorial_state; }
	}

	/// <summary>今の段階で進める画面があるか</summary>
	public bool IsActiveTutorial()
	{
		// False once the tutorial is finished, and also for any stage GetScene does not list,
		// since those map to Title.
		return !Singleton<GameStateManager>.Instance.IsFinishTutorial && GetScene(State) != GameScene.Title;
	}

	/// <summary>JumpScene で今の画面へ来たか</summary>
	public bool IsJump()
	{
		return m_isJump;
	}

	/// <summary>チュートリアルの今の段階の画面へ移る</summary>
	public void JumpScene()
	{
		m_isJump = true;
		GameScene scene = GetScene(State);
		// A stage with no screen sends the user to Top instead of Title.
		Singleton<GameStateManager>.Instance.GotoScene(scene == GameScene.Title ? GameScene.Top : scene, true);
	}

	/// <summary>試合の説明を出す</summary>
	public void ShowMatchTutorial()
	{
		Show("TUTORIAL_MATCH_MESSAGE");
	}

	/// <summary>トレーニングの説明を出す</summary>
	public void ShowTrainingTutorial()
	{
		Show("TUTORIAL_TRAINING_MESSAGE");
	}

	/// <summary>説明の OK ボタンを押した時の処理（一度だけ）</summary>
	public void SetupOkButtonCallback(Action callback)
	{
		m_okCallback = callback;
	}

	private void Show(string key)
	{
		m_okCallback = null;
		SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DataBase.TextDataManagerBase<DataBase.TextResources>.Change(key), () =>
		{
			SimpleDialogManager.Instance.Exit();
			// The handler is taken and cleared before it runs, so one press runs it once, and a
			// handler it registers is kept for the next dialog.
			Action callback = m_okCallback;
			m_okCallback = null;
			if (callback != null)
			{
				callback();
			}
		});
	}

	/// <summary>段階ごとの画面（画面の無い段階は Title）</summary>
	private static GameScene GetScene(STATE state)
	{
		switch (state)
		{
			case STATE.DRAFT:			return GameScene.Draft;
			case STATE.TRAINING:		return GameScene.Training;
			case STATE.MATCH:
			case STATE.ORGANIZATION:	return GameScene.Team;
			default:					return GameScene.Title;
		}
	}
}
