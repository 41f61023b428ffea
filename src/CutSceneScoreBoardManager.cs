/*
 * Fills and updates the cut-scene scoreboard: the team boards, the score, the quarter label, the
 * clock text, the clutch-time label and the tactics banner. SetBoard draws the team and user data
 * from the game state, while SetBoardForPv draws it from PvScene. After setup, the owner calls
 * UpdateScore, UpdateEffect and UpdateGameTime. The score pop effect runs only when UpdateEffect
 * is called, so the caller has to call it each frame with elapsed time.
 */
using UnityEngine;
using Constant;
using GameDecisions.StateTypes;

public class CutSceneScoreBoardManager : MonoBehaviour {

    [SerializeField]
    private CutSceneTeamScoreBoard mOwnTeamBoard;
    [SerializeField]
    private CutSceneTeamScoreBoard mOpponentTeamBoard;

    [SerializeField]
    private UILabel mQuaterLabel;
    [SerializeField]
    private UILabel mTimeLabel;
    [SerializeField]
    private UILabel mClutchTimeLabel;

    [SerializeField]
    private GameObject mTacticsObject;
    [SerializeField]
    private UILabel mTacticsNameLabel;
    [SerializeField]
    private GameObject mTacticsEffect;

    public void SetBoard(int tacticsId, int quaterNum, int ownScore, int opponentScore)
    {
        DataBase.OriginalTeamData originTeamData = null;

        // If the own user is null, the own board is not set up at all and keeps its previous
        // contents.
        if(Singleton<GameStateManager>.Instance.User.Value != null)
        {
            string teamName = DataBase.OriginalTeamNames.Change( Singleton<GameStateManager>.Instance.User.Value.original_team_id );
            originTeamData = DataBase.OriginalTeams.Get( Singleton<GameStateManager>.Instance.User.Value.original_team_id );
            mOwnTeamBoard.SetupBoard(originTeamData.original_team_id,
                                     teamName, Singleton<GameStateManager>.Instance.User.Value.nickname);
        }

        if(Singleton<GameStateManager>.Instance.OpponentUser != null)
        {
            string teamName = DataBase.OriginalTeamNames.Change( Singleton<GameStateManager>.Instance.OpponentUser.original_team_id );
            originTeamData = DataBase.OriginalTeams.Get( Singleton<GameStateManager>.Instance.OpponentUser.original_team_id );
            string name = Singleton<GameStateManager>.Instance.OpponentUser.nickname;
            // In these match types the opponent's team name is shown in place of the user
            // nickname.
            if(TeamUtility._MatchType == MatchType.Quest || TeamUtility._MatchType == MatchType.SpecialMatch
                || TeamUtility._MatchType == MatchType.Raid || TeamUtility._MatchType == MatchType.NormalMatch)
            {
                name = teamName;
            }

            mOpponentTeamBoard.SetupBoard(originTeamData.original_team_id,
                                         teamName, name);
        }
        SetScore(ownScore, opponentScore);
        SetQuaterNumber(quaterNum);
        SetTacticsName(tacticsId);
        // The clutch label text is set here but not shown; SetActiveClutchTime controls its
        // visibility.
        mClutchTimeLabel.text = DataBase.TextResources.Change("GAME_SCENE_CLUTCH_TIME");
    }

    /// <summary>
    /// Sets up both boards from PvScene values, with no null check on the user. It doesn't touch
    /// the tactics banner or the clutch label.
    /// </summary>
    public void SetBoardForPv(int quaterNum, int ownScore, int opponentScore)
    {
        DataBase.OriginalTeamData originTeamData = null;
        string teamName = DataBase.OriginalTeamNames.Change( PvScene.OwnTeamId );
        originTeamData = DataBase.OriginalTeams.Get( PvScene.OwnTeamId );
        mOwnTeamBoard.SetupBoard(originTeamData.original_team_id,
                                 teamName, PvScene.OwnName);

        teamName = DataBase.OriginalTeamNames.Change( PvScene.OpponentTeamId );
        originTeamData = DataBase.OriginalTeams.Get( PvScene.OpponentTeamId );
        // The opponent board here shows the team record's name field, while the own board shows
        // the name from OriginalTeamNames.
        mOpponentTeamBoard.SetupBoard(originTeamData.original_team_id,
                                     originTeamData.name, PvScene.OpponentName);

        SetScore(ownScore, opponentScore);
        SetQuaterNumber(quaterNum);
    }

    /// <summary>
    /// The score text is updated first, then the scoring side's board starts its pop effect, which
    /// UpdateEffect then advances.
    /// </summary>
    public void UpdateScore(int ownScore, int opponentScore, bool isOwnGoal)
    {
        SetScore(ownScore, opponentScore);

        if(isOwnGoal)
            mOwnTeamBoard.StartEffect();
        else
            mOpponentTeamBoard.StartEffect();
    }

    public void UpdateEffect(float time)
    {
        mOwnTeamBoard.UpdateEffect(time);
        mOpponentTeamBoard.UpdateEffect(time);
    }

    /// <summary>
    /// From one minute up, the clock shows mm:ss; below a minute it shows seconds and tenths. For
    /// example, 75.4 gives "01:15", and 42.37 gives 423.7 → 423 % 10 = 3, which shows "42:3".
    /// </summary>
    public void UpdateGameTime(float gameTime)
    {
        int minute = (int)(gameTime / 60);
        int second = (int)(gameTime % 60);

        if (minute != 0)
        {
            mTimeLabel.text = string.Format("{0:D2}:{1:D2}", minute, second);
        }
        else
        {
            float tempTime = gameTime * 10;
            int sec = (int)(tempTime) % 10;
            mTimeLabel.text = string.Format("{0:D2}:{1}", second, sec);
        }
    }

    /// <summary>
    /// Clutch mode and the normal quarter/clock display are mutually exclusive. The clutch label
    /// may be null, but the other two labels must be assigned.
    /// </summary>
    public void SetActiveClutchTime(bool active)
    {
        if (mClutchTimeLabel != null)
        {
            mClutchTimeLabel.gameObject.SetActive(active);
        }

        mQuaterLabel.gameObject.SetActive(!active);
        mTimeLabel.gameObject.SetActive(!active);
    }

    private void SetScore(int ownScore, int opponentScore)
    {
        mOwnTeamBoard.UpdateScore(ownScore);
        mOpponentTeamBoard.UpdateScore(opponentScore);
    }

    private void SetQuaterNumber(int quaterNum)
    {
        // Values outside 1–5 match no case and leave the label text unchanged.
        switch(quaterNum)
        {
            // 試合ステートで1加算された値が入ってくる.
            case 1:
                mQuaterLabel.text = DataBase.TextResources.Change("COMMON_FIRST_QUATER");
                break;
            case 2:
                mQuaterLabel.text = DataBase.TextResources.Change("COMMON_SECOND_QUATER");
                break;
            case 3:
                mQuaterLabel.text = DataBase.TextResources.Change("COMMON_THIRD_QUATER");
                break;
            case 4:
                mQuaterLabel.text = DataBase.TextResources.Change("COMMON_FORTH_QUATER");
                break;
            case 5:
                mQuaterLabel.text = DataBase.TextResources.Change("COMMON_OVERTIME");
                break;
        }
    }

    /// <summary>
    /// Without both the banner object and its label, the call does nothing, and the tactics effect
    /// never starts.
    /// </summary>
    private void SetTacticsName(int tacticsId)
    {
        if (mTacticsObject == null)
            return;

        if (mTacticsNameLabel == null)
            return;

        if (tacticsId > 0)
        {
            mTacticsNameLabel.text = DataBase.TacticsNames.Change(tacticsId);
            // Invoke looks the method up by its string name, so renaming StartTacticsEffect breaks
            // this half-second delayed start.
            this.Invoke("StartTacticsEffect", 0.5f);
        }

        // Any id of 0 or less hides the banner.
        mTacticsObject.SetActive(tacticsId > 0);
    }

    private void StartTacticsEffect()
    {
        mTacticsEffect.SetActive(true);
    }

}
