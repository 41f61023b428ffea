/*
 * Shows one team's side of the cut-scene scoreboard: logo, team name, user name and score. It also
 * runs a short pop effect on a duplicate score label. StartEffect arms the effect, and
 * UpdateEffect advances it by the time passed in until the ratio reaches 1.
 */
using UnityEngine;
using Util;
using GameDecisions.StateTypes;
using Constant;

public class CutSceneTeamScoreBoard : MonoBehaviour {

    [SerializeField]
    private UILabel mTeamNameLabel;
    [SerializeField]
    private UILabel mUserNameLabel;
    [SerializeField]
    private UITexture mTeamLogoTexture;
    [SerializeField]
    private UILabel mScoreLabel;
    [SerializeField]
    private UILabel mEffectScoreLabel;

    /// <summary>
    /// Effect progress from 0 to 1. UpdateEffect adds its time argument, so an argument of 0.25
    /// finishes the effect after four calls.
    /// </summary>
    private float mRatio;
    private bool mIsStartEffect;

    public void SetupBoard(int originTeamId, string name, string userName)
    {
        SetupLogo(originTeamId);
        SetupTeamName(name);
        SetupUserName(userName);
        // Setup cancels any effect still running from an earlier score.
        mIsStartEffect = false;
    }

    public void StartEffect()
    {
        mRatio = 0;
        mIsStartEffect = true;
    }

    public void UpdateEffect(float time)
    {
        if(mIsStartEffect)
        {
            mRatio += time;
            // Clamped to 1 so the final frame is drawn at the end value and the effect then stops
            // updating.
            if(mRatio >= 1)
            {
                mRatio = 1;
                mIsStartEffect = false;
            }

            // Scale is eased from 1 toward 1.3 and alpha is taken linearly from 1 to 0 as mRatio
            // grows.
            mEffectScoreLabel.transform.localScale = Lerp.EaseOutQuart(mRatio, 1, 1.3f) * Vector3.one;
            mEffectScoreLabel.alpha = Lerp.Linear(mRatio, 1, 0);
        }
    }

    public void UpdateScore(int score)
    {
        SetupScore(score);
    }

    private void SetupTeamName(string name)
    {
        mTeamNameLabel.text = name;
    }

    /// <summary>
    /// Resets the effect label to normal scale with alpha 0, so it stays hidden until StartEffect
    /// and UpdateEffect run.
    /// </summary>
    private void SetupScore(int score)
    {
        mScoreLabel.text = score.ToString();
        mEffectScoreLabel.text = score.ToString();
        mEffectScoreLabel.transform.localScale = Vector3.one;
        mEffectScoreLabel.alpha = 0;
    }

    private void SetupUserName(string name)
    {
        mUserNameLabel.text = name;
    }

    private void SetupLogo(int originTeamId)
    {
        // Coroutines can't start on an inactive object, so the logo load is skipped and the
        // texture is left as it was.
        if(!gameObject.activeSelf)
        {
            return;
        }

        StartCoroutine(Singleton<CacheManager>.Instance.TeamLogo.LoadLogo(originTeamId, 64, (tex) =>
        {
            mTeamLogoTexture.mainTexture = tex;
        }));
    }
}
