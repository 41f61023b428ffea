/*
 * Fills two boards, one per team, with nine parameter values each, then spins them. Only
 * OppTeamSetup starts the spin, by switching to STATE_START. Update then runs the current state's
 * handler each frame, and STATE_NONE idles.
 */
using UnityEngine;
using Network;

public class LayerCutSceneParamBoard : MonoBehaviour {
	 const int STATE_NONE = 0;
	 const int STATE_START = 1;
	 const int STATE_UP_PARAM = 2;
	 const int STATE_END = 3;
	
	[SerializeField]
	ParamBoardObject mOwnTeamBoard;
	
	[SerializeField]
	ParamBoardObject mOppTeamBoard;
	
	int mCurrentState;
	int mStep;
	
	float mRatio;
	
	public void OwnTeamSetup(MatchData matchData, UserPlayerData userPlayerData, int positionId) {
		ParamType paramType = ParamType.Non;
		
		// Slot i holds the ParamType whose numeric value is i+1.
		for(int i=0; i<9; ++i) {
			paramType = (ParamType)(i+1);
			
			int baseParam = PlayerDataUtility.GetOneParam(userPlayerData, paramType, false);
			int positionParam = PlayerDataUtility.GetOneParam(userPlayerData, paramType, (PositionId)positionId, true);
			int skillBonus = matchData.UserSkillBonus.GetBonusOneParam(paramType);
			int tacticsBonus = 0;
			// The tactics bonus goes to one side only: the own board when UserAction is 0, and the
			// opponent board otherwise (see OppTeamSetup).
			if((int)matchData.UserAction == 0) {
				tacticsBonus = matchData.TacticsBonus.GetBonusOneParam(paramType);	
			}
			
			// Stamina shows the base value and that value minus tiredness, with no bonuses. Other
			// params show the position-adjusted value with skill and tactics bonuses.
			if(paramType == ParamType.Stamina) {
				mOwnTeamBoard.SetupForStamina(i, baseParam, baseParam - userPlayerData.tiredness);
			} else {
				mOwnTeamBoard.Setup(i, positionParam, skillBonus, tacticsBonus);
			}
		}
		
	}
	
	public void OppTeamSetup(MatchData matchData, UserPlayerData userPlayerData, int positionId) {
		
		ParamType paramType = ParamType.Non;
		
		for(int i=0; i<9; ++i) {
			paramType = (ParamType)(i+1);
			
			int baseParam = PlayerDataUtility.GetOneParam(userPlayerData, paramType, false);
			int positionParam = PlayerDataUtility.GetOneParam(userPlayerData, paramType, (PositionId)positionId, true);
			int skillBonus = matchData.OpponentSkillBonus.GetBonusOneParam(paramType);
			int tacticsBonus = 0;
			if((int)matchData.UserAction != 0) {
				tacticsBonus = matchData.TacticsBonus.GetBonusOneParam(paramType);	
			}
			
			if(paramType == ParamType.Stamina) {
				mOppTeamBoard.SetupForStamina(i, baseParam, baseParam - userPlayerData.tiredness);
			} else {
				mOppTeamBoard.Setup(i, positionParam, skillBonus, tacticsBonus);
			}
		}
		
		ChangeState(STATE_START);
	}
	
	
	void Update () {
		
		float elapsedTime = Time.deltaTime;
		
		switch(mCurrentState) {
			case STATE_NONE: // 待機
				break;
			
			case STATE_START:
				ProcStateStart(elapsedTime);
				break;
			
			case STATE_UP_PARAM:
				ProcStateParamUp(elapsedTime);
				break;
			case STATE_END:
				ProcStateEnd(elapsedTime);
				break;
		}

	}
	
	
	void ProcStateStart(float time) {
		
		// At 2.5 per second, mRatio reaches 1 after 0.4 s. Clamping makes the final angle exactly
		// 1080 degrees, three full turns, so both boards end facing as they started.
		mRatio += Time.deltaTime * 2.5f;
		
		if(mRatio >= 1f) {
			mRatio = 1f;
		}
		
		mOwnTeamBoard.transform.localRotation = Quaternion.AngleAxis(360f * mRatio * 3f, new Vector3(0f, 1f, 0f));
		mOppTeamBoard.transform.localRotation = Quaternion.AngleAxis(360f * mRatio * 3f, new Vector3(0f, 1f, 0f));
			
		if(mRatio >= 1f) {
			ChangeState(STATE_NONE);
		}
	}
	
	
	void ProcStateParamUp(float time) {
		mRatio += Time.deltaTime;
		
		if(mRatio >= 1f) {
			mRatio = 1f;
		}
		
		if(mRatio >= 1f) {
			ChangeState(STATE_END);
		}
	}
	
	/// <summary>
	/// Same three-turn, 0.4 s spin as ProcStateStart, then idles.
	/// </summary>
	void ProcStateEnd(float time) {
		
		mRatio += Time.deltaTime * 2.5f;
		
		if(mRatio >= 1f) {
			mRatio = 1f;
		}
		
		mOwnTeamBoard.transform.localRotation = Quaternion.AngleAxis(360f * mRatio * 3f, new Vector3(0f, 1f, 0f));
		mOppTeamBoard.transform.localRotation = Quaternion.AngleAxis(360f * mRatio * 3f, new Vector3(0f, 1f, 0f));
			
		if(mRatio >= 1f) {
			ChangeState(STATE_NONE);
		}
	}
	
	
	/// <summary>
	/// Each transition zeroes mRatio, so every state times its own animation from 0.
	/// </summary>
	void ChangeState(int state) {
		mCurrentState = state;
		mStep = 0;
		mRatio = 0f;
	}
	
}
