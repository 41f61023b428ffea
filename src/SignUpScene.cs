/*
 * Runs the sign-up screen and its reuse for changing name or team, stepping through the views
 * array by the shared index viewId. Each view is hidden, viewId is raised, and the next view is
 * shown. Awake works out the mode from the current scene and sets up buttons and texts. Start
 * either leaves for the top scene or shows the first view. Name input and team selection move
 * forward through OnConfirmPositive. On exit, a new user is registered with MessageUserSignUp; a
 * change sends MessageUserSet and then reloads the user with MessageUserGet. A rejected word
 * resets the flow to the first view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Network;

public class SignUpScene : MonoBehaviour
{
	[SerializeField]
	private UIButton inputButton;
	[SerializeField]
	private UIButton changeConfirmButton;
	[SerializeField]
	private UIButton changeCancelButton;
	[SerializeField]
	private UIButton teamChangeCancelButton;
	[SerializeField]
	private UILabel nameInputDesc;
	[SerializeField]
	private UILabel teamSelectDesc;
	[Header("--- 切り替える場面GameObject")]
	[SerializeField]
	private GameObject[] views;
	[SerializeField]
	[Header("--- 選択されたチーム名を共有するUILabel")]
	private UILabel[] teamNameLabels;
	[Header("--- 選択されたユーザー名を共有するUILabel")]
	[SerializeField]
	private UILabel[] userNameLabels;
	[Header("--- 選択されたチームテスクチャを共有するUISprite")]
	[SerializeField]
	private UISprite[] teamLogoSprites;
	[SerializeField]
	private GameObject mispButton;
	[SerializeField]
	private GameObject tutorialSkipButton;
    [SerializeField]
    private SelectTeam selectTeam;
	[SerializeField]
	private UILabel inputNameTitle;
	[SerializeField]
	private UILabel selectTeamTitle;
	/// <summary>
	/// Holds SignUp for a new user, or TeamChange or NameChange. Every other incoming scene is
	/// folded into SignUp in Awake.
	/// </summary>
	private GameScene sceneType;
	private string userName;
	private int teamId;
	/// <summary>
	/// Index into views of the step now shown. It starts at 0 and is raised by each confirmation.
	/// </summary>
	private int viewId;
	private bool isSignUp;

	[Header("--- 香港版：データ引き継ぎ機能")]
	[SerializeField]
	private GameObject m_inputPwAndIdPrefab;

	void Awake()
	{
		foreach(GameObject view in views)
		{
			view.SetActive(false);
		}
		Singleton<GrandMenuManager>.Instance.SetAllActive(false);
		Singleton<FadeManager>.Instance.FadeIn (1.0f, null, false, true);
		sceneType = Singleton<GameStateManager>.Instance.Scene;
		// Any scene other than TeamChange or NameChange counts as sign-up. For example, coming
		// from a title scene sets isSignUp and stores SignUp as the scene type.
		isSignUp = sceneType != GameScene.TeamChange && sceneType != GameScene.NameChange;
		sceneType = isSignUp ? GameScene.SignUp : sceneType;
		// A change started from any scene other than Owner is treated like the tutorial, so it
		// uses the input button rather than the confirm and cancel pair.
		bool isTutorial = !isSignUp && Singleton<GameStateManager>.Instance.PrevScene != GameScene.Owner;
		bool isSignUpOrTutorial = isSignUp || isTutorial;
		changeCancelButton.gameObject.SetActive(!isSignUpOrTutorial);
		changeConfirmButton.gameObject.SetActive(!isSignUpOrTutorial);
		inputButton.gameObject.SetActive(isSignUpOrTutorial);
		// From here on, inputButton refers to whichever button is in use. Start and SubmitInputBox
		// enable and disable this button, not always the original field.
		inputButton = isSignUpOrTutorial ? inputButton : changeConfirmButton;
		teamChangeCancelButton.gameObject.SetActive(!isSignUp);
		mispButton.SetActive(isSignUp);
		tutorialSkipButton.SetActive(isSignUp && Debug.isDebugBuild);

		if(!isSignUp)
		{
			nameInputDesc.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("OWNER_CHANGE_NAME");
			teamSelectDesc.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("OWNER_CHANGE_TEAM");
		}

		if(isSignUp)
		{
			// Only sign-up keeps hiding the grand menu over the next frames.
			StartCoroutine (HideGrandMenu());
		}
	}

	private IEnumerator HideGrandMenu()
	{
		// The menu is switched off again after each of 120 frames, so anything that turns it back
		// on in that time is undone.
		for (int i = 0; i < 120; i++)
		{
            yield return null;
			Singleton<GrandMenuManager>.Instance.SetAllActive(false);
		}
	}

	void Start()
	{
		var userId = NetworkManager.Instance.UserId;
		// A stored user id of zero or more means the device already has an account, so sign-up
		// skips to the top scene.
		if(userId >= 0 && isSignUp)
		{
			Singleton<GameStateManager>.Instance.LoadLevelAndEffect ("TopScene");
		}
		else
		{
			// Kept disabled until SubmitInputBox sees non-empty text.
			inputButton.isEnabled = false;

			if(!isSignUp)
			{
				// In change mode the back action returns to the Owner scene.
				Singleton<GrandMenuManager>.Instance.BackCallback = () => Singleton<GameStateManager>.Instance.GotoScene(GameScene.Owner);
				Singleton<GrandMenuManager>.Instance.SetAllActive(false);
				inputNameTitle.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("OWNER_CHANGE_NAME");
				selectTeamTitle.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("OWNER_CHANGE_TEAM");
				userName = Singleton<GameStateManager>.Instance.User.Value.nickname;
				teamId = Singleton<GameStateManager>.Instance.User.Value.original_team_id;

				foreach(var nameLabel in userNameLabels)
				{
					nameLabel.text = userName;
				}

				for(int i = 0; i < teamNameLabels.Length; i++)
				{
					var label = teamNameLabels[i];
					label.text = DataBase.OriginalTeamNames.Change(teamId);
				}

				for(int i = 0; i < teamLogoSprites.Length; i++)
				{
					var sprite = teamLogoSprites[i];
					sprite.spriteName = DataBase.OriginalTeams.Get(teamId).team_logo_id;
				}
				
				if(sceneType == GameScene.TeamChange)
				{
					// Team change starts on view 1, past the name view at index 0.
					viewId++;
					views[viewId].SetActive(true);

					// The team callback refreshes every shared label and logo, then advances to
					// the next view.
					selectTeam.Init(true, 
						(int teamNum) => {
							teamId = teamNum;

							for(int i = 0; i < teamNameLabels.Length; i++)
							{
								var label = teamNameLabels[i];
								label.text = DataBase.OriginalTeamNames.Change(teamId);
							}

							for(int i = 0; i < teamLogoSprites.Length; i++)
							{
								var sprite = teamLogoSprites[i];
								sprite.spriteName = DataBase.OriginalTeams.Get(teamId).team_logo_id;
							}

							OnConfirmPositive();
						},
						null);
				}
				else if(sceneType == GameScene.NameChange)
				{
					// Name change starts on view 0, so viewId is left unchanged.
					views[viewId].SetActive(true);
				}
			}
			else
			{
				if(!MasterDataManager.Instance.IsLoading)
				{
					// Sign-up shows its first view only after the local master data load reports
					// back, and the titles are set from text loaded there. If a load is already
					// running, nothing is shown here.
					MasterDataManager.Instance.LoadLocalAll((bool comp) =>
						{
							Debug.LogWarning("LoadLocalAll Result : " + comp);
							inputNameTitle.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TITLE_NAME");
							selectTeamTitle.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("TITLE_TEAM");
							views[viewId].SetActive(true);
						});
				}
			}
		}
	}

	public void OnUserNameInputtedButton(GameObject _inputObj)
	{
		userName = _inputObj.GetComponent<UIInput>().value;

		// An empty name is ignored and the view stays.
		if(userName == string.Empty)
		{
			return;
		}

		foreach (UILabel nameLabel in userNameLabels)
		{
			nameLabel.text = userName;
		}

		// Name change moves two steps, skipping the team view. From 0 it hides view 0, sets 1,
		// then OnConfirmPositive hides 1 and shows 2.
		if(sceneType == GameScene.NameChange)
		{
			views[viewId].SetActive(false);
			viewId++;
            OnConfirmPositive();
		}
		else
		{
			// Sign-up goes from the name view to team selection. The picked team's callback then
			// moves on once more.
			OnConfirmPositive();

			selectTeam.Init(true,
				(int teamNum) => {
					teamId = teamNum;

					for (int i = 0; i < teamNameLabels.Length; i++)
					{
						var label = teamNameLabels[i];
						label.text = DataBase.OriginalTeamNames.Change(teamId);
					}

					for (int i = 0; i < teamLogoSprites.Length; i++)
					{
						var sprite = teamLogoSprites[i];
						sprite.spriteName = DataBase.OriginalTeams.Get(teamId).team_logo_id;
					}

					OnConfirmPositive();
				},
				null);
		}
	}

    private void OnConfirmPositive()
    {
        views[viewId].SetActive(false);
        viewId++;
        // Past the last view nothing is shown and an error is logged.
        if(viewId < views.Length)
        {
            views[viewId].SetActive(true);
        }
        else
        {
            Debug.LogError("インデックスの範囲外です。");
        }
    }

	public void OnCancelNameChange()
	{
		Singleton<GameStateManager>.Instance.GotoPrevScene();
	}

	public void OnSignUpExit()
	{
		LoadingManager.Instance.ShortLoadingDraw();
		// Only SignUp registers a new account. Both change modes update the existing user.
		if(sceneType == GameScene.SignUp)
		{
			SignUp();
		}
		else
		{
			UserSet();
		}
	}

	void SignUp(bool _skip = false)
	{
		new MessageUserSignUp(
            (Message recvSignUp) =>
			{
				FB.AppEvents.LogEvent ("Registration", null, new Dictionary<string, object>{ { "Completed", true } });

				// A skip request goes on to TutorialSkip instead of loading the top scene.
				if(_skip)
				{
					TutorialSkip();
				}
				else
				{
					Singleton<GameStateManager>.Instance.LoadLevelAndEffect ("TopScene");
				}

				Singleton<MetapsManager>.Instance.SendInstallReport();
				return true;
			},
			(Message result, ErrorType error ,StatusCode status) =>
			{
				LoadingManager.Instance.DestroyForceObj();
				// A rejected word shows the rewrite dialog and returns true. Every other failure
				// returns false.
				if (status == StatusCode.INCLUDE_NG_WORD)
				{
					CatchNgWord ();
					return true;
				}
				else
				{
					return false;
				}
			})
		{
			Nickname = userName, OriginalTeamId = teamId
		}.Send();
	}

	void UserSet()
	{
		var msg = new MessageUserSet(
            (Message recvUserSet) =>
			{
				// After a successful set, the user data is fetched again. UserUpdate then returns
				// to the previous scene.
				Singleton<GameStateManager>.Instance.ValidNickname = true;
				UserUpdate ();
				return true;
			},
			(Message result, ErrorType error ,StatusCode status) =>
			{
				LoadingManager.Instance.DestroyForceObj();
				if (status == StatusCode.INCLUDE_NG_WORD) 
				{
					CatchNgWord ();
					return true;
				}
				else 
				{
					return false;
				}
			});

		// Only the field being changed is put in the message: the name for NameChange, the team id
		// otherwise.
		if(sceneType == GameScene.NameChange)
		{
			msg.Nickname = userName;
		}
		else
		{
			msg.OriginalTeamId = teamId;
		}

		msg.Send();
	}

	void UserUpdate()
	{
		var msg = new MessageUserGet(
			(Message recvUserGet) =>
			{
				var rcv = recvUserGet as MessageUserGet;
				Singleton<GameStateManager>.Instance.User.UpdateData(rcv.User);
				Singleton<GameStateManager>.Instance.GotoPrevScene();
				return true;
			},
			(Message ret, ErrorType error, StatusCode status) =>
			{
				LoadingManager.Instance.DestroyForceObj();
				return false;
			});
		msg.Send();
	}

	private void CatchNgWord()
	{
		// NGwordに引っかかった場合はチーム名選択から
		SimpleDialogManager.Instance.PopUp(
			DialogParam.BUTTON_NUM.ONE,
			DataBase.TextDataManagerBase<DataBase.TextResources>.Change("NGword_REWRITE"),
			() =>
			{
				// Back to the first view for a fresh entry. Each view must have a UITweener, which
				// is rewound and replayed so it animates in again. userName and teamId keep their
				// earlier values.
				viewId = 0;
				for (int i = 0; i < views.Length; i++)
				{
					views[i].SetActive(false);
					views[i].GetComponent<UITweener>().ResetToBeginning();
					views[i].GetComponent<UITweener>().PlayForward();
				}
				views[viewId].SetActive(true);
				SimpleDialogManager.Instance.Exit();
			}
		);
	}

	private void TutorialSkip()
	{
		// The tutorial state is sent only after StartGame calls back. On success the same value 6
		// is written to the local user before moving to the top scene.
		Singleton<GameStateManager>.Instance.StartGame(
			() => {
				Singleton<FadeManager>.Instance.FadeOut (0.0f, null, false, true);
				new MessageUserSetTutorialState(
					(Message ret) =>
					{
						var rcv = ret as MessageUserSetTutorialState;
                        Singleton<GameStateManager>.Instance.User.Value.tutorial_state = 6;

						Singleton<GameStateManager>.Instance.GotoScene(GameScene.Top, true);
						Singleton<GameStateManager>.Instance.IsFinishTutorial = true;
                            
						Singleton<GameStateManager>.Instance.IsClickTutorialSkip = false;
						return true;
					},
					(Message _result, ErrorType error, StatusCode status) =>
					{
						LoadingManager.Instance.DestroyForceObj();
						return false;
					}
				)
				{
					TutorialState = 6, Complete = true
				}.Send();
			}
		);
	}

	/// <summary>
	/// チュートリアルをスキップした際の処理
	/// </summary>
	public void OnTutorialSkip()
	{
		// Set before sign-up starts, and cleared again once the skip succeeds.
		Singleton<GameStateManager>.Instance.IsClickTutorialSkip = true;
		LoadingManager.Instance.ShortLoadingDraw();
		SignUp(true);
	}

	public void SubmitInputBox(GameObject _inputObj)
	{
		string text = _inputObj.GetComponent<UIInput>().value;
		// The active input button is enabled only while the field holds at least one character.
		inputButton.isEnabled = text.Length > 0;

		// The done-key handler is installed once and kept on later submits.
		if(_inputObj.GetComponent<UIInput>().PushedDoneKey == null)
		{
			_inputObj.GetComponent<UIInput>().PushedDoneKey = PushedDoneKey;
		}
	}

	/// <summary>
	/// 香港版：バージョンリビル対応による強制アップデートの場合のみの機能
	/// </summary>
	public void LoadUserByMisp()
	{
		Instantiate(m_inputPwAndIdPrefab);
	}

	public bool PushedDoneKey(string _str)
	{
		// A result of zero or more comes back when the string contains an emoji. The reject dialog
		// is shown and true is returned; otherwise false.
		int endIdx = Utility.IdxEmojiInString(_str);
		if (endIdx >= 0)
		{
			// 絵文字拒否
			SimpleDialogManager dialog = SimpleDialogManager.Instance;
			string msg = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMENT_EMOJI_REJECT");
			dialog.PopUp(DialogParam.BUTTON_NUM.ONE, msg, () =>
				{
					dialog.Exit();
				});
			return true;
		}
		return false;
	}
}
