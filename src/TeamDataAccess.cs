/*
 * Drives one saved-team slot row. Init looks up this slot's entry in GameStateManager.UserTeams,
 * fills the labels and name field, and enables or greys out Load and Delete. OnLoad, OnSave and
 * OnDelete record the pressed action in m_eType and open a two-button dialog whose OK runs OnOk,
 * which sends a save or delete message or applies the load. The server callbacks refresh UserTeams
 * and then either rebuild the row through Init or hand control to the owner through
 * CallbackResetUpData. TeamUtility._UserTeamData is shared editing state that Init borrows and
 * then restores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Network;
using DataBase;
using GameDecisions;

public class TeamDataAccess : MonoBehaviour
{
	public delegate void reSetupData();
	/// <summary>
	/// Owner-supplied callback run once a load is applied, either directly from OnOk or after the
	/// server reply in CallbackTeamSaveUserTeam.
	/// </summary>
	public reSetupData CallbackResetUpData = null;

	[SerializeField, Header ("チーム番号")] private UILabel teamNumber = null;
	[SerializeField, Header ("総合力")] private UILabel TeamTotalPowerLabel = null;
	[SerializeField, Header ("戦術")] private UILabel TeamTacticsLabel = null;
	[SerializeField, Header ("データ未設定時のラベル")] private UILabel BlankLabel = null;
	[SerializeField, Header ("Saveボタンのテキスト")] private UILabel ButtonSaveLabel = null;
	[SerializeField, Header ("ロードボタンのテキスト")] private UILabel ButtonLoadLabel = null;
	[SerializeField, Header ("削除ボタンのラベル")] private UILabel ButtonDeleteLabel = null;
	[SerializeField, Header ("Saveボタン")] private UIButton SaveButton = null;
	[SerializeField, Header ("ロードボタン")] private UIButton LoadButton = null;
	[SerializeField, Header ("削除ボタン")] private UIButton DeleteButton = null;
	[SerializeField] private UIInput nameInput;
	private GameObject m_playerModel;
	/// <summary>
	/// teams_idx is the zero-based slot index; team_no is that index plus one and is matched
	/// against UserTeamData.team_no, so slot 0 maps to team 1. The -1 default matches no team until
	/// Init runs.
	/// </summary>
	private int teams_idx = 0;
	private int team_no = -1;
	/// <summary>
	/// Tells CallbackTeamSaveUserTeam whether the reply follows a Save, which rebuilds the row, or
	/// a Load, which runs CallbackResetUpData.
	/// </summary>
	private bool	m_isLoad	= false;

	private enum ePushButtonType
	{
		None,
		Load	= 1,
		Save,
		Delete,
		// 未セーブデータ
		NotData,
	}

	/// <summary>
	/// Set by OnLoad, OnSave or OnDelete before the dialog opens and read by OnOk; None and NotData
	/// reach no case, so OK only closes the dialog.
	/// </summary>
	private ePushButtonType m_eType;

	private void OnDestroy()
	{
		Reset();
	}
	
	public void Reset()
	{
		if (m_playerModel != null) {
			Destroy (m_playerModel);
			m_playerModel = null;
		}	
	}

	/// <summary>
	/// Server callbacks pass in_isReset true so the row is redrawn without replacing the owner
	/// callback or hooking the deselect handler again.
	/// </summary>
	public void Init (reSetupData in_callBack , int _slot_id, bool in_isReset = false)
	{
		if(m_playerModel != null)
		{
			Reset();
		}
		if (in_isReset == false) {
			if( CallbackResetUpData != null )
			{
				CallbackResetUpData = null;
			}
			CallbackResetUpData = in_callBack;

	        TeamNameInput input = nameInput as TeamNameInput;
	        if (input != null)
            {
                // If the field is left empty on deselect, the value held when focus arrived is
                // restored and saved, so a slot never keeps an empty name.
                input.onDeselect = () =>
                {
                    if (input.value == string.Empty)
                    {
                        input.value = input.prevValue;
                        input.UpdateLabel();
                        input.SaveValue();
                    }
                };
            }
		}


		teams_idx = _slot_id;
		team_no = _slot_id + 1;
		teamNumber.text = _slot_id.ToString ("00");
		// Each slot's name is stored under its own key, so slot 2 uses TEAMNAME_2; LoadValue and
		// SaveValue below read and write that key.
		nameInput.savedAs = "TEAMNAME_" + teams_idx;

		UserTeamData nowTeamDeta = new UserTeamData ();
		nowTeamDeta.CopyFrom (TeamUtility._UserTeamData);

		bool isSave = false;
		UserTeamData newestTeamDeta = Singleton<GameStateManager>.Instance.UserTeams.Value.FirstOrDefault (n => n.team_no == team_no );
		if (newestTeamDeta != null) {
			Debug.Log ("<color=lime>this.teams_idx = "+teams_idx +"</color>");
			Debug.Log (newestTeamDeta.ToString ());
            TeamUtility.SetUserTeamData (newestTeamDeta);
            // The slot counts as saved only when no starting member id is zero or negative;
            // starting ids {12, 0, 5, 8, 3} give a count of 1, so the row shows as blank.
            isSave = (TeamUtility.GetTeamMemberArray(UserTeamCategory.StartingMember).Count(n => n <= 0) == 0);
		}
			  
		if (isSave)
        {
			List<UserPlayerData> playerData = new List<UserPlayerData>(TeamUtility.SearchPlayerId (newestTeamDeta, false, true));
			// CompareByCondition orders players by descending total power, so index 0 holds the
			// strongest player.
			playerData.Sort (CompareByCondition);
			PlayerData personOfHighestPowerData = DataBase.Players.Get (playerData [0].player_id);

			//総合力表記にしておく
			TeamTotalPowerLabel.gameObject.SetActive (true);
            TeamTotalPowerLabel.text = DataBase.TextResources.Change("COMMON_TEAM TOTAL POWER") + " " + TeamUtility.GetTeamTotalPower(null, true, true).ToString();
			TeamTacticsLabel.text = DataBase.TextResources.Change("COMMON_TACTICS") + " " + TacticsNames.Change (TeamUtility._UserTeamData.tactics_id);

			nameInput.gameObject.SetActive (true);

			nameInput.LoadValue ();
			if (string.IsNullOrEmpty (nameInput.value)) {
				// With no stored name the default is the localized team word plus the zero-based
				// index.
				nameInput.value = DataBase.TextResources.Change("COMMON_TEAM")+teams_idx;
            }
			nameInput.label.text = nameInput.value;
			

			// Load is greyed out when arriving from PlayByPlay or Match, except for a raid in
			// SpecialMatch.
			bool isCanLoadButton = Singleton<GameStateManager>.Instance.PrevScene != GameScene.PlayByPlay && Singleton<GameStateManager>.Instance.PrevScene != GameScene.Match;
			if (TeamUtility.IsRaidMatch && Singleton<GameStateManager> .Instance.Scene == GameScene.SpecialMatch) {
				isCanLoadButton = true;
			}

			ButtonLoadLabel.color = (isCanLoadButton) ? new Color(1,1,1) : new Color(0.5f,0.5f,0.5f);

			ButtonDeleteLabel.color = new Color(1,1,1);
			LoadButton.isEnabled = isCanLoadButton;
			DeleteButton.isEnabled = true;

			BlankLabel.gameObject.SetActive (false);
				
		} else {
			// An empty slot clears and persists its stored name, so the default name is applied
			// again once the slot is saved.
			nameInput.value	= string.Empty;
			nameInput.SaveValue ();
			TeamTotalPowerLabel.gameObject.SetActive (false);
			ButtonLoadLabel.color = new Color(0.5f,0.5f,0.5f);
			ButtonDeleteLabel.color = new Color(0.5f,0.5f,0.5f);
			nameInput.gameObject.SetActive (false);
			LoadButton.isEnabled = false;
			DeleteButton.isEnabled = false;

			BlankLabel.gameObject.SetActive (true);
			BlankLabel.text = TextResources.Change ("TEAM_DATA_BLANK");
		}

		TeamUtility.SetUserTeamData (nowTeamDeta);
	}

	/// <summary>
	/// Returns b minus a for a descending sort; with powers 80 and 95, Compare(80, 95) is 15, which
	/// is positive, so 95 sorts first.
	/// </summary>
	public int CompareByCondition(UserPlayerData in_a, UserPlayerData in_b) 
	{
		return TeamUtility.TotalPower (in_b) - TeamUtility.TotalPower (in_a);
	}

	public void OnOk()
	{
		SimpleDialogManager.Instance.Exit ();

		UserTeamData teamData = new UserTeamData ();

		switch (m_eType) {
		case ePushButtonType.Save:		
        // When TeamUtility reports a duplicated player, a warning popup is shown and nothing is
        // sent.
        if (TeamUtility.IsExistSamePlayer())
        {
            SimpleDialogManager.Instance.PopUpExistSamePlayer(() => { SimpleDialogManager.Instance.Exit(); });
            return;
        }
        m_isLoad = false;
			teamData.CopyFrom (TeamUtility._UserTeamData);
			// The copy is stamped with this slot's number so the server stores it in this slot.
			teamData.team_no = team_no;

			var msgSave = new MessageTeamSaveUserTeam(CallbackTeamSaveUserTeam);
			msgSave.UserTeam = new UserTeamData();
			msgSave.UserTeam.CopyFrom(teamData);
			msgSave.Send();
			break;

		case ePushButtonType.Load:
			teamData.CopyFrom(Singleton<GameStateManager>.Instance.UserTeams.Value.FirstOrDefault (n => n.team_no == team_no ));

			TeamUtility.SetUserTeamData (teamData);

			// For a raid in SpecialMatch the loaded team is also sent to the server, and
			// completion waits for CallbackTeamSaveUserTeam with m_isLoad set.
			if( TeamUtility._MatchType == GameDecisions.StateTypes.MatchType.Raid && Singleton<GameStateManager> .Instance.Scene == GameScene.SpecialMatch)
			{
				// 同じ選手が含まれているなら読み込みを許可しない
				if (TeamUtility.IsExistSamePlayer())
				{
					SimpleDialogManager.Instance.PopUpExistSamePlayer(() => { SimpleDialogManager.Instance.Exit(); });
					return;
				}
		        m_isLoad = true;

				// サーバー同期
                var msgLoad = new MessageTeamSaveUserTeam(CallbackTeamSaveUserTeam);
				msgLoad.UserTeam = new UserTeamData();
				teamData.team_no = 1;
				msgLoad.UserTeam.CopyFrom(teamData);
				msgLoad.Send();
			} else {
                // 通常決定時の挙動
		        m_isLoad = true;
	            if (CallbackResetUpData != null)
	            {
	                CallbackResetUpData();
	            }
            }
			break;

		case ePushButtonType.Delete:
			// Deletes by team_no; the reply is handled by CallbackDeleteUserTeam.
			new MessageTeamDeleteUserTeam (CallbackDeleteUserTeam ){ TeamNo = team_no}.Send ();
			break;
		}		
	}

	public void OnCancel()
	{
		SimpleDialogManager.Instance.Exit ();
	}

	//ロード
	public void OnLoad ()
	{
		Debug.Log ("<color=lime>OnLoad"+team_no+"</color>");
		m_eType	= ePushButtonType.Load;

		// In each confirm dialog the right button confirms and runs OnOk, and the left one
		// cancels.
		SimpleDialogManager.Instance.PopUp (DialogParam.BUTTON_NUM.TWO,
			DataBase.TextResources.Change ("TEAM_DATA_OPEN_MESSAGE"),
			OnOk,OnCancel );
		SimpleDialogManager.Instance.ChangeButtonText (DialogParam.BUTTON_TYPE.RIGHT, DataBase.TextResources.Change ("TEAM_DATA_OPEN"));
		SimpleDialogManager.Instance.ChangeButtonText (DialogParam.BUTTON_TYPE.LEFT, DataBase.TextResources.Change ("COMMON_BUTTON_CANCEL"));
	}

	//まとめて保存
	public void OnSave ()
	{
		Debug.Log ("<color=lime>OnSave"+team_no+"</color>");
		m_eType	= ePushButtonType.Save;
		
		SimpleDialogManager.Instance.PopUp (DialogParam.BUTTON_NUM.TWO,
			DataBase.TextResources.Change ("TEAM_DATA_SAVE_MESSAGE"),
			 OnOk,OnCancel);

		SimpleDialogManager.Instance.ChangeButtonText (DialogParam.BUTTON_TYPE.RIGHT, DataBase.TextResources.Change ("TEAM_DATA_SAVE"));
		SimpleDialogManager.Instance.ChangeButtonText (DialogParam.BUTTON_TYPE.LEFT, DataBase.TextResources.Change ("COMMON_BUTTON_CANCEL"));
	}

	public void OnDelete ()
	{
		Debug.Log ("<color=lime>OnDelete"+team_no+"</color>");
		m_eType	= ePushButtonType.Delete;
		
		SimpleDialogManager.Instance.PopUp (DialogParam.BUTTON_NUM.TWO,
			string.Format (DataBase.TextResources.Change ("TEAM_DATA_DELETE_MESSAGE"),teams_idx ),
			 OnOk,OnCancel);
		SimpleDialogManager.Instance.ChangeButtonText (DialogParam.BUTTON_TYPE.LEFT, DataBase.TextResources.Change ("COMMON_BUTTON_CANCEL"));
		SimpleDialogManager.Instance.ChangeButtonText (DialogParam.BUTTON_TYPE.RIGHT, DataBase.TextResources.Change ("TEAM_DATA_DELETE"));
	}	
	
	//サーバー通信コールバック
	public bool CallbackTeamSaveUserTeam(Message msg)
	{
		// Refreshes UserTeams from the reply and makes this slot's entry the editing team. After a
		// Save the row is rebuilt through Init; after a Load a raid backs the team up and the
		// owner callback runs. Always returns true.
		if (msg != null)
		{
			var userMessage = msg as MessageTeamSaveUserTeam;
			if (null != userMessage)
			{
				Singleton<GameStateManager>.Instance.UserTeams.UpdateData(userMessage.UserTeams);
				TeamUtility.SetUserTeamData (Singleton<GameStateManager>.Instance.UserTeams.Value.FirstOrDefault (n => n.team_no == team_no ));
				if (m_isLoad == false) {
					Init (null, teams_idx, true);
				} else {
					// レイド時の特別操作
					if (TeamUtility._MatchType == GameDecisions.StateTypes.MatchType.Raid && Singleton<GameStateManager>.Instance.Scene == GameScene.SpecialMatch) {
						Singleton<GameStateManager>.Instance.BackupNewestTeamData (
							Singleton<GameStateManager>.Instance.UserTeams.Value.FirstOrDefault (n => n.team_no == team_no));
                        Debug.LogWarning("Only Raid Team Slot Button");
					}
                    if (CallbackResetUpData != null)
                    {
                        CallbackResetUpData();
                    }
				}
			}
		}	
		return true;
	}
	
	public bool CallbackDeleteUserTeam(Message msg)
	{
		if (null != msg)
		{
			var loginMessage = msg as MessageTeamDeleteUserTeam;
			if (null != loginMessage)
			{
				// After the refresh the slot has no entry, so Init draws the blank state.
				Singleton<GameStateManager>.Instance.UserTeams.UpdateData(loginMessage.UserTeams);
				Init (null, teams_idx , true);
			}
		}
		return true;
	}
	
	public void SubmitInputBox()
	{
		nameInput.SaveValue ();
	}

	public void SetActiveButtons(bool onSave , bool onLoad, bool onDelete)
	{
		// The call is ignored for a slot with no stored team, which keeps the greyed state set by
		// Init.
		UserTeamData data = Singleton<GameStateManager>.Instance.UserTeams.Value.FirstOrDefault (n => n.team_no == team_no );
		if (data == null) {
			return;
		}
        
		SaveButton.isEnabled = onSave;
		// Enabled buttons get white labels and disabled ones grey labels, the same colours Init
		// uses.
		ButtonSaveLabel.color = (onSave) ? new Color(1,1,1) : new Color(0.5f,0.5f,0.5f);
		LoadButton.isEnabled = onLoad;
		ButtonLoadLabel.color = (onLoad) ? new Color(1,1,1) : new Color(0.5f,0.5f,0.5f);
		DeleteButton.isEnabled = onDelete;
		ButtonDeleteLabel.color = (onDelete) ? new Color(1,1,1) : new Color(0.5f,0.5f,0.5f);

    }
}
