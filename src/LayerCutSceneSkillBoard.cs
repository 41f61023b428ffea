/*
 * Plays a rare-skill cut-in. The Setup calls activate the background at alpha 0 and the effect for
 * each side with a skill; StartShowEffect runs the sequence, and callers poll IsFinishEffect.
 * Update steps a state machine from START through INTO_MOVE, SHOW and OUT_OF_MOVE to END. Which
 * effects are active when START runs decides the layout. The own effect slides in from the right
 * and leaves to the left, and the opponent's does the reverse. END hides everything once and stays
 * there until the next StartShowEffect.
 */
using UnityEngine;
using Util;

public class LayerCutSceneSkillBoard : MonoBehaviour {
	 const int STATE_NONE = 0;
	 const int STATE_START = 1;
	 const int STATE_INTO_MOVE = 2;
	 const int STATE_SHOW = 3;
	 const int STATE_OUT_OF_MOVE = 4;
	 const int STATE_END = 10;
	
	
	 /// <summary>
	 /// Seconds the effects hold at centre between sliding in and sliding out.
	 /// </summary>
	 const float SHOW_DURATION = 1.5f;
	
    [SerializeField]
    private SkillEffectObject mOwnSkillEffect;

    [SerializeField]
    private SkillEffectObject mOppSkillEffect;

    [SerializeField]
    private UISprite mBackGround;

    int mCurrentState;
    int mStep;
    float mRatio;
	
	/// <summary>
	/// These are set for the entry slide in ProcStateStart and rewritten for the exit slide in
	/// ProcStateShow.
	/// </summary>
	Vector3 mOwnStartPosition;
	Vector3 mOppStartPosition;
	
	Vector3 mOwnEndPosition;
	Vector3 mOppEndPosition;

    /// <summary>
    /// Only activates and fills the own effect; nothing moves until StartShowEffect. Calling both
    /// setups gives the two-row layout.
    /// </summary>
    public void SetupOwnRareSkill(int skillId, int skillRarityId) {
		mBackGround.alpha = 0f;
		mBackGround.gameObject.SetActive(true);
        mOwnSkillEffect.gameObject.SetActive(true);
		
        mOwnSkillEffect.SetupOwnSkill(skillId, skillRarityId);
    }

    public void SetupOppRareSkill(int skillId, int skillRarityId) {
		mBackGround.alpha = 0f;
        mBackGround.gameObject.SetActive(true);
        mOppSkillEffect.gameObject.SetActive(true);

        mOppSkillEffect.SetupOppSkill(skillId, skillRarityId);
    }

    public Transform GetOwnPlayerSpawn() {
        return mOwnSkillEffect.GetPlayerSpawn();
    }

    public Transform GetOppPlayerSpawn() {
        return mOppSkillEffect.GetPlayerSpawn();
    }
	
	public void DeployOwnCamera(GameObject target) {
		mOwnSkillEffect.DeployPlayerPosition(target);	
	}
	
	public void DeployOppCamera(GameObject target) {
		mOppSkillEffect.DeployPlayerPosition(target);	
	}
	
	public void ResetCameraPosition() {
		mOwnSkillEffect.ResetCameraPosition();
		mOppSkillEffect.ResetCameraPosition();
	}
	
	/// <summary>
	/// Deactivating the effects also clears the activeSelf flags that ProcStateStart reads, so each
	/// show needs fresh Setup calls.
	/// </summary>
	public void SetOffSkillEffects() {
		mBackGround.gameObject.SetActive(false);
		
		mOwnSkillEffect.gameObject.SetActive(false);
        mOppSkillEffect.gameObject.SetActive(false);
	}

    public void StartShowEffect() {
        ChangeState(STATE_START);
    }

    public bool IsFinishEffect() {
        return mCurrentState == STATE_END;
    }

    void ChangeState(int state) {
        mCurrentState = state;
        mStep = 0;
        mRatio = 0f;
    }

    void Update() {

        float elapsedTime = Time.deltaTime;

        switch (mCurrentState) {
            case STATE_NONE: // 待機
                break;

            case STATE_START:
                ProcStateStart(elapsedTime);
                break;

            case STATE_INTO_MOVE:
                ProcStateIntoMove(elapsedTime);
                break;

            case STATE_SHOW:
                ProcStateShow(elapsedTime);
                break;

            case STATE_OUT_OF_MOVE:
                ProcStateOutOfScreen(elapsedTime);
                break;

            case STATE_END:
                ProcStateEnd(elapsedTime);
                break;
        }

    }

    void ProcStateStart(float time) {
		
		// The layout follows which effects are active: own enters from x=1300 and opponent from
		// x=-1300. When both show, they are offset to y=150 and y=-150.
		if(mOwnSkillEffect.gameObject.activeSelf && mOppSkillEffect.gameObject.activeSelf) {
			
			mOwnStartPosition = new Vector3(1300f, 150f, 0f);
			mOppStartPosition = new Vector3(-1300f, -150f, 0f);
			
			mOwnEndPosition = new Vector3(0f, 150f, 0f);
			mOppEndPosition = new Vector3(0f, -150f, 0f);
		} else if(mOwnSkillEffect.gameObject.activeSelf) {
			
			mOwnStartPosition = new Vector3(1300f, 0f, 0f);
			
			mOwnEndPosition = Vector3.zero;
		} else if(mOppSkillEffect.gameObject.activeSelf) {
			mOppStartPosition = new Vector3(-1300f, 0f, 0f);
			
			mOppEndPosition = Vector3.zero;
		}
		
		mOwnSkillEffect.transform.localPosition = mOwnStartPosition;
		mOppSkillEffect.transform.localPosition = mOppStartPosition;
		
        ChangeState(STATE_INTO_MOVE);
    }
	
	
    void ProcStateIntoMove(float time) {
		
        // Doubling makes the entry last 0.5 s, and the background fades up to alpha 0.9 on the
        // same Lerp.EaseOutQnt curve.
        mRatio += time * 2f;

        if (mRatio >= 1f) {
            mRatio = 1f;
        }

        if (mOwnSkillEffect.gameObject.activeSelf) {
            mOwnSkillEffect.transform.localPosition = Lerp.EaseOutQnt(mRatio, mOwnStartPosition, mOwnEndPosition);
        }

        if (mOppSkillEffect.gameObject.activeSelf) {
            mOppSkillEffect.transform.localPosition = Lerp.EaseOutQnt(mRatio, mOppStartPosition, mOppEndPosition);
        }

		mBackGround.alpha = Lerp.EaseOutQnt(mRatio, 0f, 0.9f);
	
        if (mRatio >= 1f) {
            ChangeState(STATE_SHOW);
        }
    }

		
    void ProcStateShow(float time) {
		
        // Here mRatio counts seconds and is not clamped. After 1.5 s the exit positions are set so
        // each effect keeps moving in its entry direction and leaves by the opposite edge.
        mRatio += time;

        if (mRatio >= SHOW_DURATION) {
			
			if(mOwnSkillEffect.gameObject.activeSelf && mOppSkillEffect.gameObject.activeSelf) {
			
				mOwnStartPosition = new Vector3(0f, 150f, 0f);
				mOppStartPosition = new Vector3(0f, -150f, 0f);
				
				mOwnEndPosition = new Vector3(-1300f, 150f, 0f);
				mOppEndPosition = new Vector3(1300f, -150f, 0f);
			} else if(mOwnSkillEffect.gameObject.activeSelf) {
				
				mOwnStartPosition = Vector3.zero;
				mOwnEndPosition = new Vector3(-1300f, 0f, 0f);
			} else if(mOppSkillEffect.gameObject.activeSelf) {
				
				mOppStartPosition = Vector3.zero;
				mOppEndPosition = new Vector3(1300f, 0f, 0f);
			}
				
            ChangeState(STATE_OUT_OF_MOVE);
        }

    }

		
    void ProcStateOutOfScreen(float time) {
		
        // At four times speed, the exit slide and the fade back to alpha 0 via Lerp.Linear take
        // 0.25 s.
        mRatio += time * 4f;
		
        if (mRatio >= 1f) {
            mRatio = 1f;
        }
		

        if (mOwnSkillEffect.gameObject.activeSelf) {
            mOwnSkillEffect.transform.localPosition = Lerp.Linear(mRatio, mOwnStartPosition, mOwnEndPosition);
        }

        if (mOppSkillEffect.gameObject.activeSelf) {
            mOppSkillEffect.transform.localPosition = Lerp.Linear(mRatio, mOppStartPosition, mOppEndPosition);
        }

        mBackGround.alpha = Lerp.Linear(mRatio, 0.9f, 0f);

        if (mRatio >= 1f) {
            ChangeState(STATE_END);
        }
    }

    void ProcStateEnd(float time) {
        // mStep makes the cleanup run once; the state stays END, so IsFinishEffect keeps returning
        // true.
        if (mStep == 0) {
			SetOffSkillEffects();
            mStep = 1;
        }
    }
}
