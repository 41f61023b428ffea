/*
 * Runs the simulated match one quarter at a time and keeps all of its running state in static
 * fields. InitGame loads the per-quarter attack counts and the decision constants, and Clear
 * resets scores, lists and the GameStateManager copies. Each Game call decides the quarter's set
 * plays through SetPlayDecision, decides whether the match ends, and marks clutch-time and preview
 * plays. It then writes scores to GameStateManager, archives the quarter's plays into
 * GameStateManager.MatchDatas and advances m_Quarter. The two scene-selection methods choose which
 * recorded plays get isPreview set, using ChoiceOwnerMatchData and RemoveSelectedDatas, and
 * m_SelectedSceneIds carries chosen scene IDs across quarters so they are not chosen again.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDecisions;
using Network;
using System.Linq;


namespace GameDecisions
{
    /// <summary>
    /// Every member is static, so only one match's state exists at a time and every caller shares
    /// it.
    /// </summary>
    public class GameDecision
    {
        public const int LAST_ACTION_NAME_PASS      = 500;
        public const int LAST_ACTION_NAME_PASSCUT   = 501;
        public const int LAST_ACTION_NAME_DRIBBLE   = 502;
        public const int LAST_ACTION_NAME_STEAL     = 503;
        public const int LAST_ACTION_NAME_BLOCK     = 504;
        public const int LAST_ACTION_NAME_COUNTER   = 505;
        public const int LAST_ACTION_NAME_TO        = 506;
        public const int LAST_ACTION_NAME_REBOUND   = 507;
        public const int LAST_ACTION_NAME_FREETHROW = 508;

        // クォーター中の攻撃数（固定値）
        static private string[] m_QuarterKeyName = { "1QUARTER_ATTACK_NUM",
                                                     "2QUARTER_ATTACK_NUM",
                                                     "3QUARTER_ATTACK_NUM",
                                                     "4QUARTER_ATTACK_NUM",
                                                     "OVER_TIME_ATTACK_NUM" };
        /// <summary>
        /// Attack count per quarter, filled by InitGame from the key at the same index of
        /// m_QuarterKeyName and read as m_QuarterAtackNum[(int)m_Quarter], so the key order must
        /// follow the QuarterType order; SetPlayDecision runs twice this many set plays in a
        /// quarter.
        /// </summary>
        static public int[] m_QuarterAtackNum = new int[5];

        static public Network.CheatLogData.MatchType matchType;

        /// <summary>
        /// Game advances this by one after each non-final quarter, and Clear resets it to Q1.
        /// </summary>
        static public StateTypes.QuarterType m_Quarter = StateTypes.QuarterType.Q1;       // クォーター情報

        /// <summary>
        /// Running totals changed by ScoreUpdate and by the overtime extra play; Game copies them
        /// into GameStateManager at the end of each quarter.
        /// </summary>
        static public int m_UserScore;                              // ユーザースコア
        static public int m_OpponentScore;                          // 相手スコア

        /// <summary>
        /// Game sets this once the final quarter ends; EndGameCheck reads it, and Clear or
        /// ClearEndFlg resets it.
        /// </summary>
        private static bool m_EndFlg = false;                       // 終了フラグ

        // 試合進行データ（デバッグプレイ表示用データ）
        static public List<MatchData>        m_MatchData        = new List<MatchData>();        // 対戦データリスト
        /// <summary>
        /// m_MatchData above holds only the current quarter's plays, because Game copies it into
        /// GameStateManager.MatchDatas and then empties it; these invocation lists are seeded with
        /// team data by SetPlayDecision and also emptied at each quarter's end.
        /// </summary>
        static public List<SkillInvocation>  m_UserInvocation   = new List<SkillInvocation>();  // ユーザースキル発動データリスト
        static public List<SkillInvocation>  m_OpponentInvocation = new List<SkillInvocation>();  // 相手スキル発動データリスト
        /// <summary>
        /// Scene IDs already chosen for preview by SetPreviewMatchDatas; only Clear empties this
        /// list, so RemoveSelectedDatas keeps excluding those scenes in later quarters of the same
        /// match.
        /// </summary>
        static public List<int>              m_SelectedSceneIds = new List<int>();

        /// <summary>
        /// Clear resets these to zero, and Game also resets them at the start of every quarter.
        /// </summary>
        static public int                    m_UserTotalPowUpValue = 0;           // ユーザーパワーアップ値
        static public int                    m_OpponentTotalPowUpValue = 0;       // 相手パワーアップ値
        /// <summary>
        /// When true, SetAllSkipCT overrides the closing action and draws a random cut-scene type
        /// for clutch-time plays; Clear resets it to false.
        /// </summary>
        static public bool m_isAllSkip = false;

        ////////////////////////////////////////////////////////////////////////////////////
        // 初期化
        ////////////////////////////////////////////////////////////////////////////////////

        // 試合データの取得からデータ初期化を実行(試合開始時)
        static public void Clear()
        {
            // Resets the whole match: the cheat record, scores, quarter, per-quarter lists,
            // utility classes and the GameStateManager copies. It leaves m_QuarterAtackNum alone
            // and only clears GameStateManager lists that already exist, so InitGame is the step
            // that creates MatchDatas.
            Singleton<GameStateManager>.Instance.UserCheat.MatchClear();

            m_UserScore     = 0;
            m_OpponentScore = 0;
            m_Quarter       = StateTypes.QuarterType.Q1;

            m_MatchData.Clear();
            m_UserInvocation.Clear();
            m_OpponentInvocation.Clear();

            m_UserTotalPowUpValue = 0;
            m_OpponentTotalPowUpValue = 0;

            m_EndFlg    = false;
            m_isAllSkip = false;

            m_SelectedSceneIds.Clear();

            GameDecisionUtillity.Clear();

            // Blanks the hash of the decision constants that InitGame stores.
            Singleton<GameStateManager>.Instance.UserCheat.GameDecisionUtilityHash = string.Empty;

            GamePlayerUtillity.Clear();

            // Singleton格納する変数の初期化
            Singleton<GameStateManager>.Instance.UserScore                      = 0;
            Singleton<GameStateManager>.Instance.OpponentScore                  = 0;
            Singleton<GameStateManager>.Instance.CurrentQuaterNumber            = 0;

            // Both quarter-point arrays are cleared up to UserQuarterPoint's length, so
            // OpponentQuarterPoint must be at least as long.
            for ( var i = 0; i < Singleton<GameStateManager>.Instance.UserQuarterPoint.Length ; ++i )
            {
                Singleton<GameStateManager>.Instance.UserQuarterPoint[i] = 0;
                Singleton<GameStateManager>.Instance.OpponentQuarterPoint[i] = 0;
            }

            // Each list is null-checked so Clear can run before anything has created it; a list
            // that is null stays null.
            if (Singleton<GameStateManager>.Instance.SceneMatchData != null)
            {
                Singleton<GameStateManager>.Instance.SceneMatchData.Clear();
            }

            if ( Singleton<GameStateManager>.Instance.SceneIds != null )
            {
                Singleton<GameStateManager>.Instance.SceneIds.Clear();
            }

            if ( Singleton<GameStateManager>.Instance.Stats != null )
            {
                Singleton<GameStateManager>.Instance.Stats.Clear();
            }

            if ( Singleton<GameStateManager>.Instance.OpponentStats != null )
            {
                Singleton<GameStateManager>.Instance.OpponentStats.Clear();
            }

            if ( Singleton<GameStateManager>.Instance.MatchDatas != null )
            { 
                Singleton<GameStateManager>.Instance.MatchDatas.Clear();
            }
        }

        // デバッグ用試合開始時初期化
        static public void InitGame()
        {
            // Creates the archive list that SetMatchDatas and SetPreviewMatchDatas append to, and
            // keeps an existing one.
            if ( Singleton<GameStateManager>.Instance.MatchDatas == null )
            {
                Singleton<GameStateManager>.Instance.MatchDatas = new List<List<MatchData>>();
            }

            // 定数を取得（クォーター毎の攻撃数）
            for ( var i = 0 ; i < m_QuarterAtackNum.Length ; ++i )
            {
                // Loads one attack count per slot; going by the key list, the fifth slot is
                // overtime.
                m_QuarterAtackNum[i] = DataBase.GameConstants.Get( m_QuarterKeyName[i] ).intValue;
            }


            Singleton<GameStateManager>.Instance.UserCheat.MatchClear();

            GameDecisionUtillity.InitDecisionConstant();

            // The decision constants are turned into one string and passed through the MD5
            // encoder, so the cheat record holds a digest of the constants this match is computed
            // with.
            var utilHash     = GameDecisionUtillity.GetStringValue();
            var encryptedHash = Encoders.MD5Encoder.Encrypt( utilHash );
            Singleton<GameStateManager>.Instance.UserCheat.GameDecisionUtilityHash = encryptedHash;

            // Player data is set up here, and Game calls InitGamePlayerUtillity again at the start
            // of every quarter.
            GamePlayerUtillity.InitGameData();

            GamePlayerUtillity.InitGamePlayerUtillity();

            StatsUtillity.InitStatsData();
        }

        ////////////////////////////////////////////////////////////////////////////////////
        // 試合
        ////////////////////////////////////////////////////////////////////////////////////
         // 試合処理
        static public void Game( System.Action _startCallback = null, System.Action _endCallback = null )
        {
            // Scores before the quarter; the difference after the quarter gives the quarter's
            // points. For example, 40 before and 62 after stores 22 for the user.
            var oldUserScore = m_UserScore;
            var oldOppScore  = m_OpponentScore;

            // Per-quarter player state and power-up totals are reset before the players are
            // recorded for the cheat check and before any set play runs.
            GamePlayerUtillity.InitGamePlayerUtillity();
            m_UserTotalPowUpValue = 0;
            m_OpponentTotalPowUpValue = 0;

            // チート判定のために選手情報を記録する
            Singleton<GameStateManager>.Instance.UserCheat.RecordCheatPlayers( GamePlayerUtillity.m_UserTeamPlayers, GamePlayerUtillity.m_OpponentTeamPlayers, (int)m_Quarter );

            // The optional start callback runs just before the quarter's set plays are decided.
            if (_startCallback != null)
            {
                _startCallback(); // セットプレイ開始前O監督スキル発動開始のデリゲート
            }
            // Decides every set play of the quarter; the log right after it shows the resulting
            // scores.
            SetPlayDecision();

            DebugWindowMatchLogic.Log("ユーザー " + m_UserScore + "点 : 相手 " + m_OpponentScore + "点");


            // 試合終了判定
            if ( (m_Quarter == StateTypes.QuarterType.Q4 && m_UserScore != m_OpponentScore ) || ( m_Quarter == StateTypes.QuarterType.OverTime ))
            {
                // The match ends after Q4 only when the scores differ, and always ends after
                // overtime, so a tied Q4 leads into one overtime. For example, 80-80 after Q4
                // leaves m_EndFlg false, and m_Quarter moves to OverTime.
                m_EndFlg = true;
            }
            
            // 試合終了時にクラッチタイム判定
            if( m_EndFlg )
            {
                // Clutch time only applies when the user wins by at most this many points. With a
                // value of 5, a final score of 82-79 qualifies and 85-79 does not.
                var prm = DataBase.GameConstants.Get("CLUTCHTIME_POINT_DIFFERENCE").intValue;
                // 得点差が規定値以内ならラストデータをクラッチタイムに書き換え
                if (m_UserScore > m_OpponentScore)
                {
                    // MatchScene.IsDebugClutchTime forces the clutch path whatever the margin, but
                    // only while the user leads.
                    if (prm >= Mathf.Abs(m_UserScore - m_OpponentScore) || MatchScene.IsDebugClutchTime() )
                    {
                        
                        // Takes the latest non-free-throw play in which the user moved from level
                        // or behind to ahead, for example 78-79 before and 80-79 after.
                        var lastData = m_MatchData.LastOrDefault(n => n.OldUserPoint <= n.OldRaivalPoint && n.UserPoint > n.RaivalPoint && n.Score != StateTypes.ScoreType.FreeThrow);

                        if ( lastData == null )
                        {
                            // Without such a play, a non-free-throw play that raised the user's
                            // score is picked at random.
                            var userData = m_MatchData.Where(n => n.UserPoint > n.OldUserPoint && n.Score != StateTypes.ScoreType.FreeThrow);
                            var count = userData.Count();

                            if(count > 0)
                            {
                                lastData = userData.ElementAtOrDefault(UnityEngine.Random.Range(0, count - 1));
                            }
                        }

                        // クラッチタイムの書き換え
                        if (lastData != null)
                        {
                            // The chosen play becomes a clutch-time user offense that is always
                            // previewed and ends normally, whatever it was before.
                            lastData.isClutchTime = true;
                            lastData.isPreview = true;
                            lastData.UserAction = StateTypes.ActionType.Offense;
                            lastData.EndPlay = StateTypes.EndPlayType.Normal;

                            // Runs after the rewrite, so the all-skip override sees the play's
                            // final Point.
                            SetAllSkipCT( lastData );
                        }

                    }
                }

                // チュートリアル時大プレビュー再生発火
                if (Singleton<GameStateManager>.Instance.IsFinishTutorial == false)
                {
                    // While the tutorial is unfinished, the last play of the match is also forced
                    // into clutch preview whoever won; this reads the last entry of m_MatchData.
                    var lastData = m_MatchData[m_MatchData.Count - 1];
                    lastData.isClutchTime = true;
                    lastData.isPreview = true;
                }
            }
            // オーバータイム時に得点差がなかったら追加のプレイを入れる。
            if (m_Quarter == StateTypes.QuarterType.OverTime && m_UserScore == m_OpponentScore)
            {
                // A tied overtime gets one extra play appended in which the user always scores, so
                // the match cannot end level; m_EndFlg is already true at this point.
                MatchData matchData = new MatchData();
                // Continues the id sequence from the last play and marks the play with quarterNum
                // 5, which SetAllSkipCT uses to tell overtime apart.
                matchData.id = m_MatchData[m_MatchData.Count - 1].id + 1;
                matchData.quarterNum = 5;
                matchData.Tactics    = 0;
                // Unity's integer Random.Range excludes the upper bound, so the set play ID is 1
                // to 149; that set play's point value becomes the play's Point.
                matchData.SetPlayId  = UnityEngine.Random.Range( 1, 150 );
                matchData.SetPlayPoint  = DataBase.SetPlays.Get( matchData.SetPlayId ).point;
                matchData.MatchUpNum = DataBase.SetPlays.GetMatchUpCnt( matchData.SetPlayId );
                matchData.UserAction = StateTypes.ActionType.Offense;
                matchData.Result     = StateTypes.ResultType.User;
                matchData.Point      = (StateTypes.PointType)matchData.SetPlayPoint;
                matchData.Score      = StateTypes.ScoreType.Normal;

                matchData.EndPlay    = StateTypes.EndPlayType.Normal;

                // The scorer comes from the set play's match-up, the beaten player is the opponent
                // team's user_player_id5 slot, and the offense's closing action is the set play's
                // shoot type.
                matchData.pointPlayerId    = GamePlayerUtillity.GetDecisionUserPlayerId     ( matchData.SetPlayId, matchData.MatchUpNum, StateTypes.ActionType.Offense );
                matchData.defeatPlayerId   = Singleton<GameStateManager>.Instance.OpponentTeam.user_player_id5;
                matchData.offenseLastActionId   = DataBase.SetPlays.Get( matchData.SetPlayId ).shoot_type_id;
                matchData.defenseLastActionId   = 0;

                // The user's total grows by the set play's points before it is written to the
                // play, so UserPoint ends above RaivalPoint.
                m_UserScore          += (int)matchData.Point;
                matchData.UserPoint      = m_UserScore;
                matchData.RaivalPoint    = m_OpponentScore;
                // The old points come from the previous play, which holds the tied score going in.
                if ( m_MatchData.Count > 0 )
                {
                    matchData.OldUserPoint   = m_MatchData[m_MatchData.Count - 1].UserPoint;
                    matchData.OldRaivalPoint = m_MatchData[m_MatchData.Count - 1].RaivalPoint;
                }
                // The previous play is moved 4 earlier and the new play takes its old time; for
                // example, 30 becomes 26 and the extra play gets 30.
                m_MatchData[m_MatchData.Count - 1].time = m_MatchData[m_MatchData.Count - 1].time - 4f;
                matchData.time = m_MatchData[m_MatchData.Count - 1].time + 4f;

                // 大再生に無条件で選ばれる。
                matchData.isPreview    = true;
                matchData.isWatched    = false;
                matchData.isClutchTime = true;

                // Scene IDs come from the set play, and the skill, bonus and free-throw containers
                // start empty, so RemoveSelectedDatas and GameDataLog, which read Count and
                // iterate them, find empty lists.
                matchData.SceneID        = DataBase.SetPlays.Get( matchData.SetPlayId ).game_scene_id;
                matchData.SubSceneID     = DataBase.SetPlays.Get( matchData.SetPlayId ).game_scene_subId;
                matchData.SceneTypeID    = 0;
                matchData.UserPlayerSkills   = new List<SkillInvocation>();
                matchData.UserSkillBonus     = new BonusParameter();
                matchData.OpponentPlayerSkills = new List<SkillInvocation>();
                matchData.OpponentSkillBonus = new BonusParameter();
                matchData.FreeThrowIds   = new List<int>();
                matchData.TacticsBonus   = new BonusParameter();

                // スタッツ追加
                StatsUtillity.SetOffenseWinStats( matchData.pointPlayerId
                    , GamePlayerUtillity.GetDecisionUserPlayerId( matchData.SetPlayId, matchData.MatchUpNum - 1, StateTypes.ActionType.Offense )
                    , matchData.Point
                    , StateTypes.ActionType.Offense );

                // SetAllSkipCT takes its overtime branch here because quarterNum is 5.
                SetAllSkipCT( matchData );

                // Appended after SetAllSkipCT, so the play is already final when the preview
                // selection below reads it.
                m_MatchData.Add(matchData);
            }
            // Quarter points are stored at the current quarter's index before m_Quarter advances
            // further down.
            Singleton<GameStateManager>.Instance.UserQuarterPoint[ (int)m_Quarter ] = m_UserScore - oldUserScore;
            Singleton<GameStateManager>.Instance.OpponentQuarterPoint[ (int)m_Quarter ] = m_OpponentScore - oldOppScore;
            Singleton<GameStateManager>.Instance.UserScore = m_UserScore;
            Singleton<GameStateManager>.Instance.OpponentScore = m_OpponentScore;
            // MatchScore sums m_MatchData, so this call must come before SetMatchDatas or
            // SetPreviewMatchDatas archive and clear it; it then covers only this quarter's plays.
            Singleton<GameStateManager>.Instance.UserCheat.UpdateMatch( m_UserScore, m_OpponentScore, MatchScore( true ), MatchScore( false ),(int)m_Quarter);

            // Each side's stats receive the quarter's score change, again before the quarter
            // advances.
            StatsUtillity.SetUserPlayingTimeAndScoreDifference( Singleton<GameStateManager>.Instance.UserTeams.Value[0], m_UserScore - oldUserScore, m_Quarter );
            StatsUtillity.SetOpponentPlayingTimeAndScoreDifference( Singleton<GameStateManager>.Instance.OpponentTeam, m_OpponentScore - oldOppScore, m_Quarter );

            // A constant selects the scene-selection rule: 1 picks SetPreviewMatchDatas, and 0 or
            // any other value picks SetMatchDatas. Both read the GameStateManager scores written
            // just above, then archive and clear m_MatchData.
            var selType = DataBase.GameConstants.Get("MATCH_SCENE_SELECT_LOGIC_TYPE");

            switch(selType.intValue)
            {
            case 0:
                  SetMatchDatas();
                  break;
            case 1:
                  SetPreviewMatchDatas();
                  break;
            default:
                  SetMatchDatas();
                  break;
            }

            // The invocation lists are per quarter; SetPlayDecision seeds them again the next time
            // it runs.
            m_UserInvocation.Clear();
            m_OpponentInvocation.Clear();

            DebugWindowMatchLogic.Log(m_Quarter.ToString() + "終了疲労度回復");
            // Tiredness recovers between quarters, and also after the final quarter.
            GamePlayerUtillity.RecoveryTiredness();

            DebugWindowMatchLogic.Log("GameStateManager.Instance.MatchDatas.Count = " + Singleton<GameStateManager>.Instance.MatchDatas.Count);

            // 試合終了時のデリゲート処理
            if (_endCallback != null)
            {
                // The end callback sees the quarter already archived in MatchDatas while m_Quarter
                // is still unchanged.
                _endCallback();
            }

            // 次のクォーターへ
            if (!m_EndFlg)
            {
                // Only non-final quarters advance; after the final one, m_Quarter stays on the
                // last quarter played.
                m_Quarter += 1; // ここで自分と相手のクォーターへ情報加算する

                // Team data is rebuilt for the new quarter.
                TeamUtility.SetAllTeamData( m_Quarter , TeamUtility._UserTeamData , Singleton<GameStateManager>.Instance.OpponentTeam );
            }
        }
        static private void SetPlayDecision()
        {
            // Set plays alternate between user defense and user offense, starting with defense;
            // each Decision call receives the team pair and the action in force before the swap
            // below.
            var action  = StateTypes.ActionType.Defense;

            // ユーザー基準の対戦相手使用
            var oppTeam = GamePlayerUtillity.m_OppTeam;
            var myTeam  = GamePlayerUtillity.m_UserTeam;

            // 発動スキル配列にチーム情報をセットしておく
            Skill.InitSkillInvocation( m_UserInvocation, myTeam );
            Skill.InitSkillInvocation( m_OpponentInvocation, oppTeam );

            SetPlay setPlayData  = new SetPlay();

            DebugWindowMatchLogic.Log("<color=lime>================================QuarterNo" + m_Quarter + ">================================</color>");

            int SetPlayNo = 0;
            // Two set plays per attack count, so a count of 10 runs 20 set plays in the quarter,
            // 10 under each action; SetPlayNo numbers them from 1.
            for (int i = 0; i < m_QuarterAtackNum[(int)m_Quarter] * 2; i++)
            {
                SetPlayNo++;
                DebugWindowMatchLogic.Log("<color=lime>================================SetPlayNo" + SetPlayNo + ">================================</color>");
                setPlayData.Decision( oppTeam, myTeam, SetPlayNo, action);

                // After a user offense, the next call uses Defense with (m_OppTeam, m_UserTeam);
                // after a defense, it uses Offense with the pair reversed, so the first team
                // argument is m_UserTeam whenever the action is Offense.
                if (action == StateTypes.ActionType.Offense) // ユーザー攻撃時
                {
                    action  = StateTypes.ActionType.Defense;
                    // ユーザー基準の対戦相手に変更
                    oppTeam = GamePlayerUtillity.m_OppTeam;
                    myTeam  = GamePlayerUtillity.m_UserTeam;
                }
                else // ユーザー防御時
                {
                    action  = StateTypes.ActionType.Offense;
                    // ユーザー基準の対戦相手に変更
                    oppTeam = GamePlayerUtillity.m_UserTeam;
                    myTeam  = GamePlayerUtillity.m_OppTeam; 
                }
            }
        }

        // 試合シーンの取得
        static public void SetPreviewMatchDatas()
        {
            // From Q4 on, up to three plays are previewed. Each chosen SceneID is added to
            // m_SelectedSceneIds, so RemoveSelectedDatas drops every play with that scene on the
            // next pass.
            if ( m_Quarter >= GameDecisions.StateTypes.QuarterType.Q4 )
            {
                var i = 0;
                for (; i < 3; ++i)
                {
                    // Recomputed on each pass because the previous pass added a scene ID.
                    var selectableDatas = RemoveSelectedDatas( m_MatchData );
                    // First choice is the latest play in which one side's skills fired and that
                    // same side won, unless the play ended in free throws.
                    var lastData = selectableDatas.LastOrDefault( n => ((n.OpponentPlayerSkills.Count > 0 && n.Result == StateTypes.ResultType.Opponent) ||
                                                                           (n.UserPlayerSkills.Count > 0 && n.Result == StateTypes.ResultType.User))
                                                                           && n.EndPlay != StateTypes.EndPlayType.FreeThrow);

                  if (lastData == null)
                  {
                       // Second choice is the latest lead change: the user goes from behind to
                       // ahead, a non-tie becomes a tie, or the user goes from ahead to behind.
                       lastData = selectableDatas.LastOrDefault(n => (n.UserPoint > n.RaivalPoint && n.OldUserPoint < n.OldRaivalPoint)
                                                                               || (n.UserPoint == n.RaivalPoint && (n.OldUserPoint < n.OldRaivalPoint  || n.OldUserPoint > n.OldRaivalPoint))
                                                                               || (n.UserPoint < n.RaivalPoint && n.OldUserPoint > n.OldRaivalPoint));
                  }

                  if ( lastData == null )
                  {
                      // When no candidate is left, the passes end early; i then holds how many
                      // plays were chosen.
                      break;
                  }
                  
                  lastData.isPreview = true;

                  m_SelectedSceneIds.Add( lastData.SceneID ); 
                }

                // Only when the first pass found nothing is one play taken at random from the
                // leader's wins, or from all plays on a tie, preferring plays not yet excluded; if
                // every play is excluded, any play from that list may be picked.
                if(i == 0)
                {
                  List<MatchData> state;
                  if(Singleton<GameStateManager>.Instance.UserScore > Singleton<GameStateManager>.Instance.OpponentScore)
                  {
                     state = ChoiceOwnerMatchData( GameDecisions.StateTypes.OwnerType.User );
                  }
                  else if(Singleton<GameStateManager>.Instance.UserScore < Singleton<GameStateManager>.Instance.OpponentScore)
                  {
                     state = ChoiceOwnerMatchData( GameDecisions.StateTypes.OwnerType.Opponent );
                  }
                  else
                  {
                     state = m_MatchData;
                  }

                  if(state != null)
                  {
                      var selectableDatas = RemoveSelectedDatas( state );
                      if (selectableDatas.Count > 0)
                      {
                          int x = UnityEngine.Random.Range(0, selectableDatas.Count);
                          selectableDatas[x].isPreview = true;
                          m_SelectedSceneIds.Add( selectableDatas[x].SceneID );
                      }
                      else if (state.Count > 0)
                      {
                          int x = UnityEngine.Random.Range(0, state.Count);
                          state[x].isPreview = true;
                          m_SelectedSceneIds.Add( state[x].SceneID );
                      }
                  }
                }
            }
            else
            {
                // Before Q4, exactly one play is previewed. The same skill rule comes first, then
                // a random non-excluded win of the leading side (a tie counts toward the
                // opponent), then any play at all.
                var selectableDatas = RemoveSelectedDatas( m_MatchData );
                var lastData = selectableDatas.LastOrDefault(n => ((n.OpponentPlayerSkills.Count > 0 && n.Result == StateTypes.ResultType.Opponent) ||
                                                                          (n.UserPlayerSkills.Count > 0 && n.Result == StateTypes.ResultType.User))
                                                                          && n.EndPlay != StateTypes.EndPlayType.FreeThrow);

                if ( lastData == null )
                {
                    List<MatchData> state;

                    if(Singleton<GameStateManager>.Instance.UserScore > Singleton<GameStateManager>.Instance.OpponentScore)
                    {
                        state = RemoveSelectedDatas( ChoiceOwnerMatchData( GameDecisions.StateTypes.OwnerType.User ) );
                        
                    }
                    else
                    {
                        state = RemoveSelectedDatas( ChoiceOwnerMatchData( GameDecisions.StateTypes.OwnerType.Opponent ) );
                    }

                    if ( state.Count > 0 )
                    {
                        lastData        = state[UnityEngine.Random.Range(0, state.Count)];
                    }
                    else
                    {
                        // This last fallback ignores exclusions and indexes m_MatchData directly.
                        lastData = m_MatchData[UnityEngine.Random.Range(0,m_MatchData.Count)];
                    }
                }
                
                lastData.isPreview = true;

                m_SelectedSceneIds.Add( lastData.SceneID ); 
            }
            
            // A copy is archived so that clearing m_MatchData does not empty the stored quarter;
            // the MatchData objects themselves are shared, so the isPreview flags set above stay
            // visible in the archive.
            Singleton<GameStateManager>.Instance.MatchDatas.Add(new List<MatchData>(m_MatchData));
            m_MatchData.Clear();
        }
        
        static public void SetMatchDatas()
        {
            // co counts the plays marked by the Q4 scan, capped at three.
            var co = 0;
            if ( m_Quarter >= GameDecisions.StateTypes.QuarterType.Q4 )
            {
                // Scans backwards from the latest play and marks lead changes. For example, 70-72
                // before and 73-72 after marks a go-ahead, 70-72 to 72-72 marks an equaliser, and
                // 73-72 to 73-74 marks a lost lead.
                for ( var i = m_MatchData.Count - 1 ; i > -1 ; --i )
                {
                    DebugWindowMatchLogic.Log("i = " + i.ToString());
                    if ( m_MatchData[i].UserPoint > m_MatchData[i].RaivalPoint )       // 点差がリードになっている
                    {
                        if ( m_MatchData[i].OldUserPoint < m_MatchData[i].OldRaivalPoint )
                        {
                            m_MatchData[i].isPreview = true;
                            ++co;
                        }
                    }
                    else if ( m_MatchData[i].UserPoint == m_MatchData[i].RaivalPoint ) // 点差が同点
                    {
                        if ( m_MatchData[i].OldUserPoint < m_MatchData[i].OldRaivalPoint || m_MatchData[i].OldUserPoint > m_MatchData[i].OldRaivalPoint )
                        {
                            m_MatchData[i].isPreview = true;
                            ++co;
                        }

                    }
                    else // 点差が逆転されている
                    {
                        if ( m_MatchData[i].OldUserPoint > m_MatchData[i].OldRaivalPoint )
                        {
                            m_MatchData[i].isPreview = true;
                            ++co;
                        }
                    }
                    if(co >= 3)
                    {
                        break;
                    }
                }

                // Without any lead change, one play is picked at random from the leader's wins, or
                // from every play on a tie.
                if(co <= 0)
                { 
                    DebugWindowMatchLogic.Log("<color=red> 再生シーン　cnt == 0 </color>");
                    List<MatchData> candidatePlays;

                    if(Singleton<GameStateManager>.Instance.UserScore > Singleton<GameStateManager>.Instance.OpponentScore)
                    {
                        candidatePlays = ChoiceOwnerMatchData( GameDecisions.StateTypes.OwnerType.User );
                    }
                    else if(Singleton<GameStateManager>.Instance.UserScore < Singleton<GameStateManager>.Instance.OpponentScore)
                    {
                        candidatePlays = ChoiceOwnerMatchData( GameDecisions.StateTypes.OwnerType.Opponent );
                    }
                    else
                    {
                        candidatePlays  = m_MatchData ;
                    }
                    var num = UnityEngine.Random.Range(0, candidatePlays.Count);

                    if(candidatePlays != null && candidatePlays.Count > 0)
                    {
                        candidatePlays[num].isPreview = true;
                    }
                    
                }
            }
            else
            {
                // Before Q4, only one play is marked. If the user leads, it is the latest user win
                // in which UserPoint rose; if the user trails, a random opponent win; on a tie, or
                // when the chosen case finds nothing, a random play from the whole quarter.
                List<MatchData>  state;
                var ok = false;
                if(Singleton<GameStateManager>.Instance.UserScore > Singleton<GameStateManager>.Instance.OpponentScore)
                {
                    state = ChoiceOwnerMatchData( GameDecisions.StateTypes.OwnerType.User );
                    if (state.Count >= 1)
                    {
                        for (var i = state.Count - 1; i > -1; --i)
                        {
                            // A user win that left UserPoint unchanged is skipped here.
                            if (state[i].UserPoint > state[i].OldUserPoint)
                            {
                                state[i].isPreview = true;
                                ok = true;
                                break;
                            }
                        }
                    }
                }
                else if(Singleton<GameStateManager>.Instance.UserScore < Singleton<GameStateManager>.Instance.OpponentScore)
                {
                    state = ChoiceOwnerMatchData(GameDecisions.StateTypes.OwnerType.Opponent);
                    if(state.Count > 0)
                    {
                        state[UnityEngine.Random.Range(0, state.Count)].isPreview = true;
                        ok = true;
                    }
                }

                if(ok == false)
                {
                    m_MatchData[UnityEngine.Random.Range(0, m_MatchData.Count)].isPreview = true;
                    ok = true;
                }
            }
            
            // As in SetPreviewMatchDatas, the quarter is archived as a copy and m_MatchData is
            // emptied; this rule neither reads nor adds to m_SelectedSceneIds.
            Singleton<GameStateManager>.Instance.MatchDatas.Add(new List<MatchData>(m_MatchData));
            m_MatchData.Clear();
        }

        static void SetAllSkipCT( MatchData _lastData )
        {
            // Does nothing unless m_isAllSkip is set. Otherwise, the play's offense closing action
            // becomes 1 and a cut-scene type from 1 to 3 is drawn, since Range's upper bound is
            // exclusive.
            if ( m_isAllSkip == true )
            {
                _lastData.offenseLastActionId = 1;
                // Overtime plays, marked with quarterNum 5, store the draw in the overtime field;
                // both branches copy it into SelectedControllCutSceneTypeId, which the check below
                // reads.
                if ( _lastData.quarterNum != 5 )
                {
                    Singleton<GameStateManager>.Instance.SelectedCutSceneTypeId = UnityEngine.Random.Range( 1 , 4 );
                    Singleton<GameStateManager>.Instance.SelectedControllCutSceneTypeId = Singleton<GameStateManager>.Instance.SelectedCutSceneTypeId;
                }
                else
                {
                    Singleton<GameStateManager>.Instance.SelectedCutSceneTypeIdForOT = UnityEngine.Random.Range( 1, 4 );
                    Singleton<GameStateManager>.Instance.SelectedControllCutSceneTypeId = Singleton<GameStateManager>.Instance.SelectedCutSceneTypeIdForOT;
                }

                // A two-point play with cut-scene type 1 gets closing action 7 instead of 1.
                if ( _lastData.Point == StateTypes.PointType.Two
                  && Singleton<GameStateManager>.Instance.SelectedControllCutSceneTypeId == 1 )
                {
                    _lastData.offenseLastActionId = 7;
                }
            }
            
        }

        /// <summary>
        /// 点数変更
        /// </summary>
        /// <param name="_point">得点</param>
        /// <param name="_result">ユーザーorOpponent</param>
        static public void ScoreUpdate(StateTypes.PointType _point, StateTypes.ResultType _result)
        {
            // Non adds nothing. Any other point type adds its integer value, and any result other
            // than User is credited to the opponent.
            if (_point == StateTypes.PointType.Non)
            {
                return;
            }
            if (_result == StateTypes.ResultType.User)
            {
                m_UserScore += (int)_point;
            }
            else
            {
                m_OpponentScore += (int)_point;
            }
            DebugWindowMatchLogic.Log("ユーザー " + m_UserScore + "点 : 相手 " + m_OpponentScore + "点");
        }
        // 終了判定
        static public bool EndGameCheck ()
        {
            // True once Game has finished the final quarter.
            return m_EndFlg;
        }
        static public void ClearEndFlg ()
        {
            m_EndFlg = false;
        }
        static public StateTypes.QuarterType GetQuarterType()
        {
            return m_Quarter;
        }

        static private List<MatchData> ChoiceOwnerMatchData( StateTypes.OwnerType _owner )
        {
            // Builds a new list of this quarter's plays whose Result matches the owner; any owner
            // other than User selects Opponent results. The entries are the same MatchData
            // objects, so flags set on them also change m_MatchData.
            List<MatchData> out_data = new List<MatchData>();
            if ( _owner == StateTypes.OwnerType.User )
            {
                foreach ( var _data in m_MatchData )
                {
                    if ( _data.Result == StateTypes.ResultType.User )
                    {
                        out_data.Add( _data );
                    }
                }
            }
            else
            {
                foreach (var _data in m_MatchData)
                {
                    if (_data.Result == StateTypes.ResultType.Opponent)
                    {
                        out_data.Add(_data);
                    }
                }
            }
            return out_data;
        }
        
        static private List<MatchData> RemoveSelectedDatas(List<MatchData> _list)
        {
            // Keeps plays whose SceneID has not been chosen and drops plays in which a side's
            // skills fired but that side did not win; for example, a play with opponent skills and
            // Result User is excluded. Returns a new list and leaves _list unchanged.
            return _list.Where(n=> !m_SelectedSceneIds.Any(_SceneID => _SceneID == n.SceneID) 
                                && !(n.OpponentPlayerSkills.Count > 0 && n.Result != StateTypes.ResultType.Opponent)
                                && !(n.UserPlayerSkills.Count        > 0 && n.Result != StateTypes.ResultType.User)).ToList();
        }

        /// <summary>
        /// 試合データのログ出力
        /// </summary>
        static public void GameDataLog()
        {
            // Dumps m_MatchData, which holds only plays not yet archived, because Game empties it
            // at the end of each quarter.
            DebugWindowMatchLogic.Log("*********************対戦データ**********************");
            DebugWindowMatchLogic.Log("対戦データ数 : " + m_MatchData.Count);

            for (int i = 0; i < m_MatchData.Count; i++)
            {
                DebugWindowMatchLogic.Log("*********************" + m_MatchData[i].id + "**********************");
                DebugWindowMatchLogic.Log("クォーター : " + m_MatchData[i].quarterNum);
                DebugWindowMatchLogic.Log("No         : " + m_MatchData[i].id);
                DebugWindowMatchLogic.Log("戦術   　　    = " + m_MatchData[i].Tactics);
                DebugWindowMatchLogic.Log("SetPlayId      = " + m_MatchData[i].SetPlayId);
                DebugWindowMatchLogic.Log("成功率         = " + m_MatchData[i].SuccessRate.ToString("0.00"));
                DebugWindowMatchLogic.Log("-----");
                DebugWindowMatchLogic.Log("ユーザー攻守   = " + m_MatchData[i].UserAction);
                DebugWindowMatchLogic.Log("勝敗           = " + m_MatchData[i].Result);
                DebugWindowMatchLogic.Log("勝ち選手ID     = " + m_MatchData[i].pointPlayerId);
                DebugWindowMatchLogic.Log("負け選手ID     = " + m_MatchData[i].defeatPlayerId);
                DebugWindowMatchLogic.Log("点数   　　    = " + m_MatchData[i].Point);
                DebugWindowMatchLogic.Log("得点方法       = " + m_MatchData[i].Score);
                DebugWindowMatchLogic.Log("終了タイプ     = " + m_MatchData[i].EndPlay);

                DebugWindowMatchLogic.Log("二人だし？     = " + m_MatchData[i].CheckDoublePut());

                DebugWindowMatchLogic.Log("OF終了プレイ   = " + m_MatchData[i].offenseLastActionId);
                DebugWindowMatchLogic.Log("DF終了プレイ   = " + m_MatchData[i].defenseLastActionId);

                DebugWindowMatchLogic.Log("時間   　　    = " + m_MatchData[i].time);
                DebugWindowMatchLogic.Log("-----");
                DebugWindowMatchLogic.Log("再生フラグ     = " + m_MatchData[i].isPreview);
                DebugWindowMatchLogic.Log("再生シーンID   = " + m_MatchData[i].SceneID);
                DebugWindowMatchLogic.Log("サブシーンID   = " + m_MatchData[i].SubSceneID);
                DebugWindowMatchLogic.Log("シーンタイプ   = " + m_MatchData[i].SceneTypeID);
                DebugWindowMatchLogic.Log("クラッチタイム = " + m_MatchData[i].isClutchTime);
                DebugWindowMatchLogic.Log("-----");
                DebugWindowMatchLogic.Log("OldUserPoint   = " + m_MatchData[i].OldUserPoint);
                DebugWindowMatchLogic.Log("OldRaivalPoint = " + m_MatchData[i].OldRaivalPoint);
                DebugWindowMatchLogic.Log("UserPoint      = " + m_MatchData[i].UserPoint);
                DebugWindowMatchLogic.Log("RaivalPoint    = " + m_MatchData[i].RaivalPoint);

                DebugWindowMatchLogic.Log("--- ユーザー発動スキル ---");
                foreach ( var skill in m_MatchData[i].UserPlayerSkills )
                {
                    DebugWindowMatchLogic.Log("プレイヤー = " + skill.userPlayerID);
                    foreach ( int id in skill.skills )
                    {
                        DebugWindowMatchLogic.Log("発動スキル = " + id);
                    }
                }

                DebugWindowMatchLogic.Log("--- 相手発動スキル ---");
                foreach ( var skill in m_MatchData[i].OpponentPlayerSkills )
                {
                    DebugWindowMatchLogic.Log("プレイヤー = " + skill.userPlayerID);
                    foreach ( int id in skill.skills )
                    {
                        DebugWindowMatchLogic.Log("発動スキル = " + id);
                    }
                }

                // FreeThrowIds is null-checked, while the skill lists above are iterated directly.
                if ( null != m_MatchData[i].FreeThrowIds )
                {
                    DebugWindowMatchLogic.Log("--- フリースロー ---");
                    foreach ( int id in m_MatchData[i].FreeThrowIds )
                    {
                        DebugWindowMatchLogic.Log(id);
                    }
                }
            }
        }

        /// <summary>
        /// 発動スキルのログ出力
        /// </summary>
        static public void SkillInvocationLog()
        {
            // Shows the current quarter's invocation lists; Game clears them after each quarter.
            DebugWindowMatchLogic.Log("ユーザースキル発動リスト");
            foreach (var data in m_UserInvocation)
            {
                data.Log();
            }

            DebugWindowMatchLogic.Log("相手スキル発動リスト");
            foreach (var data in m_OpponentInvocation)
            {
                data.Log();
            }
        }

        /// <summary>
        /// クラッチタイムの取得
        /// </summary>
        static public int GetClutchTimeCount()
        {
            var co = false;
            // Looks only at the latest archived quarter and returns 1 if any play in it is clutch
            // time, 0 otherwise; MatchDatas must hold at least one quarter.
            List<MatchData> data = Singleton<GameStateManager>.Instance.MatchDatas[Singleton<GameStateManager>.Instance.MatchDatas.Count - 1];
            co = data.Any(n => n.isClutchTime);
            if(co == true)
            {
                return 1;
            }
            return 0;
        }

    
        static public int MatchScore(bool isOwn)
        {
            // Sums Point over m_MatchData by Result, so it covers only the current unarchived
            // quarter, and any result other than User counts for the opponent. For example, user
            // plays with Point values 2 and 3 and one opponent play worth 2 give 5 for isOwn true
            // and 2 for false.
            var u_score = 0;

            var o_score = 0;
            
            foreach ( MatchData data in m_MatchData )
            {
                if( data.Result == GameDecisions.StateTypes.ResultType.User )
                {
                    u_score += (int)data.Point;
                }
                else
                {
                    o_score += (int)data.Point;
                }
            }
        
            if(isOwn == true)
            {
                return u_score;
            }
            return o_score;
        }
    } // class GameDecision
}
