/*
 * Holds the data types and the request used after a raid battle. UserRaidGroupPreviousResultData
 * describes a raid group's earlier ranking result. MessageRaidSaveMatch posts the match's
 * transaction ID, scores, per-player match data and clutch counter, and marks itself for automatic
 * retry. It reads back the user, the player list, the raid group and boss results, the next raid
 * boss, the award lists and the item stacks, all of which the reply must contain.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    [JsonSerializable]
    public class UserRaidGroupPreviousResultData
    {
        public int raid_group_id;   // レイドグループID
        public int raid_level;      // レイドレベル
        /// <summary>
        /// total_raid_point is 64-bit, unlike the other numeric fields of this record.
        /// </summary>
        public Int64 total_raid_point;  // 合計レイドポイント
        public int rank;            // 順位
        /// <summary>
        /// ranking_award starts as null, so it stays null rather than empty when no award list is
        /// filled in.
        /// </summary>
        public List<AwardData> ranking_award = null; // 順位報酬
    }

    /// <summary>
    /// レイドバトル結果送信
    /// </summary>
    public class MessageRaidSaveMatch : Message
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="callback">正常終了時に呼び出されるコールバック関数</param>
        /// <param name="callbackError">エラー時に呼び出されるコールバック関数</param>
        public MessageRaidSaveMatch(CallbackSuccess callback, CallbackError callbackError = null) : base(Network.Command.RaidSaveMatch, callback, callbackError)
        {
        }

        /// <summary>
        /// [送]処理トランザクションID
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// [送]マッチのユーザースコア
        /// </summary>
        public int UserScore { get; set; }

        /// <summary>
        /// [送]マッチの対戦相手スコア
        /// </summary>
        public int OpponentScore { get; set; }

        /// <summary>
        /// [送]選手データリスト
        /// </summary>
        public List<MatchPlayerData> MatchPlayers { get; set; }

        /// <summary>
        /// [送]値が大きいほど終了まで接戦だったことを表現するカウンタ
        /// </summary>
        public int ClutchTimeCnt { get; set; }

        /// <summary>
        /// [受]ユーザーデータ
        /// </summary>
        public UserData User { get; private set; }

        /// <summary>
        /// [受]ユーザー所持選手リスト
        /// </summary>
        public List<UserPlayerData> UserPlayers { get; private set; }

        /// <summary>
        /// [受]レイドグループ結果データ
        /// </summary>
        public UserRaidGroupResultData UserRaidGroupResult { get; set; }

        /// <summary>
        /// [受]レイドボスデータ
        /// </summary>
        public UserRaidBossResultData UserRaidBossResult { get; set; }

        /// <summary>
        /// [受]新しいレイドボスデータ
        /// </summary>
        public UserRaidBossData NextUserRaidBoss { get; set; }

        /// <summary>
        /// [受]報酬リスト
        /// </summary>
        public List<AwardData> RaidAwards;

        /// <summary>
        /// [受]報酬リスト
        /// </summary>
        public List<PointAwardData> RaidPointAwards;

        /// <summary>
        /// [受]報酬リスト
        /// </summary>
        public List<ItemData> UserItemStacks;

        /// <summary>
        /// パラメーター送信
        /// </summary>
        /// <param name="url">送信先URL (パラメーター送信関数で決定される)</param>
        /// <param name="data">送信データ (パラメーター送信関数で決定される)</param>
        protected override bool SendContent(ref string url, ref IDictionary data)
        {
            url = GetUrlWithBaseParam(Command);

            // POSTデータ
            data = new Dictionary<string, object>();
            data["transaction_id"] = TransactionId;
            data["user_score"] = UserScore;
            data["opponent_score"] = OpponentScore;
            // Each MatchPlayerData is converted with JsonHelper.ToJson and the results are posted
            // as a list. MatchPlayers must be non-null; an empty list posts an empty list.
            List<object> _matchPlayers = new List<object>(); foreach (var player in MatchPlayers) { _matchPlayers.Add(JsonHelper.ToJson(player)); } data["match_players"] = _matchPlayers;
            data["clutch_time_cnt"] = ClutchTimeCnt;
            // need_shoes is always sent as true and is not settable from outside.
            data["need_shoes"] = true;

            // isAutoRetry is switched on inside SendContent, so it is set whenever this message
            // builds its request.
            isAutoRetry = true;
            return true;
        }

        /// <summary>
        /// コンテンツ受信成功
        /// </summary>
        /// <param name="success">通信が成功したか</param>
        /// <param name="data">返答データ</param>
        /// <param name="statusCode">処理のステータスコード</param>
        protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode)
        {
            if (!success) {
                return false;
            }

            // Keys are read in a fixed order, and the first missing one fails the reply, leaving
            // properties already assigned from this reply in place.
            if (!JsonHelper.FromJson(data, out UserData user, "user")) {
                return false;
            }
            User = user;

            // The player list goes through GetUserPlayerList rather than GetData.
            if (!GetUserPlayerList(data, out List<UserPlayerData> userPlayers)) {
                return false;
            }
            UserPlayers = userPlayers;

            if (!JsonHelper.FromJson(data, out UserRaidGroupResultData userRaidGroupResult, "user_raid_group_result")) {
                return false;
            }
            UserRaidGroupResult = userRaidGroupResult;

            if (!JsonHelper.FromJson(data, out UserRaidBossResultData userRaidBossResult, "user_raid_boss_result")) {
                return false;
            }
            UserRaidBossResult = userRaidBossResult;

            if (!JsonHelper.FromJson(data, out UserRaidBossData nextUserRaidBoss, "next_user_raid_boss")) {
                return false;
            }
            NextUserRaidBoss = nextUserRaidBoss;

            // The three lists are public fields rather than properties, and like the rest of the
            // reply they are required.
            if (!GetData(data, "raid_awards", out List<AwardData> raidAwards)) { return false; }
            RaidAwards = raidAwards;

            if (!GetData(data, "raid_point_awards", out List<PointAwardData> raidPointAwards)) { return false; }
            RaidPointAwards = raidPointAwards;

            if (!GetData(data, "user_item_stacks", out List<ItemData> userItemStacks)) { return false; }
            UserItemStacks = userItemStacks;

            return true;
        }
    }
}
