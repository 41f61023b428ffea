/*
 * Builds the arena event top screen. Setup copies the event state held by the shared scene into
 * fields, then fills the labels, the gacha button, the match button and the grade group strip from
 * them. EvaluateNextAchievementPoints runs before the labels and SetRewardItems because both read
 * NextAchievementPoints, the next award threshold the user has not yet reached. SetRewardItems
 * runs only while the arena is open. It shows the awards tied to that threshold, or a completed
 * panel when none match. OnOpened shows the grade-down dialog, guarded by a scene flag, and starts
 * the shine tweens; Back closes that dialog before it leaves to the top scene.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DataBase;
using Network;
using ItemData = Network.ItemData;
using ArenaGachaData = Network.GachaData;

namespace ArenaMatch
{
    /// <summary>
    /// Setup dereferences every inspector field below without null checks; only the entries of
    /// GroupFrames and GroupNames are tested for null before use.
    /// </summary>
    public class ArenaTop : ArenaViewBase
    {
        /// <summary>
        /// Two reward rows, filled by index in award order, one row for each award whose threshold
        /// equals NextAchievementPoints.
        /// </summary>
        [SerializeField][Header("--- 報酬を表示しているオブジェクト群 ---")]
        private GameObject[] RewardItems = new GameObject[2];
        [Header("--- アリーナイベントタイトル ---")]
        [SerializeField] private UILabel TitleLabel;
        [Header("--- 開催期間 ---")]
        [SerializeField] private UILabel ArenaDateLabel;
        [SerializeField][Header("--- 現在の順位 ---")]
        private UILabel CurrentRankLabel;
        [SerializeField][Header("--- 勝利数 ---")]
        private UILabel WinLabel;
        [Header("--- 敗北数 ---")]
        [SerializeField] private UILabel LoseLabel;
        [Header("--- 現在のアリーナポイント ---")]
        [SerializeField] private UILabel CurrentArenaPointsLabel;
        [Header("--- 最終アリーナポイント ---")]
        [SerializeField] private UILabel FinalArenaPointsLabel;
        [SerializeField][Header("--- 達成ポイント ---")]
        private UILabel GetRewardPoints;
        /// <summary>
        /// Parallel per-slot arrays: slot i of Groups, GroupFrames and GroupNames all show the same
        /// grade, which ChangeGroupSprite chooses.
        /// </summary>
        [Header("--- グループのフレーム ---")]
        [SerializeField] private UITexture[] GroupFrames;
        [SerializeField][Header("--- グループの名前 ---")]
        private UITexture[] GroupNames;
        [Header("--- グループの親オブジェクト ---")]
        [SerializeField] private GameObject[] Groups;
        [SerializeField][Header("--- クラスグループの背景 ---")]
        private UISprite ClassGroupBackGround;
        [Header("--- ガチャボタン枠 ---")]
        [SerializeField] private GameObject GachaButton;
        [SerializeField][Header("--- ガチャの名前 ---")]
        private UILabel GachaNameLabel;
        [SerializeField][Header("--- ガチャの背景 ---")]
        private UISprite GachaBackGround;
        [SerializeField][Header("--- ガチャチケットアイコン ---")]
        private GameObject GachaTicketIcon;
        [SerializeField][Header("--- 所持チケット枚数 ---")]
        private UILabel TicketCountLabel;
        [SerializeField][Header("--- ガチャ残り時間 ---")]
        private UILabel GachaDateLabel;
        [Header("--- 対戦相手選択ボタン枠 ---")]
        [SerializeField] private GameObject MatchButton;
        [Header("--- 対戦相手選択ボタン光 ---")]
        [SerializeField] private GameObject MatchButtonLight;
        [Header("--- 対戦相手選択ボタンの背景 ---")]
        [SerializeField] private UISprite MatchButtonBackGround;
        [Header("--- 対戦相手選択ボタン表示ラベル ---")]
        [SerializeField] private UILabel MatchButtonLabel;
        [SerializeField][Header("--- イベント開催中のアリーナポイント表示枠 ---")]
        private GameObject ArenaPointsGroupInEvent;
        [Header("--- イベント終了後のアリーナポイント表示枠 ---")]
        [SerializeField] private GameObject ArenaPointsGroupAfterEvent;
        /// <summary>
        /// OnOpened plays TweenAlpha on every entry of Kirari0 and Kirari1, and also TweenPosition
        /// on Kirari1, so each object needs those components or GetComponent returns null there.
        /// </summary>
        [Header("--- 所属グループのアニメーション ---")]
        [SerializeField] private GameObject[] Kirari1;
        [Header("--- 所属グループ以外にも走るアニメーション ---")]
        [SerializeField] private GameObject[] Kirari0;
        [Header("--- 現在のアリーナポイント表示枠 ---")]
        [SerializeField] private GameObject CurrentPointsGroupInEvent;
        [SerializeField][Header("--- 成功褒賞全取得時のアリーナポイント表示枠 ---")]
        private GameObject ArenaPointsGroupActiveEvent;
        [Header("--- 達成アリーナポイント ---")]
        [SerializeField] private UILabel ActiveEventPointsLabel;
        /// <summary>
        /// Each icon object also becomes the parent of a generated InventorySlot, which replaces
        /// the texture for equipment awards.
        /// </summary>
        [SerializeField][Header("--- アイテム画像 ---")]
        private UITexture[] IconSprites = new UITexture[2];
        [Header("--- アイテム名 ---")]
        [SerializeField] private UILabel[] RewardItemNames = new UILabel[2];
        [SerializeField][Header("--- インベントリアイテム ---")]
        private GameObject InventorySlot;
        [Header("--- グループ降格ポップアッププレハブ ---")]
        [SerializeField] private GameObject GradeDownDialogPrefab;

        /// <summary>
        /// Snapshot of scene.CurrentEventData and scene flags taken in Setup; the other methods
        /// read these fields instead of the scene.
        /// </summary>
        private int ArenaGroupId;
        private bool IsArenaOpen;
        private bool IsGachaOpen;
        private bool IsGradeDown;
        private int UserRank;
        private int UserTotalWins;
        private int UserTotalLoses;
        private int UserTotalPoint;
        /// <summary>
        /// Lowest award threshold strictly above UserTotalPoint, or 0 when none is above it or
        /// there is no award data.
        /// </summary>
        private int NextAchievementPoints;
        private int UserGrade; 
        private TimeSpan GachaTimeLimit;
        /// <summary>
        /// Only the first arena gacha of the event; it stays null when the event lists none, and
        /// the gacha button then switches to its finished state.
        /// </summary>
        private ArenaGachaData ArenaGachas;
        /// <summary>
        /// The user's stack of the gacha's payment item; it is null when there is no gacha or the
        /// user holds no matching stack.
        /// </summary>
        private ItemData TicketItemData;
        /// <summary>
        /// Set only by GradeDownCheck; Back tests it to decide whether back closes the dialog or
        /// leaves the screen.
        /// </summary>
        private GameObject GradeDownDialogInstance;
        private DateTime ArenaEndAt;

        /// <summary>
        /// Fills every widget synchronously and yields once at the end, so the screen is complete
        /// by the first yield.
        /// </summary>
        public override IEnumerator Setup()
        {
            UIPanel panel = GetComponent<UIPanel>();
            UIRoot root = NGUITools.FindInParents<UIRoot>(transform);
            // Widens the backgrounds by how far the panel aspect exceeds 3:2, corrected for the
            // root's active height against 640. Example: a 1136x640 view with activeHeight 640
            // gives 1.775 / 1.5 × 1.0 ≈ 1.18, so a 400-wide sprite becomes 473 wide. Heights stay
            // unchanged.
            float aspect = panel.GetViewSize().x / panel.GetViewSize().y;
            float width_rate = aspect / 1.5f;
            float pixel_width = root.activeHeight / 640.0f;   // 適当な比率
            width_rate *= pixel_width;

            GachaBackGround.SetDimensions((int)(width_rate * GachaBackGround.width), GachaBackGround.height);
            MatchButtonBackGround.SetDimensions((int)(width_rate * MatchButtonBackGround.width), MatchButtonBackGround.height);
            ClassGroupBackGround.SetDimensions((int)(width_rate * ClassGroupBackGround.width), ClassGroupBackGround.height);

            ArenaGroupId = scene.CurrentEventData.arena_group_id;
            IsArenaOpen = scene.ArenaOpenFlag;
            IsGachaOpen = scene.GachaOpenFlag;
            GachaTimeLimit = scene.GachaTimeLemit;
            UserRank = scene.CurrentEventData.user_rank;
            UserTotalWins = scene.CurrentEventData.user_total_wins;
            UserTotalLoses = scene.CurrentEventData.user_total_loses;
            UserTotalPoint = scene.CurrentEventData.user_total_point;
            UserGrade = scene.CurrentEventData.user_grade;
            ArenaEndAt = scene.CurrentEventData.event_end_at_dateTime;

            // Count is tested rather than null, so arena_gachas must be a list. Even with a gacha,
            // TicketItemData can be null when the user holds none of its payment item.
            if (scene.CurrentEventData.arena_gachas.Count != 0)
            {
                ArenaGachas = scene.CurrentEventData.arena_gachas.First();
                TicketItemData = ItemUtility.GetItemDataWithItemId(
                    Singleton<GameStateManager>.Instance.UserItemStacks.Value, 
                    ArenaGachas.payment_item_id);
            }

            IsGradeDown = scene.CurrentEventData.is_grade_down;
            // Must come before the labels and SetRewardItems, which compare award thresholds
            // against this value.
            NextAchievementPoints = EvaluateNextAchievementPoints(ArenaGroupId, UserTotalPoint);

            //開催状況----------------------------------------
            //アリーナイベント名表示-------
            TitleLabel.text = ArenaGroupNames.Change(ArenaGroupId);
            //開催期間表示-------
            ArenaDateLabel.text = TextResources.Change(
                "COMMON_TIME_LIMIT",
                ArenaEndAt.ToString(TextResources.Change("COMMON_DATE_INDICATION")));
            // A rank of 0 or below means the user is unranked. "#,0" adds group separators, e.g.
            // 12345 shows as 12,345.
            if (0 < UserRank) //順位表示-------
            {
                CurrentRankLabel.text = UserRank.ToString("#,0") + TextResources.Change("COMMON_PLACE");
            }
            else //順位はランキングなし
            {
                CurrentRankLabel.text = TextResources.Change("ARENA_MATCH_ORDER_RANK_OUTSIDE");
            }
            WinLabel.text = UserTotalWins.ToString() + TextResources.Change("COMMON_WIN_JAPANESE");//勝利数表示-------
            LoseLabel.text = UserTotalLoses.ToString() + TextResources.Change("COMMON_LOSE_JAPANESE");//敗北数表示-------
            CurrentArenaPointsLabel.text = UserTotalPoint.ToString("#,0");//獲得ポイント表示-------
            FinalArenaPointsLabel.text = UserTotalPoint.ToString("#,0");//獲得ポイント表示-------
            // When every threshold is passed, NextAchievementPoints is 0 and this text shows 0.
            // While the arena is open, SetRewardItems hides it in that case, unless an award has
            // require_point 0.
            GetRewardPoints.text = TextResources.Change("ARENA_MATCH_GET_AWARD_BY_ACHIEVING_POINTS",
                NextAchievementPoints.ToString("#,0"));//達成状況表示-------

            //ガチャ-------
            if (TicketItemData != null)
                TicketCountLabel.text = TicketItemData.cnt.ToString();
            else
                TicketCountLabel.text = "0";
            // The ticket count written just above is replaced with an empty string in the else
            // branch, so the count shows only while a gacha exists.
            if (ArenaGachas != null)
            {
                //ガチャ名表示
                GachaNameLabel.text = GachaNames.Change(ArenaGachas.name_key);
                //ガチャ枠に当たり判定を持たせる
                GachaButton.GetComponent<UIButton>().isEnabled = true;
                //ガチャチケットアイコンを表示
                GachaTicketIcon.gameObject.SetActive(true);
                //ガチャ残り時間
                GachaDateLabel.text = MatchUtility.GetTimeCount(GachaTimeLimit);
            }
            else //ガチャ開催していない
            {
                GachaNameLabel.text = TextResources.Change("COMMON_EVENT_FINISHED");//ガチャ名を変更
                GachaButton.GetComponent<UIButton>().isEnabled = false;//ガチャ枠の当たり判定を消す
                GachaTicketIcon.gameObject.SetActive(false);//ガチャチケットアイコンを隠す
                GachaDateLabel.text = string.Empty;//ガチャの日付を空欄にする
                TicketCountLabel.text = string.Empty;//チケット所有数欄を空欄にする
            }

            //対戦相手選択ボタン-------
            if (IsArenaOpen)
            {
                MatchButtonLabel.text = TextResources.Change("ARENA_MATCH_SELECT_OPPONENT");//ボタン表示テキスト変更
                MatchButton.GetComponent<UIButton>().isEnabled = true;//ボタンのあたり判定を有効にする
                MatchButtonLight.SetActive(true);//ボタンの光を有効にする

                // Reward rows are built only while the arena is open. After the event ends, the
                // after-event point group replaces the in-event one and SetRewardItems is not
                // called.
                ArenaPointsGroupInEvent.SetActive(true);
                ArenaPointsGroupAfterEvent.SetActive(false);

                SetRewardItems(ArenaGroupId);
            }
            else
            {
                MatchButtonLabel.text = TextResources.Change("COMMON_EVENT_FINISHED");//ボタン表示テキスト変更
                MatchButton.GetComponent<UIButton>().isEnabled = false;//ボタンのあたり判定を無効にする
                MatchButtonLight.SetActive(false);//ボタンの光を無効にする

                ArenaPointsGroupInEvent.SetActive(false);
                ArenaPointsGroupAfterEvent.SetActive(true);

                // Replaces the end-date text set earlier in Setup.
                ArenaDateLabel.text = TextResources.Change("COMMON_EVENT_FINISHED");//アリーナの開催時間を変更＝開催していない
            }
            // Runs in both branches, so the grade strip shows even after the event ends.
            ChangeGroupSprite(ArenaGroupId, UserGrade);
            yield return true;
        }

        /// <summary>
        /// Slot i shows grade id userGradeId + i - 1. With three slots, slot 0 holds the id just
        /// below the user's, slot 1 the user's own and slot 2 the id above. A slot whose id falls
        /// outside the group's min–max range is hidden. Example: grades 5–9 and user grade 5 hide
        /// slot 0 (4 &lt; min 5) and show ids 5 and 6.
        /// </summary>
        public void ChangeGroupSprite(int groupId, int userGradeId)
        {
            // Needs at least one grade row for groupId, because Min and Max throw on an empty
            // sequence.
            IEnumerable<ArenaGradeData> gradeRange = ArenaGrades.AllDataToArray.Where(grade => grade.arena_group_id == groupId);
            int min = gradeRange.Select(grade => grade.arena_grade_id).Min();
            int max = gradeRange.Select(grade => grade.arena_grade_id).Max();

            for (int i = 0; i < Groups.Length; i++)
            {
                int gradeId = userGradeId + i - 1;

                if (min > gradeId
                    || max < gradeId)
                {   //非表示
                    Groups[i].SetActive(false);
                }
                else
                {   //表示
                    Groups[i].SetActive(true);
                    setArenaGradeImage(i, gradeId);
                }
            }
        }

        /// <summary>
        /// Loads the frame and logo for gradeId into one slot through ArenaImageLoader callbacks; a
        /// null texture entry for that slot is skipped.
        /// </summary>
        private void setArenaGradeImage(int index, int gradeId)
        {
            int nameDepth = 0;
            if (null != GroupFrames[index])
            {
                // The logo is drawn one depth above its frame: nameDepth captures the frame's
                // depth here, and the logo callback increments that captured variable. Without a
                // frame the logo gets depth 1.
                nameDepth = GroupFrames[index].depth;
                ArenaImageLoader.LoadImage(
                    ArenaScene.GetGroupBackPanelImage(gradeId),
                    (Texture2D tex) =>
                    {
                        GroupFrames[index].mainTexture = tex;
                        GroupFrames[index].MakePixelPerfect();
                    });
            }
            if (null != GroupNames[index])
            {
                ArenaImageLoader.LoadImage(
                    ArenaScene.GetGroupLogoImage(gradeId),
                    (Texture2D tex) =>
                    {
                        GroupNames[index].mainTexture = tex;
                        GroupNames[index].MakePixelPerfect();
                        GroupNames[index].depth = ++nameDepth;
                        // Applied after MakePixelPerfect, so the pixel-perfect size is then shrunk
                        // to 75%.
                        GroupNames[index].gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
                    });
            }
        }

        /// <summary>
        /// Builds the reward rows for the award threshold equal to NextAchievementPoints. Two
        /// hidden InventorySlot children are created first, one under each icon, and both rows are
        /// hidden. Each award whose require_point matches then fills the next row.
        /// </summary>
        public void SetRewardItems(int _arenaGroupId)
        {
            InventorySlot[] inventorySlots = new InventorySlot[2];
            for (int i = 0; i < 2; i++)
            {
                var newItm = NGUITools.AddChild(IconSprites[i].gameObject, InventorySlot);
                newItm.name = "InventoryItem";
                InventorySlot invSlot = newItm.GetComponent<InventorySlot>();
                invSlot.SetSlotSize(32, 32);
                invSlot.SetSlotPos(0, 0);
                invSlot.SetFrameVisible(false);
                invSlot.SetVisible(false);
                invSlot.SetDisable(false);
                invSlot.SetButtonScale(false);
                inventorySlots[i] = invSlot;

                // Rows start hidden and are shown only when a matching award fills them.
                RewardItems[i].gameObject.SetActive(false);
            }

            ArenaPointsGroupActiveEvent.SetActive(false);

            var AchievementAwardData = ArenaTotalPointAwards.GetAwardsData(_arenaGroupId);
            int viewIndex = 0;
            bool isDisplayAwardData = false;
            int cnt = 0;
            foreach (var award in AchievementAwardData)
            {
                int nextPoint = award.require_point;
                // Only awards exactly at the next threshold are shown. Example: thresholds 100,
                // 300 and 500 with 300 points give NextAchievementPoints 500, so only the
                // 500-point awards fill rows.
                if (NextAchievementPoints != nextPoint)
                {
                    continue;
                }

                RewardItems[viewIndex].gameObject.SetActive(true);
                isDisplayAwardData = true;

                int awardPlayerId = 0;
                int awardItemId = 0;
                int awardItemCategory = 0;
                int awardInventoryId = 0;
                // The award type decides which id is set. An equipment award whose category is
                // neither 1 nor 2 leaves all four ids at 0, so its row becomes visible but no icon
                // or name is set.
                switch ((AwardItemType)award.award_item_type)
                {
                    case AwardItemType.player:
                        awardPlayerId = award.award_item_id;
                        break;
                    case AwardItemType.item:
                        awardItemId = award.award_item_id;
                        break;
                    case AwardItemType.equipment:
                        if (award.award_item_category == 1)//shoes
                        {
                            awardItemCategory = 1;
                            awardInventoryId = award.award_item_id;
                        }
                        else if (award.award_item_category == 2)//spray
                        {
                            awardItemCategory = 2;
                            awardInventoryId = award.award_item_id;
                        }
                        break;
                }

                // The three branches are exclusive and follow the switch: player awards use a
                // fixed player icon, items use their own icon, and equipment uses the
                // InventorySlot in place of the texture.
                if (0 < awardPlayerId)
                {
                    //プレイヤー画像表示
                    ItemUtility.UpdateItemIcon(IconSprites[viewIndex], "item_icon00_player_2");
                    IconSprites[viewIndex].gameObject.SetActive(true);
                    cnt = award.award_item_count;
                }
                else
                if (0 < awardItemId)
                {
                    //アイテム画像表示
                    ItemUtility.UpdateItemIcon(
                        IconSprites[viewIndex],
                        Items.Get(awardItemId).icon);
                    IconSprites[viewIndex].gameObject.SetActive(true);
                    cnt = award.award_item_count;
                }
                else
                if (0 < awardItemCategory)
                {
                    // Disables only the texture component, so the InventorySlot child under this
                    // icon shows instead of it.
                    IconSprites[viewIndex].GetComponent<UITexture>().enabled = false;
                    cnt = award.award_item_count;

                    inventorySlots[viewIndex].SetVisible(true);
                    inventorySlots[viewIndex].SetFrameVisible(true);
                    switch (awardItemCategory)
                    {
                        case 1:
                            var shoesData = Shoes.Get(awardInventoryId);
                            if (shoesData == null)
                                Debug.LogWarning(
                                    "<color=yellow>該当するシューズデータが存在しない。" +
                                    "（inventory_value_id : " + awardInventoryId + "）</color>");
                            else
                            {
                                inventorySlots[viewIndex].SetIcon(
                                    InventoryIconManager.IconType.Shoes,
                                    shoesData.image_id);
                                inventorySlots[viewIndex].SetRarity(
                                    (InventorySlot.RarityType)shoesData.rarity);
                            }
                            break;
                        case 2:
                            var sprayData = Sprays.Get(awardInventoryId);
                            if (sprayData == null)
                                Debug.LogWarning(
                                    "<color=yellow>該当するスプレーデータが存在しない。" +
                                    "（inventory_value_id : " + awardInventoryId + "）</color>");
                            else
                            {
                                // The spray icon number comes from parsing icon_file; text that is
                                // not an integer falls back to 0.
                                int id = 0;
                                if (!int.TryParse(sprayData.icon_file, out id))
                                    id = 0;

                                inventorySlots[viewIndex].SetIcon(
                                    InventoryIconManager.IconType.Spray,
                                    id);
                                inventorySlots[viewIndex].SetRarity(
                                    (InventorySlot.RarityType)sprayData.rarity);
                            }
                            break;
                        default:
                            Debug.Log("<color=red>装備品カテゴリが存在しません(" + awardItemCategory + ")</color>");
                            break;
                    }
                }

                // The name is built only when cnt, taken from award_item_count in the branches
                // above, is positive.
                if (0 < cnt)
                {
                    //カードまたはアイテムの名前表示
                    string nameStr = null;
                    string starStr = null;
                    if (0 < awardPlayerId)
                    {
                        // Player names are built as name, then season text, then the star text
                        // wrapped in the player's rarity color; the trailing "[-]" is NGUI markup
                        // that ends that color. starStr starts null, and += on a null string
                        // yields just the formatted text.
                        var playerData = Players.Get(awardPlayerId);
                        var rarityData = Rarities.Get(playerData.rarity_id);
                        var colorString = PlayerDataUtility.GetPlayerRarityColorString(playerData.player_id);
                        nameStr = PlayerNames.ChangeFromPlayerId(playerData.player_id);
                        nameStr += string.Format(TextResources.Change("COMMON_PLAYERS_SEASON"), playerData.season);
                        starStr += string.Format(TextResources.Change("COMMON_STAR_NUMBER"), rarityData.rarity);
                        nameStr += colorString + starStr + "[-]";
                    }
                    else
                    if (0 < awardItemId)
                    {
                        nameStr = ItemNames.Change(awardItemId);
                    }
                    else
                    if (0 < awardItemCategory)
                    {
                        switch (awardItemCategory)
                        {
                            case 1:
                                var shoesData = Shoes.Get(awardInventoryId);
                                if (shoesData == null)
                                    Debug.LogWarning(
                                        "<color=yellow>該当するシューズデータが存在しない。" +
                                        "（inventory_value_id : " + awardInventoryId + "）</color>");
                                else
                                {
                                    nameStr = ShoesNames.Change(awardInventoryId);
                                    // Equipment names wrap the star text in the fixed color ffd50f
                                    // instead of a rarity color.
                                    nameStr += string.Format("[{0}]","ffd50f");
                                    starStr += string.Format(TextResources.Change("COMMON_STAR_NUMBER"), shoesData.rarity);
                                    nameStr += starStr + "[-]";
                                }
                                break;
                            case 2:
                                var sprayData = Sprays.Get(awardInventoryId);
                                if (sprayData == null)
                                    Debug.LogWarning(
                                        "<color=yellow>該当するスプレーデータが存在しない。" +
                                        "（inventory_value_id : " + awardInventoryId + "）</color>");
                                else
                                {
                                    nameStr = SprayNames.Change(awardInventoryId);
                                    nameStr += string.Format("[{0}]", "ffd50f");
                                    starStr += string.Format(TextResources.Change("COMMON_STAR_NUMBER"), sprayData.rarity);
                                    nameStr += starStr + "[-]";
                                }
                                break;
                            default:
                                Debug.Log("<color=red>装備品カテゴリが存在しません(" + awardItemCategory + ")</color>");
                                break;
                        }
                    }

                    // A missing shoes or spray row leaves nameStr null, and the label then keeps
                    // its previous text.
                    if (false == string.IsNullOrEmpty(nameStr))
                        RewardItemNames[viewIndex].text = nameStr;
                }

                // Only matching awards reach this line, because non-matching ones continue
                // earlier, so viewIndex counts filled rows.
                viewIndex++;
            }

            //ラストを全て獲得時
            if (!isDisplayAwardData)
            {
                // Reached when no award matched, e.g. NextAchievementPoints is 0 because every
                // threshold is passed. The next-goal text and the current points group are hidden,
                // and the completed panel shows the total.
                ActiveEventPointsLabel.text = UserTotalPoint.ToString("#,0");
                GetRewardPoints.gameObject.SetActive(false);
                CurrentPointsGroupInEvent.SetActive(false);

                ArenaPointsGroupActiveEvent.SetActive(true);
            }
        }

        /// <summary>
        /// Sorts the group's awards by require_point in ascending order and returns the first one
        /// strictly greater than userTotalPoints. Example: thresholds 100, 300 and 500 with 300
        /// points return 500, since equal points count as reached; 600 points, or null award data,
        /// return 0.
        /// </summary>
        private int EvaluateNextAchievementPoints(int arenaGroupId, int userTotalPoints)
        {
            int nextPoints = 0;
            List<ArenaTotalPointAwardData> AchievementAwardData = ArenaTotalPointAwards.GetAwardsData(arenaGroupId);
            if (AchievementAwardData != null)
            {
                //昇順ソートをかける
                AchievementAwardData = AchievementAwardData.OrderBy(p => p.require_point).ToList();
                for (int index = 0; index < AchievementAwardData.ToArray().Length; ++index)
                {
                    if (userTotalPoints < AchievementAwardData.ToArray()[index].require_point)
                    {
                        nextPoints = AchievementAwardData.ToArray()[index].require_point;
                        break;
                    }
                }
            }
            return nextPoints;
        }

        public void OnClickMatch()
        {
            scene.NextView<ArenaMatch>();
        }

        /// <summary>
        /// Ranking, Award and Mission all open ArenaRanking. Each sets scene.RankingType before
        /// NextView, so the value is in place when that view is shown.
        /// </summary>
        public void OnClickRanking()
        {
            scene.RankingType = ArenaRankingTabButton.TabType.Ranking;
            scene.NextView<ArenaRanking>();
        }

        public void OnClickAward()
        {
            scene.RankingType = ArenaRankingTabButton.TabType.Award;
            scene.NextView<ArenaRanking>();
        }

        public void OnClickMission()
        {
            scene.RankingType = ArenaRankingTabButton.TabType.Mission;
            scene.NextView<ArenaRanking>();
        }

        public void OnClickDraft()
        {
            scene.NextView<ArenaDraft>();
        }
        
        /// <summary>
        /// Loads the arena help URL into the shared web view before showing it.
        /// </summary>
        public void OnClickHelpButton()
        {
            CTWebView.Instance.LoadUrl(NetworkDefine.UrlHelpArena);
            CTWebView.Instance.Show(null);
        }

        /// <summary>
        /// Checks for the grade-down dialog before starting the shine tweens.
        /// </summary>
        public override void OnOpened()
        {
            GradeDownCheck();

            for (int index = 0; index < Kirari0.Length; ++index)
            {
                Kirari0[index].GetComponent<TweenAlpha>().PlayForward();
            }

            for (int index = 0; index < Kirari1.Length; ++index)
            {
                Kirari1[index].GetComponent<TweenAlpha>().PlayForward();
                Kirari1[index].GetComponent<TweenPosition>().PlayForward();
            }
        }

        /// <summary>
        /// While the grade-down dialog exists, back is forwarded to it and the screen stays open.
        /// Otherwise the game returns to the top scene. Once the dialog's GameObject is destroyed,
        /// Unity's overloaded null comparison treats the reference as null, so back leaves again.
        /// </summary>
        public override void Back()
        {
            if (null != GradeDownDialogInstance)
            {
                GradeDownDialogInstance.GetComponent<GradeDownDialog>().Back();
                return;
            }

            Singleton<GameStateManager>.Instance.GotoScene(GameScene.Top, false);
        }

        /// <summary>
        /// Shows the dialog only when the event data reports a grade drop and the scene flag is
        /// still false. The flag is set after creation, so reopening this view in the same scene
        /// does not show the dialog again.
        /// </summary>
        public void GradeDownCheck()
        {
            if (IsGradeDown && false == scene.IsGradeDownDialogOpened)
            {
                // The dialog is parented to the scene object rather than this view, and its Setup
                // receives UserGrade.
                GradeDownDialogInstance = NGUITools.AddChild(
                    scene.gameObject,
                    GradeDownDialogPrefab);
                GradeDownDialogInstance.GetComponent<GradeDownDialog>().Setup(
                    UserGrade);

                TeamUtility.ChangeLayersChildlen(
                    GradeDownDialogInstance.gameObject,
                    "Dialog");

                scene.IsGradeDownDialogOpened = true;
            }
        }
    }
}
