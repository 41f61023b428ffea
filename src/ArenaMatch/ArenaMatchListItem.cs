/*
 * Fills one row of the arena match list from either an opponent entry or a match-history entry,
 * and reports clicks back to the list and to the parent ArenaMatch. setUpListData picks the layout
 * by the data's runtime type, records it in ItemType and paints an alternating background. The two
 * setup methods toggle which widgets show, so the same row object can be refilled with either kind
 * of entry. Visibility is judged against the base panel through BackgroundUI, and the base class's
 * moveCheck decides on which frames that check runs.
 */
using UnityEngine;

namespace ArenaMatch
{
    /// <summary>
    /// 対戦の一覧の各項目です.
    /// </summary>
    public sealed class ArenaMatchListItem : CListBaseObj
    {
        /// <summary>
        /// Records which layout the row was last filled with: Main for opponent data, Result for
        /// history data.
        /// </summary>
        public enum ListItemType : int
        {
            Main = 0,
            Result = 1,
        }

        private ArenaMatch MatchObject;
        /// <summary>
        /// Looks up the ArenaMatch among this object's parents on first use and caches it, so later
        /// accesses reuse the same reference.
        /// </summary>
        public ArenaMatch Match
        {
            get
            {
                if (MatchObject == null)
                {
                    MatchObject = GetComponentInParent<ArenaMatch>();
                }

                return MatchObject;
            }
        }

        [Header("--- フレンド関連のレベル(自分以外) ---")]
        [SerializeField]
        private NumberToLabel UserLevelUI;

        [Header("--- ロゴアイコン ---")]
        [SerializeField]
        private UISprite LogoUI;

        [Header("--- 試合のボタン ---")]
        [SerializeField]
        private UIButton MatchButtonUI;

        [Header("--- 試合用 ボタンアニメーション ---")]
        [SerializeField]
        private TweenButtonCustom MatchButtonCustomUI;

        [Header("--- 戦績用ラベル ---")]
        [SerializeField] private UILabel RecordLabelUI;
        [SerializeField] private UILabel RecordWinLabelUI;
        [SerializeField] private UILabel RecordLoseLabelUI;

        [Header("--- 試合結果用 ---")]
        [SerializeField] private GameObject MatchResultObject;
        [SerializeField] private UILabel MatchResultLabelUI;
        
        [SerializeField]
        [Header("--- 選手総合力表示用ラベル ---")]
        private NumberToLabel UserTeamPowerLabelUI;

        [Header("--- リスト背景 ---")]
        [SerializeField] private UISprite BackgroundUI;

        [SerializeField]
        [Header("--- グループ表示オブジェクト ---")]
        private GameObject MatchGroupObject;

        [SerializeField]
        private UITexture MatchGroupTextureUI;

        /// <summary>
        /// Raised at the end of setUpListData and lowered again by the next Update, so it reads
        /// true only between a setup and the following frame.
        /// </summary>
        private bool IsSetupEnd = false;
        private sbyte MatchListType = 0;
        public ListItemType ItemType { get; private set; }

        protected void Start()
        {
            init();
        }
        protected void Update()
        {
            // Visibility is recomputed only on frames where the base class's moveCheck returns
            // true.
            if ( moveCheck() )
            {
                checkVisibilty();
            }
            if ( IsSetupEnd == true )
            {
                IsSetupEnd = false;
            }
        }
        void OnClick()
        {
            // A click on the row itself is forwarded to the list creator with this row's data
            // index.
            m_listCreator.itemClicked(ItemDataIndex);
        }
        protected void OnDestroy()
        {
            kill();
        }

        /// <summary>
        /// visibility状態に変化が必要かを確認＆セット
        /// </summary>
        public override bool verifyVisibility()
        {
            // The row counts as visible when the base panel reports its background sprite as
            // visible.
            return IsCheckViewportObjectInPanel();
        }

        /// <summary>
        /// ScrollBarをドラッグしているか
        /// </summary>
        public override void SetScrollBarTouch(bool in_isTouch)
        {
            m_isScrollBarTouch = in_isTouch;
        }

        public void OnMatchButtonClickMoment()
        {
            // Notifies the parent match screen at the moment the match button is pressed; match
            // preparation itself runs later, from the button tween's finish callback added in
            // SetupForMatchOpponentList.
            Match.OnMatchMoment(ItemDataIndex);
        }

        public override void setUpListData(object in_listOneData)
        {
            IsSetupEnd = false;
            // Opponent data is tried first, and any object that is not ArenaMatchOpponentData goes
            // to the else branch as history data.
            Network.ArenaMatchOpponentData listOneData = in_listOneData as Network.ArenaMatchOpponentData;
            if (listOneData != null)
            {
                SetupForMatchOpponentList(listOneData);
                ItemType = ListItemType.Main;
                IsSetupEnd = true;
            }
            else
            {
                Network.ArenaMatchHistoryData resultData = in_listOneData as Network.ArenaMatchHistoryData;
                SetupForMatchResult(resultData);
                ItemType = ListItemType.Result;
                IsSetupEnd = true;
            }
            // The background alternates by index: ItemDataIndex 0 gives (0 % 2) + 1 = 1 and the
            // sprite Table_bg01, and index 3 gives 2 and Table_bg02, with D2 padding to two
            // digits.
            BackgroundUI.spriteName = string.Format("Table_bg{0:D2}", (ItemDataIndex % 2) + 1);
        }

        /// <summary>
        /// 表示判定
        /// </summary>
        private bool IsCheckViewportObjectInPanel()
        {
            return m_basePanel.IsVisible(BackgroundUI);
        }

        /// <summary>
        /// 対戦相手のフォーマットでセットアップする
        /// </summary>
        private void SetupForMatchOpponentList(Network.ArenaMatchOpponentData in_opponentData)
        {
            m_baseLabel.text = in_opponentData.opponent_user_nickname;
            UserLevelUI.Number = in_opponentData.opponent_user_level;
            // Opponent rows hide the result block and show the grade group and the match button,
            // the reverse of SetupForMatchResult.
            MatchResultObject.SetActive(false);
            SetRecordText(in_opponentData.opponent_match_wins, in_opponentData.opponent_match_loses);
            SetMatchGroup(in_opponentData.opponent_user_grade_id);
            MatchGroupObject.SetActive(true);

            MatchButtonUI.gameObject.SetActive(true);
            // Match preparation starts only when the button's tween finishes, and is skipped while
            // the shortcut menu is open.
            EventDelegate.Add(MatchButtonCustomUI.onFinish, () =>
            {
                if (Singleton<GrandMenuManager>.Instance.IsShortcutMenuActive)
                {
                    return;
                }
    
                Match.OnMatchPreparation(ItemDataIndex);
            });
    
            // ロゴ
            LogoUI.spriteName = DataBase.OriginalTeams.Get(in_opponentData.opponent_user_team_id).team_logo_id;

            RecordLabelUI.alpha = 1.0f;

            // 総合力表示用
            UserTeamPowerLabelUI.Number = in_opponentData.opponent_user_team_power;
        }

        /// <summary>
        /// 履歴のフォーマットでセットアップする
        /// </summary>
        private void SetupForMatchResult(Network.ArenaMatchHistoryData in_matchHistory)
        {
            m_baseLabel.text = in_matchHistory.opponent_user_nickname;
            UserLevelUI.Number = in_matchHistory.opponent_user_level;
            // The score text lists the opponent's score first, so opponent 2 and user 5 gives "2 -
            // 5".
            RecordLabelUI.text = in_matchHistory.opponent_score + " - " + in_matchHistory.user_score;

            // The separate win and loss labels used by SetRecordText are hidden because the score
            // string occupies the record label here.
            RecordWinLabelUI.gameObject.SetActive(false);
            RecordLoseLabelUI.gameObject.SetActive(false);

            // A negative difference means the user scored more: opponent 2 and user 5 gives 2 - 5
            // = -3 and the win text, 4 and 1 gives 3 and the loss text, and equal scores give the
            // draw text.
            int scoreDiff = in_matchHistory.opponent_score - in_matchHistory.user_score;
            if (scoreDiff < 0)
            {
                // 勝ち
                MatchResultLabelUI.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("ARENAMATCH_HISTORY_WIN");
            }
            else if (scoreDiff > 0)
            {
                // 負け
                MatchResultLabelUI.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("ARENAMATCH_HISTORY_LOSE");
            }
            else
            {
                // 引き分け
                MatchResultLabelUI.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("ARENAMATCH_HISTORY_DRAW");
            }

            // Any match_state other than 1 overwrites both the result text and the score text set
            // above with the invalid-match messages.
            if (in_matchHistory.match_state != 1)
            {
                // エラー終了だった時のメッセージ
                MatchResultLabelUI.text = TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_END_INVALID", "無効試合 NO TextResource");
                RecordLabelUI.text = TextRecouceCheckKey.CheckTextResourcesKey("FRIENDLYMATCH_END_UNJUST", "試合が正常に終了しませんでした/");
            }

            MatchResultObject.SetActive(true);
            MatchGroupObject.SetActive(false);
            MatchButtonUI.gameObject.SetActive(false);
    
            // ロゴ
            LogoUI.spriteName = DataBase.OriginalTeams.Get(in_matchHistory.opponent_user_team_id).team_logo_id;
    
            // 総合力表示用
            UserTeamPowerLabelUI.Number = in_matchHistory.opponent_user_team_power;

            MatchListType = 1;
        }

        /// <summary>
        /// Lays out the record as three labels side by side: the record caption, then the win
        /// count, then the loss count. Each label is placed at the previous label's position,
        /// shifted right by that label's printed width.
        /// </summary>
        private void SetRecordText(int win_count, int lose_count)
        {
            // 「戦績」ラベル
            RecordLabelUI.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_GAME_RECORD") + " / ";

            var winPos = RecordLabelUI.transform.localPosition;
            winPos.x += RecordLabelUI.printedSize.x;
            RecordWinLabelUI.transform.localPosition = winPos;

            RecordWinLabelUI.text = win_count + DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_WIN_JAPANESE");
            RecordWinLabelUI.gameObject.SetActive(true);

            // The loss label's offset is read after the win text is assigned, so it follows the
            // win label's new width; reordering these steps would misplace the loss label.
            var losePos = RecordWinLabelUI.transform.localPosition;
            losePos.x += RecordWinLabelUI.printedSize.x;
            RecordLoseLabelUI.transform.localPosition = losePos;

            RecordLoseLabelUI.text = lose_count + DataBase.TextDataManagerBase<DataBase.TextResources>.Change("COMMON_LOSE_JAPANESE");
            RecordLoseLabelUI.gameObject.SetActive(true);
        }

        private void SetMatchGroup(int gradeId)
        {
            var grade = Singleton<GameStateManager>.Instance.GetArenaGradeImage(gradeId);
            // The texture is cleared first so that a grade with no image leaves the slot empty
            // rather than showing the previous row's grade.
            MatchGroupTextureUI.mainTexture = null;

            if ( grade != null && null != grade.Tex)
            {
                // The image is scaled to a fixed height of 32 while keeping its aspect ratio: a
                // 128 by 64 texture gives scale 0.5 and dimensions 64 by 32.
                float scale = 32f / grade.Tex.height;
                MatchGroupTextureUI.SetDimensions((int)(grade.Tex.width * scale), 32);
                MatchGroupTextureUI.mainTexture = grade.Tex;
            }
        }
    }
}
