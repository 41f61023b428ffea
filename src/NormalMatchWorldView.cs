/*
 * Drives the normal-match selection screen. It asks the server for the player's progress in one
 * rank, rebuilds the stage objects and team logo row for that rank, and fills GameStateManager
 * with opponent data before moving to the team scene. Setup chooses which rank to request, then
 * yields each frame, polling m_IsBusy, until the success or error callback clears it. Every rank
 * change from the drop-down goes through the same RequestChangeRank round trip. The index held by
 * SelectTeam is the shared key into m_NormalMatchesThisRank, and OnChangedMatch reapplies button
 * state and background colour from it. Static fields carry the last rank, the last master limit
 * rank, the last started match and the unlock reservations across scene changes, so that after a
 * match the view knows which rank to open and whether to announce a new one.
 */
using GameDecisions;
using GameDecisions.StateTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Derives from MatchViewBase, whose scene member supplies the ShowRaidEffect and NormalMatchWin
/// flags and the PrevView navigation used below.
/// </summary>
public class NormalMatchWorldView : MatchViewBase
{
    /// <summary>
    /// Holds the scrolling row of team logos. Its selected index is used directly as an index into
    /// m_NormalMatchesThisRank, so the row must follow the order in which the success callback
    /// fills that list.
    /// </summary>
    [SerializeField]
    private SelectTeam m_SelectTeam;

    [SerializeField]
    private UILabel m_MatchStartButtonCostLabel;

    /// <summary>
    /// Runs the cost check before a match. The start logic in OnClickNormalMatchStart only runs
    /// inside the callback handed to it.
    /// </summary>
    [SerializeField]
    private MatchSetupUtility m_MatchSetupUtility;

    [SerializeField]
    private NormalMatchDropInfoPopup m_DropInfoPopup;

    /// <summary>
    /// Parent of the stage objects built for the rank on display. Its children are destroyed and
    /// recreated on every successful fetch.
    /// </summary>
    [SerializeField]
    private GameObject m_StageParent;

    [SerializeField]
    private GameObject m_StagePrefab;

    /// <summary>
    /// Refilled after each fetch with one entry per rank, from 1 up to m_SelectableMaxRank.
    /// </summary>
    [SerializeField]
    private DropDownList m_RankDropDownList;

    /// <summary>
    /// Red, blue and white background layers. Red and blue are cross-faded by conference in
    /// ChangeConferenceColor, white fades in at the end of Setup, and all three fade out on Back.
    /// </summary>
    [SerializeField]
    private UISprite m_RedGradation;

    [SerializeField]
    private UISprite m_BlueGradation;

    [SerializeField]
    private UISprite m_WhiteGradation;

    /// <summary>
    /// Shows the share of this rank's matches that are cleared, as a whole percentage produced by
    /// integer division.
    /// </summary>
    [SerializeField]
    private UILabel m_StageClearProgressLabel;

    [SerializeField]
    private UILabel m_AwardCompleteProgressLabel;

    [SerializeField]
    private UILabel m_AwardCompleteProgressMaxLabel;

    [SerializeField]
    private UILabel m_DropDownListCurrentRankLabel;

    /// <summary>
    /// Enabled and tinted white only while the selected stage is unlocked. Otherwise it is disabled
    /// and tinted gray.
    /// </summary>
    [SerializeField]
    private UIButton m_MatchStartButton;

    [SerializeField]
    private UIButton m_DropInfoButton;


    // 現在表示対象となっている難易度（ランク）
    private int m_CurrentRank;

    // 現在選択可能となっている最大難易度（ランク）
    private int m_SelectableMaxRank;

    // 全最大難易度（ランク）
    private int m_LimitRank;

    // 所属リーグ
    private int m_SelectedConference;

    // 初期表示中のAPIアクセスか
    private bool m_InitialGetAPI;

    // 処理中かどうか
    private bool m_IsBusy;

    // Back処理を無効にするかどうか
    private bool m_DisableBackKey;

    // 選択されたスタジアムのindex
    private int m_SelectedIndex;

    // 新ランク解放の予約が入っているか
    private static bool m_ReserveNewRankOpen;

    // 新ステージ解放の予約が入っているか
    private static bool m_ReserveNewStageOpen;

    // NormalMatch Matches masterのインスタンスを記憶する
    private Dictionary<int, NormalMatchStage> m_StagesByNormalMatchId = new Dictionary<int, NormalMatchStage>();
    // NormalMatch Groups masterから取得した現在のランクのidリスト
    private List<DataBase.NormalMatchData> m_NormalMatchesThisRank = new List<DataBase.NormalMatchData>();
    // 表示中のランクに該当するチームIdリスト
    private List<int> m_TeamIdsThisRank = new List<int>();

    // 以下はSingleton的にWorldViewから時々刻々と状態を引き継がなければならないので static
    private static int m_LastSelectedRank = -1;
    /// <summary>
    /// The master limit rank seen at the last successful fetch. Setup compares it with the current
    /// master value and, if the master now reaches further, requests rank 0 instead of the
    /// remembered rank.
    /// </summary>
    private static int m_LastLimitRank = -1;
    /// <summary>
    /// Set when a match is started and reset to -1 after the next successful fetch. It is consulted
    /// only when the fetched rank has no unlocked, uncleared stage to select.
    /// </summary>
    private static int m_LastSelectedMatchId = -1;

    // 背景が切り替わるアニメーションの時間と透過度
    private static readonly float BG_GRADATION_TIME = 0.666f;
    /// <summary>
    /// Target alpha for a visible background layer. The tween time above is shared by every fade in
    /// this class.
    /// </summary>
    private static readonly float BG_GRADATION_ALPHA = 0.5f;

    //--------------------------------------------------------------------------
    // Functions
    //--------------------------------------------------------------------------
    private void Update()
    {

    }

    /// <summary>
    /// Picks the rank to ask for, starts the fetch, and waits until a callback clears m_IsBusy, so
    /// the conference colour and the white fade run only once the stage data exists. Rank 0 is sent
    /// as group id 0, and the success callback treats that as a request to show the highest
    /// playable rank.
    /// </summary>
    public override IEnumerator Setup()
    {
        // Set before the request so that Back and the click handlers ignore input during the round
        // trip. RequestChangeRank sets it again.
        m_IsBusy = true;

        scene.ShowRaidEffect = false;
        // All layers start transparent, so the later tweens fade them in from zero.
        m_RedGradation.alpha = 0f;
        m_BlueGradation.alpha = 0f;
        m_WhiteGradation.alpha = 0f;

        // Example: returning after a loss with m_LastSelectedRank 3 and an unchanged master limit
        // rank requests rank 3. After a win that reserved a new rank, 0 is sent instead, so the
        // newly playable rank is shown.
        int requestRank = 0;
        // 新ランクが解放された時の場合は暗黙に0を送る
        if (scene.NormalMatchWin && m_ReserveNewRankOpen)
        {
            requestRank = 0;

            Debug.Log("NormalMatchWorldView Setup : requestRank = " + requestRank + " (新ランク解放による)");
        }
        // 初訪問時の場合は暗黙に0を送る
        else if (m_LastSelectedRank < 0)
        {
            requestRank = 0;

            Debug.Log("NormalMatchWorldView Setup : requestRank = " + requestRank + " (初訪問)");
        }
        else
        {
            // Read from the client master. If it grew since the last fetch, say from 5 to 6, the
            // remembered rank is dropped and 0 is requested.
            int updateMaxRank = DataBase.NormalMatchGroups.GetLimitRank();
            // クライアントマスタが更新され、前回のランクよりも先のランクがオープンしている
            if(m_LastLimitRank < updateMaxRank)
            {
                requestRank = 0;

                Debug.Log("NormalMatchWorldView Setup : requestRank = " + requestRank + " (マスタデータ更新によって開放)");
                Debug.Log("NormalMatchWorldView Setup : m_LastLimitRank / m_UpdateMaxRank = " + m_LastLimitRank + " / " + updateMaxRank + " (マスタデータ更新によって開放)");
            }
            else
            {
                requestRank = m_LastSelectedRank;

                Debug.Log("NormalMatchWorldView Setup : requestRank = " + requestRank + " (前回のランクを維持)");
            }
        }

        RequestChangeRank(requestRank, initial: true);

        // The error callback also clears m_IsBusy, so this loop ends on failure too. In that case
        // m_SelectedConference keeps its earlier value; with 0, the initial value, no case in
        // ChangeConferenceColor matches and red and blue stay hidden.
        while (m_IsBusy)
        {
            yield return null;
        }

        // OnChangedMatch recolours only when the conference differs from the stored one, and Setup
        // has just reset both layers to alpha 0. This call therefore restores the layer for the
        // current conference even when it did not change.
        ChangeConferenceColor(m_SelectedConference);

        TweenAlpha.Begin(m_WhiteGradation.gameObject, BG_GRADATION_TIME, BG_GRADATION_ALPHA);
    }

    /// <summary>
    /// Ignored while a fetch is running or after a button press has set m_DisableBackKey. An open
    /// drop info popup is closed first and consumes the back action, so only a second back press
    /// leaves the view.
    /// </summary>
    public override void Back()
    {
        Debug.Log("m_DisableBackKey:" + m_DisableBackKey + ", m_IsBusy = " + m_IsBusy);

        if (!m_IsBusy && !m_DisableBackKey)
        {
            if (m_DropInfoPopup.IsOpened)
            {
                m_DropInfoPopup.Close();
                return;
            }

            // Fades every background layer to zero while PrevView returns to MatchGroupView.
            TweenAlpha.Begin(m_RedGradation.gameObject, BG_GRADATION_TIME, 0);
            TweenAlpha.Begin(m_BlueGradation.gameObject, BG_GRADATION_TIME, 0);
            TweenAlpha.Begin(m_WhiteGradation.gameObject, BG_GRADATION_TIME, 0);

            scene.PrevView<MatchGroupView>();
        }
    }

    /// <summary>
    /// Blocks Back from the moment any button is pressed. The rank and start handlers clear the
    /// flag again, and the drop info handler clears it only when it actually opens the popup.
    /// </summary>
    public void OnClickAnyButtons()
    {
        m_DisableBackKey = true;
    }

    /// <summary>
    /// Callback from the rank drop-down. id is the rank number taken from ids_value (1-based), not
    /// a group id. The label changes at once, but the stages and selection change only when the
    /// fetch returns.
    /// </summary>
    public void OnClickChangeRank(int id, string text)
    {
        SoundManager.Instance.PlaySe("301_button_go");

        m_DisableBackKey = false;

        // While busy the click is dropped, although the sound has already played and Back has been
        // re-enabled.
        if (!m_IsBusy)
        {
            m_DropDownListCurrentRankLabel.text = id.ToString();

            RequestChangeRank(id, initial: false);
        }
    }

    /// <summary>
    /// Opens the award popup for the match at m_SelectedIndex. The team scroll view is disabled
    /// while the popup is open and re-enabled by the close callback passed to Initialize.
    /// </summary>
    public void OnClickDropInfoButton()
    {
        if (!m_IsBusy)
        {
            // 対象NormalMatchのidを取得
            int matchId = m_NormalMatchesThisRank[m_SelectedIndex].normal_match_id;

            // 対象NormalMatchのawards情報を取得
            var awardsList = DataBase.NormalMatchAwards.GetAwardList(matchId);

            // 万が一awardsが設定されていないNormalMatchが対象だった場合はinfoポップアップを立てない
            if (awardsList.Count > 0)
            {
                // The popup receives the opponent's original team id, found through the match's
                // normal_match_team_id.
                var matchData = DataBase.NormalMatches.Get(matchId);
                var normalMatchTeamData = DataBase.NormalMatchTeams.Get(matchData.normal_match_team_id);

                m_SelectTeam.SetScrollViewEnabled(false);

                // infoポップアップに必要なデータを渡して初期化
                m_DropInfoPopup.Initialize(normalMatchTeamData.original_team_id, awardsList, () => m_SelectTeam.SetScrollViewEnabled(true));

                // ポップアップを開く
                m_DropInfoPopup.Open();
                // Back is re-enabled only after the popup is open, so the next back press closes
                // it.
                m_DisableBackKey = false;
            }
            else
            {
                Debug.LogError("NormalMatchId:" + matchId + "には褒賞が設定されていません");
            }
        }
    }

    // 紋章を変更した際に１つのボタンにセットする
    public void OnChangedMatch(int teamId)
    {
        // 現在選択しているスタジアムのMatchを探索してボタンの情報を更新する
        m_SelectedIndex = m_SelectTeam.GetSelectedIndex();
        // teamId is not used to find the stage. The match comes from the index SelectTeam reports,
        // which relies on the logo row and m_NormalMatchesThisRank sharing the same order.
        int selectedNormalMatchId = m_NormalMatchesThisRank[m_SelectedIndex].normal_match_id;
        // Walks the child stage components. The stage whose id equals the selected match id is
        // marked selected, and every other stage is deselected.
        var stages = m_StageParent.GetComponentsInChildren<NormalMatchStage>();
        foreach (var stage in stages)
        {
            if (stage.NormalMatchId != selectedNormalMatchId)
            {
                stage.Select(false);
            }
            else
            {
                stage.Select(true);

                // 試合開始ボタンに表示するマジカ量を更新する
                DataBase.NormalMatchData matchData = stage.MatchMasterData;
                // The cost label is left unchanged when the stage has no master data.
                if (matchData != null)
                {
                    // The text is the localized prefix followed directly by match_point_cost, with
                    // no separator.
                    m_MatchStartButtonCostLabel.text =
                        DataBase.TextResources.Change("SPECIAL_MATCH_COST") + matchData.match_point_cost;
                }

                // OnClickNormalMatchStart checks UnlockedFlag again before sending anything, so
                // this tint is not the only guard.
                if (stage.UnlockedFlag)
                {
                    m_MatchStartButton.isEnabled = true;
                    var widets = m_MatchStartButton.GetComponentsInChildren<UIWidget>();
                    foreach (var w in widets)
                    {
                        w.color = Color.white;
                    }
                }
                else
                {
                    m_MatchStartButton.isEnabled = false;
                    var widets = m_MatchStartButton.GetComponentsInChildren<UIWidget>();
                    foreach (var w in widets)
                    {
                        w.color = Color.gray;
                    }
                }
            }
        }

        // 対象matchの褒賞リストが空だった場合はinfoボタンを非活性にする
        var awardsList = DataBase.NormalMatchAwards.GetAwardList(selectedNormalMatchId);
        // The info button follows the same white and gray pattern, keyed on whether the match has
        // any awards. This matches the guard in OnClickDropInfoButton.
        if (awardsList.Count > 0)
        {
            m_DropInfoButton.isEnabled = true;
            var widets = m_DropInfoButton.GetComponentsInChildren<UIWidget>();
            foreach (var w in widets)
            {
                w.color = Color.white;
            }
        }
        else
        {
            m_DropInfoButton.isEnabled = false;
            var widets = m_DropInfoButton.GetComponentsInChildren<UIWidget>();
            foreach (var w in widets)
            {
                w.color = Color.gray;
            }
        }

        // 所属リーグが変更したら背景も変更する
        DataBase.OriginalTeamData matchOriginalTeamData = DataBase.OriginalTeams.Get(teamId);
        // The background re-tweens only on a conference change. For example, moving from a
        // conference 1 team to a conference 2 team fades red in and blue out, while moving between
        // two teams of the same conference leaves the background alone.
        int matchedConference = matchOriginalTeamData.conference_id;
        if (m_SelectedConference != matchedConference)
        {
            m_SelectedConference = matchedConference;
            ChangeConferenceColor(m_SelectedConference);
        }

        Debug.Log("OnChangedMatch : " + selectedNormalMatchId + " (Team:" + teamId + ")");
    }

    /// <summary>
    /// Both overloads are registered with SelectTeam.InitAllTeam. This one plays the click sound
    /// only when playSe is true, and both refresh the view through OnChangedMatch.
    /// </summary>
    public void OnClickTeamLogo(int teamId, bool playSe)
    {
        if (playSe)
        {
            SoundManager.Instance.PlaySe("301_button_go");
        }
        OnChangedMatch(teamId);
    }

    public void OnClickTeamLogo(int teamId)
    {
        OnChangedMatch(teamId);
    }

    /// <summary>
    /// Starts the selected match. It checks that the stage is unlocked and runs the cost check;
    /// only inside the cost-check callback does it record unlock reservations, build the opponent
    /// data in GameStateManager and fade into the team scene.
    /// </summary>
    public void OnClickNormalMatchStart()
    {
        if (!m_IsBusy)
        {
            // 対象NormalMatchのマスタを取得
            DataBase.NormalMatchData matchData = m_NormalMatchesThisRank[m_SelectedIndex];
            // The opponent team comes from the match's normal_match_team_id. It is needed for the
            // user data, the roster and the tactics.
            DataBase.NormalMatchTeamData teamData = DataBase.NormalMatchTeams.Get(matchData.normal_match_team_id);

            m_DisableBackKey = false;

            // アンロックされていないステージの場合は何も送信しない
            if (!m_StagesByNormalMatchId[matchData.normal_match_id].UnlockedFlag)
            {
                return;
            }

			// Everything inside this lambda runs only if CostCheck invokes the callback.
			m_MatchSetupUtility.CostCheck(matchData.match_point_cost, () =>
			{
                // 勝った時にランク解放や新ステージ解放の判定をするためにプレイ直前に状態を保存しておく
                if (!m_StagesByNormalMatchId[matchData.normal_match_id].ClearedFlag)
                {
                    // For an uncleared stage, the last stage in its chain (next_normal_match_id 0)
                    // below the limit rank reserves a new rank, and any stage with a successor
                    // reserves a new stage. Example: with m_CurrentRank 2 and m_LimitRank 4,
                    // winning the last stage of rank 2 makes the next Setup request rank 0 and
                    // show the new-rank popup. The flags are static, so they survive the scene
                    // change.
                    if (matchData.next_normal_match_id == 0 && m_CurrentRank < m_LimitRank)
                    {
                        m_ReserveNewRankOpen = true;
                    }
                    else if (matchData.next_normal_match_id != 0)
                    {
                        m_ReserveNewStageOpen = true;
                    }
                }

                Debug.Log("## OnClickNormalMatchStart : m_ReserveNewRankOpen =  " + m_ReserveNewRankOpen + " / m_ReserveNewStageOpen = " + m_ReserveNewStageOpen);

                // Scene間で値が初期化されても良いように試合開始ボタンを押した段階で値を記録しておく
                m_LastSelectedMatchId = matchData.normal_match_id;
                Debug.Log("## OnClickNormalMatchStart : m_LastSelectedMatchId =  " + m_LastSelectedMatchId);


                // シミュレーションで決まった値を初期化する
                GameDecision.Clear();

                // 対戦相手のUserDataとOpponentPlayerを設定する
                SetOppUserData(teamData);
                // SetOppUserPlayers must run before SetOpponentTeam, which reads the
                // OpponentPlayers list this call stores.
                SetOppUserPlayers(matchData, teamData);
                SetOpponentTeam(teamData.tactics_id);

                // 今回の通常ミッションのidを記録する
                Singleton<GameStateManager>.Instance.NormalMatchId = matchData.normal_match_id;

                TeamUtility._MatchType = MatchType.NormalMatch;

                // 選手の疲労をクリアする
                GamePlayerUtillity.ClearPlayersTiredness();

                // Fades out over half a second and switches to the team scene once the fade
                // finishes.
                Singleton<FadeManager>.Instance.FadeOut(0.5f, () => Singleton<GameStateManager>.Instance.GotoScene(GameScene.Team, false), false, true);
            });
        }

    }

    /// <summary>
    /// Marks the view busy, records whether this is the Setup request, and sends the fetch for the
    /// rank's group. A rank of 0 or below sends group id 0; a positive rank is mapped to its group
    /// id through the master.
    /// </summary>
    private void RequestChangeRank(int newRank, bool initial)
    {
        m_IsBusy = true;
        m_InitialGetAPI = initial;

        int normalMatchGroupId = 0;
        // 0 が送られてきたらクリア済みの最大ランクを返してもらう
        if (newRank > 0)
        {
            normalMatchGroupId = DataBase.NormalMatchGroups.GetDataByRank(newRank).normal_match_group_id;
        }
        // Both the success and the error callback clear m_IsBusy, which is what ends the wait in
        // Setup.
        new Network.MessageNormalMatchGet(CallbackMessageNormalMatchGetSuccess, CallbackMessageNormalMatchGetError)
        {
            NormalMatchGroupId = normalMatchGroupId
        }.Send();
    }

    /// <summary>
    /// Handles the fetch result. It works out the limit, playable and current ranks, rebuilds the
    /// rank list, stages and logo row for the current rank, applies the cleared and unlocked flags,
    /// picks a selection and updates the progress labels. Finally it resets the one-shot flags and
    /// saves the static state for the next visit.
    /// </summary>
    private bool CallbackMessageNormalMatchGetSuccess(Network.Message message)
    {
        var msg = message as Network.MessageNormalMatchGet;
        if (msg == null)
        {
            return false;
        }

        //-----------------------
        // WEBサーバから送られてきたデータを記録する準備
        //-----------------------

        // 最初に訪れた時やリザルトから試合終了する時に前回クリアされた最大ランクの情報が必要
        int maxRank = 1; 

        // 最小ランクのランクを探します
        m_LimitRank = 0; // リリース済みの最大ランク
        m_SelectableMaxRank = 0; // 遊べるランクの最大
        // maxRank ends as the rank of the last group, in AllData order, whose unlock_id is 0.
        // m_LimitRank and m_SelectableMaxRank both become the highest rank in the master. Example:
        // ranks 1, 2 and 3 with only rank 1 at unlock_id 0 give maxRank 1 and both limits 3.
        foreach (DataBase.NormalMatchGroupData group in DataBase.NormalMatchGroups.AllData)
        {
            if (group.unlock_id == 0)
            {
                maxRank = group.rank;
            }

            if (m_SelectableMaxRank < group.rank)
            {
                m_SelectableMaxRank = group.rank;
                m_LimitRank = group.rank;
            }
        }
        Debug.Log("## CallbackMessageNormalMatchGetSuccess : startRank = " + maxRank + " / m_SelectableMaxRank = " + m_SelectableMaxRank);

        // Webサーバからのレスポンスに各ランクのプレイヤークリア情報が含まれるとき（要求したnormal_match_group_id以下のリザルト）
        if (msg.Groups != null)
        {
            // Newランクを開放するために最大クリアランクを計算する
            int clearedMaxRank = -1;
            int _m_SelectableMaxRank = -1;

            // Groups are read in response order. The loop stops at the first uncompleted group and
            // makes its rank the playable maximum; each completed group raises the maximum to one
            // past the highest cleared rank. Example: ranks 1 and 2 complete and rank 3 not gives
            // 3, while all of 1 to 3 complete gives 4, which the next check cuts back to the limit
            // rank.
            foreach (Network.UserNormalMatchGroupData group in msg.Groups)
            {
                var normalMatchGroupData = DataBase.NormalMatchGroups.Get(group.normal_match_group_id);

                // 未クリアのランクが見つかればそこについてループを終了する
                if (group.complete_flg == 0)
                {
                    _m_SelectableMaxRank = normalMatchGroupData.rank;
                    break;
                }
                
                // クリア済みの最大ランクを更新する
                if (group.complete_flg == 1 && clearedMaxRank < normalMatchGroupData.rank)
                {
                    clearedMaxRank = normalMatchGroupData.rank;
                    _m_SelectableMaxRank = clearedMaxRank + 1;
                }
            }

            // 最大ランクまで解放したのに次のランクに進もうとするとランクが存在しない仮想的なランクが現れるので、最大ランクでカットしておく
            if (m_LimitRank < _m_SelectableMaxRank)
            {
                _m_SelectableMaxRank = m_LimitRank;
            }

            m_SelectableMaxRank = _m_SelectableMaxRank;

            // ランク指定なしで要求した場合は遊べる最大ランクを自分の状態とする
            if (msg.NormalMatchGroupId == 0)
            {
                // A rank-0 request opens on the highest playable rank. An explicit request uses
                // that group's own rank.
                m_CurrentRank = m_SelectableMaxRank;
            }
            else
            {
                m_CurrentRank = DataBase.NormalMatchGroups.Get(msg.NormalMatchGroupId).rank;
            }
        }
        else
        {
            // ランクのクリア情報が無い場合は開始ランクの状態とする
            m_CurrentRank = maxRank;
            // Without group data, both the current and the playable rank fall back to the start
            // rank found in the master loop above.
            m_SelectableMaxRank = maxRank;
        }

        Debug.Log("## CallbackMessageNormalMatchGetSuccess : m_CurrentRank = " + m_CurrentRank + " / m_SelectableMaxRank = " + m_SelectableMaxRank);

        // WEBサーバから送られてきたデータを反映する
        DataBase.NormalMatchGroupData currentTargetGroup = DataBase.NormalMatchGroups.GetDataByRank(m_CurrentRank);
        int currentNormalMatchGroupId = currentTargetGroup.normal_match_group_id;

        Debug.Log("## CallbackMessageNormalMatchGetSuccess : currentNormalMatchGroupId = " + currentNormalMatchGroupId);

        // SelectableMaxRank分listを初期化 
        string[] ids = new string[m_SelectableMaxRank];
        int[] ids_value = new int[m_SelectableMaxRank];
        // ids holds the display strings and ids_value the matching rank numbers. A playable
        // maximum of 3 gives values 1, 2 and 3, and the chosen value comes back to
        // OnClickChangeRank as id.
        for (int i = 0; i < m_SelectableMaxRank; ++i)
        {
            int rankNumber = i + 1;
            ids[i] = DataBase.TextResources.Change("USA_MATCH_RANK_BUTTON") + rankNumber.ToString();
            ids_value[i] = rankNumber;
        }

        // The current rank is shown through the separate label on the next line.
        m_RankDropDownList.Initial(0, ids, ids_value, OnClickChangeRank);
        m_DropDownListCurrentRankLabel.text = m_CurrentRank.ToString();

        // すべてのスタジアムを非表示にする
        foreach (Transform t in m_StageParent.transform)
        {
            Destroy(t.gameObject);
        }

        // プレイヤーを受け取れる合計数
        int playerCount = 0;

        // 対象のランクに所属するすべてのミッションを探索してミッションにアクセスできるようにする
        m_NormalMatchesThisRank.Clear();
        // All three collections are rebuilt together. m_NormalMatchesThisRank and
        // m_TeamIdsThisRank are appended in the same order, so one index addresses the same match
        // in both.
        m_TeamIdsThisRank.Clear();
        m_StagesByNormalMatchId.Clear();
        // Called with the current group id. The order it returns sets the order of both lists and
        // of the team ids handed to SelectTeam.
        foreach (DataBase.NormalMatchData match in DataBase.NormalMatches.GetDatasByRank(currentNormalMatchGroupId))
        {
            Debug.Log("## CallbackMessageNormalMatchGetSuccess : foreach(match) = " + match.normal_match_id);

            DataBase.NormalMatchTeamData matchTeam = DataBase.NormalMatchTeams.Get(match.normal_match_team_id);
            m_NormalMatchesThisRank.Add(match);
            m_TeamIdsThisRank.Add(matchTeam.original_team_id);

            // 対象ランクに所属するNormalMatch分stageの土台を生成する
            GameObject stage = Instantiate(m_StagePrefab) as GameObject;
            // The stage is reparented and reset to zero local position and unit scale, so it sits
            // at the parent's origin.
            stage.transform.parent = m_StageParent.transform;
            stage.transform.localPosition = Vector3.zero;
            stage.transform.localScale = Vector3.one;
            // MatchIdとstageのインスタンスを関連付ける
            NormalMatchStage component = stage.GetComponent<NormalMatchStage>();
            // Later loops look stages up by match id through this map.
            m_StagesByNormalMatchId[match.normal_match_id] = component;

            component.Init(match.normal_match_id);
			// Only matches with unlock_id 0 start unlocked. Others are unlocked below, either when
			// they are cleared or when the match leading to them is cleared.
			if (match.unlock_id == 0)
            {
                component.UnlockedFlag = true;
            }

            // 対象 matches のリワードを取得する
            var awardList = DataBase.NormalMatchAwards.GetAwardList(match.normal_match_id);
            if (awardList != null)
            {
                // Every award entry with a non-zero player_id across the rank adds one to
                // playerCount, which becomes the maximum shown beside the award progress.
                foreach (DataBase.NormalMatchAwardData award in awardList)
                {
                    // 選手の褒賞を数える
                    if (award.player_id != 0)
                    {
                        playerCount++;
                    }
                }
            }

        }

        // クリア済みのステージ情報を反映する
        int clearCount = 0;      // 今回は実クリア総数
        // Each cleared match in the response is marked unlocked and cleared, adds one to
        // clearCount, and unlocks its next stage. Matches outside this rank are skipped by the
        // ContainsKey check.
        if (msg.Matches != null)
        {
            foreach (Network.UserNormalMatchData userMatch in msg.Matches)
            {
                Debug.Log("## CallbackMessageNormalMatchGetSuccess : foreach(userMatch) = " + userMatch.normal_match_id);

                bool clearedFlag = (userMatch.complete_flg == 1) ? true : false;

                // NoramlMatch Group masterで取得した match_group_id に含まれるマッチ情報を更新する
                if (m_StagesByNormalMatchId.ContainsKey(userMatch.normal_match_id))
                {
                    NormalMatchStage stage = m_StagesByNormalMatchId[userMatch.normal_match_id];

                    // クリアされていた場合は関連する情報を更新
                    if (clearedFlag)
                    {
                        stage.UnlockedFlag = true;
                        stage.ClearedFlag = true;
                        clearCount++;

                        Debug.Log("## CallbackMessageNormalMatchGetSuccess : Cleared! = " + userMatch.normal_match_id);

                        // 次のステージを解放する
                        DataBase.NormalMatchData matchMaster = DataBase.NormalMatches.Get(userMatch.normal_match_id);
                        NormalMatchStage nextStage;
                        // TryGetValue turns a next id of 0, or one outside this rank, into a
                        // no-op.
                        if(m_StagesByNormalMatchId.TryGetValue(matchMaster.next_normal_match_id, out nextStage))
                        {
                            nextStage.UnlockedFlag = true;

                            Debug.Log("## CallbackMessageNormalMatchGetSuccess : Unlocked! = " + nextStage.MatchMasterData.normal_match_id);
                        }
                    }
                }
            }
        }

        // Both OnClickTeamLogo overloads are passed, so the logo row can call either form.
        m_SelectTeam.InitAllTeam(m_TeamIdsThisRank, OnClickTeamLogo, OnClickTeamLogo);


        //====================================================
        // 選択中のチーム
        //====================================================
        bool selected = false;

        // アンロック済みで未クリアのステージを探し出してセレクトを合わせる
        foreach (var stage in m_StagesByNormalMatchId.Values)
        {
            // The first unlocked, uncleared stage in the map's value enumeration becomes the
            // selection. The Select call pairs each match with its list index so that index can be
            // passed to SetSelectedIndex.
            if (stage.UnlockedFlag && !stage.ClearedFlag)
            {
                var match = m_NormalMatchesThisRank.Select((v, i) => new { id = v.normal_match_id, index = i }).FirstOrDefault(x => x.id == stage.NormalMatchId);
                if (match != null)
                {
                    // セレクトを合わせる
                    m_SelectTeam.SetSelectedIndex(match.index);
                    selected = true;
                    break;
                }
            }
        }

        // S2IR等で敗北して帰ってきた場合に前回のセレクトを引き継ぐことになるがスクロールビューも引き継がれているのでそのまま使う
        if (!selected && m_LastSelectedMatchId > 0)
        {
            // Falls back to the match started last, if it is in this rank. If neither search
            // matches, SetSelectedIndex is not called and SelectTeam's current selection is used.
            var match = m_NormalMatchesThisRank.Select((v, i) => new { id = v.normal_match_id, index = i }).FirstOrDefault(x => x.id == m_LastSelectedMatchId);
            if (match != null)
            {
                m_SelectTeam.SetSelectedIndex(match.index);
                selected = true;
            }
        }

        // S2IR等で敗北して帰ってきた場合以外は m_LastSelectedMatchId は無視する
        m_LastSelectedMatchId = -1;

        // 実際にゲームクリアした状態にあわせて色を切り替え変更する
        List<GameObject> teamLogoList = m_SelectTeam.GetTeamLogoList();
        // Each logo's TeamId is mapped back to a list index through m_TeamIdsThisRank, then to its
        // match and stage, so every logo shows the cleared and unlocked state of its own stage.
        foreach (var obj in teamLogoList)
        {
            var component = obj.GetComponent<NormalMatchTeamLogoButton>();
            if (component != null)
            {
                int teamId = component.TeamId;
                int index = m_TeamIdsThisRank.IndexOf(teamId);
                int normalMatchId = m_NormalMatchesThisRank[index].normal_match_id;
                NormalMatchStage stage = m_StagesByNormalMatchId[normalMatchId];

                // ステージ情報に従ってボタンの色味を分ける
                component.SetClearedFlag(stage.ClearedFlag);
                component.SetUnlockedFlag(stage.UnlockedFlag);
            }
        }

        // クリアの割合を表示する
        m_StageClearProgressLabel.text = (clearCount * 100 / m_NormalMatchesThisRank.Count).ToString();

        // プレイヤー獲得状況
        int playerAwardsCount = 0;
        // The award count from the response is shown only when the first returned match belongs to
        // the rank on display; otherwise 0 is shown. The rank comes from the group of that first
        // entry.
        if (msg.Matches != null)
        {
            // 現在選択されているマッチのランクを取得する
            var normalMatches = DataBase.NormalMatches.Get(msg.Matches.First().normal_match_id);
            var normalMatchGroup = DataBase.NormalMatchGroups.Get(normalMatches.normal_match_group_id);

            if (normalMatchGroup.rank == m_CurrentRank)
            {
                playerAwardsCount = msg.UserPlayerAwardCount;
            }
            else
            {
                playerAwardsCount = 0;
            }
        }
            
        m_AwardCompleteProgressLabel.text = playerAwardsCount.ToString();
        // The max label formats the localized text with playerCount as its first format argument.
        m_AwardCompleteProgressMaxLabel.text =String.Format(DataBase.TextResources.Change("USA_MATCH_MAX_GET_PLAYER"), playerCount);
        Debug.Log("### PlayerAwards " + msg.UserPlayerAwardCount + " / " + msg.TotalPlayerAwardCount + "(" + playerCount + ")" );


        // 色味の情報を再適用する
        OnChangedMatch(m_SelectTeam.GetSelectedTeamId());

        // 新ランクが解放した際にはポップアップを出して知らせる
        if (m_InitialGetAPI && scene.NormalMatchWin && m_ReserveNewRankOpen)
        {
            // The new-rank popup appears only for the Setup request after a win that reserved a
            // new rank. A manual rank change never shows it, because m_InitialGetAPI is false
            // then.
            SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DataBase.TextResources.Change("USA_MATCH_NEW_RANK_OPEN"), () => {
                SimpleDialogManager.Instance.Exit();
            });
        }

        // These one-shot flags are cleared after every successful fetch, so a reservation is
        // honoured only by the first fetch after the match.
        scene.NormalMatchWin = false;
        m_ReserveNewRankOpen = false;
        m_ReserveNewStageOpen = false;
        // These saved statics let the next Setup return to this rank, unless the master limit rank
        // grows in the meantime.
        m_LastSelectedRank = m_CurrentRank;
        m_LastLimitRank = DataBase.NormalMatchGroups.GetLimitRank();
        m_InitialGetAPI = false;
        // Clearing busy last ends the wait loop in Setup and re-enables input.
        m_IsBusy = false;

        Debug.Log("現在表示中のランクは " + m_CurrentRank + "( / " + m_SelectableMaxRank + ")です");

        return true;
    }

    /// <summary>
    /// Clears busy and the initial flag so that Setup's loop ends and input works again. The
    /// collections, stages and static state from before the request are left as they were.
    /// </summary>
    public bool CallbackMessageNormalMatchGetError(Network.Message message, Network.ErrorType error, Network.StatusCode status)
    {
        m_IsBusy = false;
        m_InitialGetAPI = false;

        Debug.LogWarning("MessageNormalMatchGet error occured : " + error + " / " + status);

        return false;
    }


    /// <summary>
    /// Cross-fades the red and blue layers by conference id: 1 shows blue, 2 shows red, and any
    /// other id starts no tween.
    /// </summary>
    private void ChangeConferenceColor(int conferenceId)
    {
        switch (conferenceId)
        {
            case 1:
                // 赤背景を消す
                TweenAlpha.Begin(m_RedGradation.gameObject, BG_GRADATION_TIME, 0);
                // 青背景を透過させる
                TweenAlpha.Begin(m_BlueGradation.gameObject, BG_GRADATION_TIME, BG_GRADATION_ALPHA);
                break;
            case 2:
                // 赤背景を透過させる
                TweenAlpha.Begin(m_RedGradation.gameObject, BG_GRADATION_TIME, BG_GRADATION_ALPHA);
                // 青背景を消す
                TweenAlpha.Begin(m_BlueGradation.gameObject, BG_GRADATION_TIME, 0);
                break;
        }
    }

    /// <summary>
    /// 相手のユーザー情報の設定
    /// </summary>
    private void SetOppUserData(DataBase.NormalMatchTeamData _team)
    {
        // Builds a fixed opponent profile: the team's display name from its original_team_id,
        // level 1, a zeroed record and user_id 1.
        var uData = new Network.OpponentUserData()
        {
            user_id = 1,
            nickname = DataBase.OriginalTeamNames.Change(_team.original_team_id),
            level = 1,
            win = 0,
            lose = 0,
            goal_diff = 0,
            rank = 0,
            original_team_id = _team.original_team_id
        };
        Singleton<GameStateManager>.Instance.OpponentUser = uData;
    }

    /// <summary>
    /// 相手選手の初期化
    /// IDで個性の選手を設定しているので、ユーザに関する要素( userplayerのID等 )は通常試合で使用しているものから進める
    /// </summary>
    private void SetOppUserPlayers(DataBase.NormalMatchData _match, DataBase.NormalMatchTeamData _team)
    {
        // Builds the opponent roster. The five starters are always added, then each bench slot
        // whose player id is non-zero. Starters get user_player_id 1 to 5 and bench slots 6 to 10.
        // Example: a team with only bench1 and bench3 set gets ids 6 and 8, and the list holds
        // seven entries.
        var pList = new List<Network.UserPlayerData>();
        Network.UserPlayerData p = null;
        DataBase.NormalMatchPlayerData nPlayer = null;

        p = new Network.UserPlayerData();
        nPlayer = DataBase.NormalMatchPlayers.Get(_team.normal_match_player_id1);
        p.user_player_id = 1;
        p.player_id = nPlayer.player_id;
        p.level = nPlayer.level;
        p.rarity_id = nPlayer.rarity_id;
        // スキル設定フラグが立っていればスキルの設定を行います
        if (_match.skill_flg != 0)
        {
            // Skills are copied only when the match's skill_flg is non-zero. Otherwise the skill
            // ids keep their defaults.
            p.skill_id1 = nPlayer.skill_id1;
            p.skill_id2 = nPlayer.skill_id2;
            p.skill_id3 = nPlayer.skill_id3;
        }
        pList.Add(p);

        p = new Network.UserPlayerData();
        nPlayer = DataBase.NormalMatchPlayers.Get(_team.normal_match_player_id2);
        p.user_player_id = 2;
        p.player_id = nPlayer.player_id;
        p.level = nPlayer.level;
        p.rarity_id = nPlayer.rarity_id;
        // スキル設定フラグが立っていればスキルの設定を行います
        if (_match.skill_flg != 0)
        {
            p.skill_id1 = nPlayer.skill_id1;
            p.skill_id2 = nPlayer.skill_id2;
            p.skill_id3 = nPlayer.skill_id3;
        }
        pList.Add(p);

        p = new Network.UserPlayerData();
        nPlayer = DataBase.NormalMatchPlayers.Get(_team.normal_match_player_id3);
        p.user_player_id = 3;
        p.player_id = nPlayer.player_id;
        p.level = nPlayer.level;
        p.rarity_id = nPlayer.rarity_id;
        // スキル設定フラグが立っていればスキルの設定を行います
        if (_match.skill_flg != 0)
        {
            p.skill_id1 = nPlayer.skill_id1;
            p.skill_id2 = nPlayer.skill_id2;
            p.skill_id3 = nPlayer.skill_id3;
        }
        pList.Add(p);

        p = new Network.UserPlayerData();
        nPlayer = DataBase.NormalMatchPlayers.Get(_team.normal_match_player_id4);
        p.user_player_id = 4;
        p.player_id = nPlayer.player_id;
        p.level = nPlayer.level;
        p.rarity_id = nPlayer.rarity_id;
        // スキル設定フラグが立っていればスキルの設定を行います
        if (_match.skill_flg != 0)
        {
            p.skill_id1 = nPlayer.skill_id1;
            p.skill_id2 = nPlayer.skill_id2;
            p.skill_id3 = nPlayer.skill_id3;
        }
        pList.Add(p);

        p = new Network.UserPlayerData();
        nPlayer = DataBase.NormalMatchPlayers.Get(_team.normal_match_player_id5);
        p.user_player_id = 5;
        p.player_id = nPlayer.player_id;
        p.level = nPlayer.level;
        p.rarity_id = nPlayer.rarity_id;
        // スキル設定フラグが立っていればスキルの設定を行います
        if (_match.skill_flg != 0)
        {
            p.skill_id1 = nPlayer.skill_id1;
            p.skill_id2 = nPlayer.skill_id2;
            p.skill_id3 = nPlayer.skill_id3;
        }
        pList.Add(p);

        // Bench slots are optional. A zero id skips the slot without shifting the numbering of
        // later slots.
        if (_team.normal_match_player_id_bench1 != 0)
        {
            p = new Network.UserPlayerData();
            nPlayer = DataBase.NormalMatchPlayers.Get(_team.normal_match_player_id_bench1);
            p.user_player_id = 6;
            p.player_id = nPlayer.player_id;
            p.level = nPlayer.level;
            p.rarity_id = nPlayer.rarity_id;
            // スキル設定フラグが立っていればスキルの設定を行います
            if (_match.skill_flg != 0)
            {
                p.skill_id1 = nPlayer.skill_id1;
                p.skill_id2 = nPlayer.skill_id2;
                p.skill_id3 = nPlayer.skill_id3;
            }
            pList.Add(p);
        }

        if (_team.normal_match_player_id_bench2 != 0)
        {
            p = new Network.UserPlayerData();
            nPlayer = DataBase.NormalMatchPlayers.Get(_team.normal_match_player_id_bench2);
            p.user_player_id = 7;
            p.player_id = nPlayer.player_id;
            p.level = nPlayer.level;
            p.rarity_id = nPlayer.rarity_id;
            // スキル設定フラグが立っていればスキルの設定を行います
            if (_match.skill_flg != 0)
            {
                p.skill_id1 = nPlayer.skill_id1;
                p.skill_id2 = nPlayer.skill_id2;
                p.skill_id3 = nPlayer.skill_id3;
            }
            pList.Add(p);
        }

        if (_team.normal_match_player_id_bench3 != 0)
        {
            p = new Network.UserPlayerData();
            nPlayer = DataBase.NormalMatchPlayers.Get(_team.normal_match_player_id_bench3);
            p.user_player_id = 8;
            p.player_id = nPlayer.player_id;
            p.level = nPlayer.level;
            p.rarity_id = nPlayer.rarity_id;
            // スキル設定フラグが立っていればスキルの設定を行います
            if (_match.skill_flg != 0)
            {
                p.skill_id1 = nPlayer.skill_id1;
                p.skill_id2 = nPlayer.skill_id2;
                p.skill_id3 = nPlayer.skill_id3;
            }
            pList.Add(p);
        }
        if (_team.normal_match_player_id_bench4 != 0)
        {
            p = new Network.UserPlayerData();
            nPlayer = DataBase.NormalMatchPlayers.Get(_team.normal_match_player_id_bench4);
            p.user_player_id = 9;
            p.player_id = nPlayer.player_id;
            p.level = nPlayer.level;
            p.rarity_id = nPlayer.rarity_id;
            // スキル設定フラグが立っていればスキルの設定を行います
            if (_match.skill_flg != 0)
            {
                p.skill_id1 = nPlayer.skill_id1;
                p.skill_id2 = nPlayer.skill_id2;
                p.skill_id3 = nPlayer.skill_id3;
            }
            pList.Add(p);
        }
        if (_team.normal_match_player_id_bench5 != 0)
        {
            p = new Network.UserPlayerData();
            nPlayer = DataBase.NormalMatchPlayers.Get(_team.normal_match_player_id_bench5);
            p.user_player_id = 10;
            p.player_id = nPlayer.player_id;
            p.level = nPlayer.level;
            p.rarity_id = nPlayer.rarity_id;
            // スキル設定フラグが立っていればスキルの設定を行います
            if (_match.skill_flg != 0)
            {
                p.skill_id1 = nPlayer.skill_id1;
                p.skill_id2 = nPlayer.skill_id2;
                p.skill_id3 = nPlayer.skill_id3;
            }
            pList.Add(p);
        }

        // SetOpponentTeam reads this list right after this call, so it must be stored before the
        // lineup is built.
        Singleton<GameStateManager>.Instance.OpponentPlayers = pList;
    }

    /// <summary>
    /// 戦術情報の設定
    /// </summary>
    private void SetOpponentTeam(int _tacticsId)
    {
        // Fills the lineup from OpponentPlayers in list order: the first five entries become
        // starters and later entries fill bench slots in turn. Example with bench1 and bench3 set:
        // the seventh entry holds user_player_id 8 but lands in user_player_id_bench2, because
        // list position, not id, picks the slot.
        var oppTeam = new Network.OpponentTeamData();
        oppTeam.tactics_id = _tacticsId;

        int i = 1;
        foreach (var p in Singleton<GameStateManager>.Instance.OpponentPlayers)
        {
            switch (i)
            {
                case 1:
                    oppTeam.user_player_id1 = p.user_player_id;
                    break;
                case 2:
                    oppTeam.user_player_id2 = p.user_player_id;
                    break;
                case 3:
                    oppTeam.user_player_id3 = p.user_player_id;
                    break;
                case 4:
                    oppTeam.user_player_id4 = p.user_player_id;
                    break;
                case 5:
                    oppTeam.user_player_id5 = p.user_player_id;
                    break;
                case 6:
                    oppTeam.user_player_id_bench1 = p.user_player_id;
                    break;
                case 7:
                    oppTeam.user_player_id_bench2 = p.user_player_id;
                    break;
                case 8:
                    oppTeam.user_player_id_bench3 = p.user_player_id;
                    break;
                case 9:
                    oppTeam.user_player_id_bench4 = p.user_player_id;
                    break;
                case 10:
                    oppTeam.user_player_id_bench5 = p.user_player_id;
                    break;
            }
            i++;
        }
        // Unfilled bench fields keep the defaults of the new OpponentTeamData.
        Singleton<GameStateManager>.Instance.OpponentTeam = oppTeam;
    }
}
