/*
 * Runs the arena gacha draft screen. Setup reads the event's first arena gacha, fills the ticket,
 * cost and time labels, loads a player model and team logo when a prize player exists, and builds
 * a reusable list of prize rows ordered by sequence. The play buttons send a MessageGachaPlay for
 * one draw or gachaCnt draws. On success, shoes data is copied onto the returned players, the
 * results are stored on the scene, and the view moves to the production screen; two error statuses
 * show dialogs that lead to Top. Setup must run first, because the play methods read ArenaGacha
 * and gachaCnt, and OnOpened and Back use itemOnly, playerModel and the history overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Network;
using ArenaGachaData = Network.GachaData;
using DataBase;

namespace ArenaMatch
{
    /// <summary>
    /// アリーナ -ドラフト
    /// </summary>
    public class ArenaDraft : ArenaViewBase
    {
        /// <summary>賞品グリッド</summary>
        [SerializeField] //*Prefab gridGachaAward
        private UIGrid grid;

        /// <summary>ボタングリッド</summary>
        [SerializeField]
        private UIGrid buttonGrid;

        [SerializeField]
        private UIScrollView scrollview;

        /// <summary>賞品マテリアル</summary>
        [SerializeField] //*Prefab gachaAward
        private GameObject gachaAward;

        [SerializeField]
        private UIButton multiGachaButton;

        [SerializeField]
        private UIButton singleGachaButton;

        /// <summary>グループ名</summary>
        [SerializeField]
        private UILabel groupName;

        /// <summary>ガチャ名</summary>
        [SerializeField]
        private UILabel gachaName;

        [SerializeField]
        private UILabel gachaLimit;

        /// <summary>ガチャ種別</summary>
        [SerializeField]
        private UILabel gachaType;

        [SerializeField]
        private UISprite gachaTypeBg;

        /// <summary>１連チャンスガチャ</summary>
        [SerializeField]
        private UILabel singleGachaCnt;

        /// <summary>複数チャンスガチャ</summary>
        [SerializeField]
        private UILabel multiGachaCnt;

        /// <summary>チケット所持</summary>
        [SerializeField]
        private UILabel haveTicket;

        /// <summary>１回チケット</summary>
        [SerializeField]
        private UILabel needTicket;

        /// <summary>何回チケット</summary>
        [SerializeField]
        private UILabel needMultiGachaTicket;

        /// <summary>注意書き</summary>
        [SerializeField]
        private UILabel caution;

        /// <summary>所属チームマーク</summary>
        [SerializeField]
        private UITexture teamLogo;

        [SerializeField]
        private UISprite ctLogo;

        [SerializeField]
        private UITexture navi;

        [SerializeField]
        private Camera playerCamera;

        [SerializeField]
        private GameObject newsButton;

        /// <summary>ViewPart1の3Dを描く場所</summary>
        [SerializeField]
        private GameObject ModelView;
        /// <summary>保持しているPlayerModel</summary>
        private GameObject playerModel;

        //アイテム専用か
        private bool itemOnly = false;

        /// <summary>賞品List</summary>
        private List<GachaAward> awards;

        /// <summary>ガチャで引ける回数</summary>
        private int gachaCnt;

        /// <summary>ガチャデータ</summary>
        private ArenaGachaData ArenaGacha;

        /// <summary>履歴ページPrefab</summary>
        [SerializeField]
        GameObject HistoriesPrefab;

        /// <summary>ガチャ履歴</summary>
        private DraftHistoryGroup histories;

        /// <summary>ガチャ履歴のインスタンスを保持</summary>
        private GameObject HistoriesInstance;

        /// <summary>ニュースのURL</summary>
        private string NewsUrl { get; set; }

        /// <summary>
        /// マテリアル初期化子
        /// </summary>
        /// <returns></returns>
        public override System.Collections.IEnumerator Setup()
        {
            // Only the first gacha of the current event is used; First throws if arena_gachas is
            // empty.
            ArenaGacha = scene.CurrentEventData.arena_gachas.First();
            groupName.text = TextDataManagerBase<ArenaGroupNames>.Change(scene.CurrentEventData.arena_group_id);
            gachaName.text = TextDataManagerBase<GachaNames>.Change(ArenaGacha.name_key);
            // The remaining time is computed once from the current clock when Setup runs and is
            // not refreshed by this class.
            gachaLimit.text = MatchUtility.GetTimeCount(scene.Gacha_end_at - System.DateTime.Now);
            gachaType.text = TextDataManagerBase<TextResources>.Change("ARENA_RANKING_MATCH_GACHA");
            caution.text = TextDataManagerBase<TextResources>.Change("ARENA_MATCH_GACHA_MESSAGE");

            // When the user holds no stack of the payment item, ticketData is null and the count
            // stays at zero.
            var ticketData = ItemUtility.GetItemDataWithItemId(GameStateManager.Instance.UserItemStacks.Value, ArenaGacha.payment_item_id);
            int ticketNum = 0;
            if (ticketData != null)
            {
                ticketNum = ticketData.cnt;
            }
            haveTicket.text = ticketNum + TextDataManagerBase<TextResources>.Change("COMMON_TICKETS");
            bool isFree = ArenaGacha.price <= 0;
            // A price of zero or less counts as free and allows one draw, which also avoids
            // dividing by zero; otherwise integer division drops the remainder, so 25 tickets at
            // price 3 gives 8 draws.
            this.gachaCnt = isFree ? 1 : ticketNum / ArenaGacha.price;

            //10連チャン可能なら10連チャンを表示
            multiGachaButton.gameObject.SetActive(gachaCnt > 1);
            // The single button is enabled only for at least one draw, while the multi button
            // above is shown for more than one draw; both use the count before it is capped below.
            singleGachaButton.isEnabled = gachaCnt > 0;
            {
                // Both single-draw labels turn gray when no draw is affordable.
                singleGachaCnt.color = needTicket.color = gachaCnt > 0 ? Color.white : Color.gray;
            }

            GameConstantData constants = ManagerBase<GameConstants, GameConstantData>.Get("MAX_CONTINUATION_GACHA");
            // The cap comes from the MAX_CONTINUATION_GACHA constant and defaults to 10 when that
            // constant is missing; int.Parse throws if its value is not an integer.
            int gachaCntMax = constants != null ? int.Parse(constants.value) : 10;

            // With 8 affordable draws and a cap of 10 the count stays 8, while 25 affordable draws
            // become 10; the multi label, its cost and PlayMultiGacha all use this capped value.
            if (gachaCnt > gachaCntMax) gachaCnt = gachaCntMax;

            //テキスト設定
            multiGachaCnt.text = gachaCnt + TextDataManagerBase<TextResources>.Change("COMMON_TRIAL_NUMBER");
            singleGachaCnt.text = 1 + TextDataManagerBase<TextResources>.Change("COMMON_TRIAL_NUMBER");

            // The multi cost is the unit price times the capped count, so price 3 with 10 draws
            // shows 30 tickets.
            needMultiGachaTicket.text = ArenaGacha.price * gachaCnt + TextDataManagerBase<TextResources>.Change("COMMON_TICKETS");
            needTicket.text = ArenaGacha.price + TextDataManagerBase<TextResources>.Change("COMMON_TICKETS");

            // The button grid is repositioned after the multi button's visibility may have
            // changed.
            buttonGrid.Reposition();

            // The news link is looked up by the gacha name key plus "_URL"; the string "0" marks
            // that no link exists, which hides the news button.
            GameConstantData gachaNews = ManagerBase<GameConstants, GameConstantData>.Get(ArenaGacha.name_key + "_URL");
            NewsUrl = gachaNews != null ? gachaNews.stringValue : "0";
            newsButton.SetActive(NewsUrl != "0");

            // The first prize with a nonzero player_id becomes the displayed player; a null prize
            // list, or a list with no player, sets itemOnly and shows the logo and navi art
            // instead of a model.
            var mainTarget = ArenaGacha.get_targets == null ? null : ArenaGacha.get_targets.FirstOrDefault(n => n.player_id != 0);
            itemOnly = mainTarget == null;

            //ガチャ演出に使用する選手データを読み込んでモデルを表示する
            if (!itemOnly)
            {
                //既にモデルをロードしていたら削除する
                if (null != playerModel)
                {
                    // Any model from an earlier Setup call is destroyed so repeated setups do not
                    // leave extra models under ModelView.
                    Destroy(playerModel);
                }

                PlayerData player = ManagerBase<Players, PlayerData>.Get(mainTarget.player_id);
                OriginalTeamData team = ManagerBase<OriginalTeams, OriginalTeamData>.Get(player.original_team_id);

                // Generation waits until the model data check coroutine finishes for this player
                // and team.
                yield return StartCoroutine(CT_ModelManager.Instance.CheckModelDataPlayer(player.player_id, player.original_team_id));

                playerModel = CT_ModelManager.GeneratePlayer(player.player_id, player.original_team_id, player.uniform_number, true);  // 作成
                Utility.SetParent(playerModel, ModelView);                                      // 親を設定
                AnimationControll.ChangeAnim(playerModel, "idle_02", float.NegativeInfinity, -1, ANI_PLAY_MODE.PLAY); // 待機アニメーション再生

                // ロゴ表示処理
                StartCoroutine(CacheManager.Instance.TeamLogo.LoadLogo(team.original_team_id, 256, (Texture2D tex) => { teamLogo.mainTexture = tex; })); // テクスチャ取得コールバック設定
            }
            ///チーム画像がある場合
            teamLogo.gameObject.SetActive(!itemOnly);
            ///Tシャツのマークがある場合
            ctLogo.gameObject.SetActive(true == itemOnly);
            //背景用のナビ画像
            navi.gameObject.SetActive(true == itemOnly);

            //賞品リストの表示
            awards = awards ?? new List<GachaAward>();
            // The awards list survives across Setup calls, so existing rows are reused and only
            // missing ones are instantiated.
            if (ArenaGacha.get_targets != null)
            {
                var getTarget = ArenaGacha.get_targets.OrderBy(n => n.sequence).ToArray();
                // The loop runs to the larger of the two counts so that extra rows are hidden;
                // with 3 prizes and 5 existing rows, rows 3 and 4 are deactivated.
                for (int ad = 0; ad < getTarget.Length || ad < awards.Count; ++ad)
                {
                    // Even indices pass true, giving alternating row backgrounds.
                    bool isTableBgChange = (ad % 2 == 0);

                    if (getTarget.Length <= ad)
                    {
                        if (awards.Count > ad)
                        {
                            awards[ad].gameObject.SetActive(false); //足りない部分は非表示
                        }
                        continue;
                    }

                    if (awards.Count <= ad)
                    {
                        //足りなかったら追加で生成
                        GameObject obj = (Instantiate(gachaAward) as GameObject);//*Prefab
                        Utility.SetParent(obj, grid);
                        GachaAward a = obj.GetComponent<GachaAward>();
                        awards.Add(a);
                    }
                    //受け取るデータがあれば名前を入れるし反映しとく
                    awards[ad].name = ad.ToString();
                    awards[ad].gameObject.SetActive(true);
                    awards[ad].Setup(getTarget[ad], isTableBgChange);
                }
            }
            grid.sorting = UIGrid.Sorting.Custom;
            grid.onCustomSort = delegate(Transform left, Transform right)
            {
                // The numeric comparison keeps row "10" after row "9", which plain name ordering
                // would not do.
                return int.Parse(left.gameObject.name) - int.Parse(right.gameObject.name);
            };
            // The scroll view is reset after every grid reposition so the list starts at the top.
            grid.onReposition = scrollview.ResetPosition;
            grid.Reposition();

            //ガチャが終了していた場合、アリーナトップに飛ばす
            if (scene.Gacha_end_at < DateTime.Now)
            {
                string message = TextDataManagerBase<TextResources>.Change("SPECIAL_MATCH_ERROR_NOCHALLENGE_MESSAGE");
                SimpleDialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, message, () =>
                {
                    SimpleDialogManager.Instance.Exit(() =>
                    {
                        GameStateManager.Instance.GotoScene(GameScene.Arena, true);
                    });
                });
                
            }

            yield return true;
        }

        /// <summary>
        /// 単発ガチャ
        /// </summary>
        public void PlaySingleGacha()
        {
            // Sends one draw at the unit price, using the payment details taken from the gacha in
            // Setup.
            var message = new MessageGachaPlay(PlayCallback, PlayCallbackError)
            {
                GachaGroupId = ArenaGacha.gacha_group_id,
                PaymentType = ArenaGacha.payment_type,
                UseItemId = ArenaGacha.payment_item_id,
                Price = ArenaGacha.price,
                PlayCnt = 1
            };
            message.Send();
        }

        /// <summary>
        /// 多発ガチャ
        /// </summary>
        public void PlayMultiGacha()
        {
            // Requests gachaCnt draws and sends the total price, so the count and the cost must
            // come from the same Setup run.
            var message = new MessageGachaPlay(PlayCallback, PlayCallbackError)
            {
                GachaGroupId = ArenaGacha.gacha_group_id,
                PaymentType = ArenaGacha.payment_type,
                UseItemId = ArenaGacha.payment_item_id,
                Price = ArenaGacha.price * gachaCnt,
                PlayCnt = gachaCnt
            };
            message.Send();
        }

        /// <summary>
        /// ガチャ成功時
        /// </summary>
        public bool PlayCallback(Network.Message _result)
        {
            // The response is cast back to MessageGachaPlay to read the prizes and players it
            // returned.
            var result = _result as Network.MessageGachaPlay;

            //獲得したアイテムを格納する
            scene.UserGetTargets = result.GetTargets;

            // シューズ情報が無いので連携する / バックアップ方式に変更ここから
            for (int i = 0; i < result.UserPlayers.Count; i++)
            {
                var item = result.UserPlayers[i];
                if (item == null) continue;
                foreach (var userPlayer in GameStateManager.Instance.UserPlayers.Value)
                {
                    if (userPlayer == null) continue;
                    if (item.user_player_id == userPlayer.user_player_id)
                    {
                        item.shoes_data = userPlayer.shoes_data;
                    }
                }
            }
            // ここまで

            //ユーザー選手情報を取得してシステムで持ってる分に追記している
            Singleton<GameStateManager>.Instance.UserPlayers.UpdateData(result.UserPlayers);

            // The preview camera is hidden and the model destroyed before the production view
            // takes over.
            playerCamera.gameObject.SetActive(false);

            if (playerModel)
            {
                Destroy(playerModel);
            }

            scene.NextView<ArenaDraftProductionView>();
            return true;
        }

        /// <summary>
        /// Returns true for the two statuses it answers with its own dialog, and false for every
        /// other status, including unknown payment type and point shortage.
        /// </summary>
        public bool PlayCallbackError(Network.Message _message, Network.ErrorType _error, Network.StatusCode _status)
        {
            // 以下、ガチャ実行時のエラー処理
            switch (_status)
            {
                // 無料ガチャがまだ引けない場合
                case StatusCode.GACHA_NOT_OPEN:
                    DialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DialogParam.WINDOW_ANIM.ALL,
                        TextDataManagerBase<TextResources>.Change("SPECIAL_MATCH_ERROR_NOCHALLENGE_SUBJECT"),
                        TextDataManagerBase<TextResources>.Change("SPECIAL_MATCH_ERROR_NOCHALLENGE_MESSAGE"),
                        () =>
                        {
                            // The end callback is registered before Exit so that the move to Top
                            // runs after the dialog has closed.
                            DialogManager.Instance.SetEndCallback(() =>
                            {
                                GameStateManager.Instance.GotoScene(GameScene.Top, false);
                            });
                            DialogManager.Instance.Exit();
                        });
                    return true;

                // Handles a price mismatch with the server the same way as a closed gacha, but
                // with price-change text.
                case StatusCode.INVALID_REQUEST_PRICE:
                    DialogManager.Instance.PopUp(DialogParam.BUTTON_NUM.ONE, DialogParam.WINDOW_ANIM.ALL,
                        TextDataManagerBase<TextResources>.Change("SPECIAL_MATCH_ERROR_PRICECHANGE_SUBJECT"),
                        TextDataManagerBase<TextResources>.Change("SPECIAL_MATCH_ERROR_PRICECHANGE_MESSAGE"),
                        () =>
                        {
                            DialogManager.Instance.SetEndCallback(() =>
                            {
                                GameStateManager.Instance.GotoScene(GameScene.Top, false);
                            });
                            DialogManager.Instance.Exit();
                        });
                    return true;

                // 所持ポイントが足りない
                case StatusCode.UNKOWN_PAYMENT_TYPE:
                case StatusCode.NOT_ENOUGH_POINT:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// 戻りボタン
        /// </summary>
        public override void Back()
        {
            // While the history overlay is open, Back only closes it and restores the camera once
            // its closing finishes, instead of leaving the screen.
            if (null != histories)
            {
                histories.Kill(() =>
                {
                    Destroy(histories.gameObject);
                    playerCamera.gameObject.SetActive(true);
                });
            }
            else
            {
                // Leaving the screen hides the model rather than destroying it, so a later Setup
                // call will destroy it before loading again.
                if (null != playerModel)
                {
                    playerModel.SetActive(false);
                }

                playerCamera.gameObject.SetActive(false);

                scene.PrevView<ArenaTop>();
            }
        }

        public override void OnOpened()
        {
            // The preview camera is shown only when a player model is displayed, not for item-only
            // gachas.
            playerCamera.gameObject.SetActive(!itemOnly);
        }

        /// <summary>
        /// ガチャニュースを見る
        /// </summary>
        public void ShowGachaNews()
        {

            //ニュースサーバのURL取得
            string url = NetworkDefine.DraftNews_url(NewsUrl);

            // The page is loaded first and then shown, with no callback passed.
            CTWebView.Instance.LoadUrl(url);
            CTWebView.Instance.Show(null);
        }

        /// <summary>
        /// 履歴をみる
        /// </summary>
        public void OnHistories()
        {
            // Only one history overlay is created while HistoriesInstance is set, so repeated taps
            // do nothing.
            if (null == HistoriesInstance)
            {
                //Cameraを消す
                playerCamera.gameObject.SetActive(false);

                //後ろのオブジェクトを塗りつぶすため
                //イベント
                HistoriesInstance = NGUITools.AddChild(this.gameObject, HistoriesPrefab);
                // The overlay is marked as gacha history of the arena type before SetupHistory is
                // called, so it loads the right entries.
                histories = HistoriesInstance.GetComponent<DraftHistoryGroup>();
                histories.isGacha = true;
                histories.SelectGachaType = DraftHistoryGroup.GachaType.Arena;
                histories.SetupHistory();
            }
        }
    }
}
