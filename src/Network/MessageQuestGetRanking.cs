/*
 * Fetches quest league rankings: the top lists for three leagues, the ranks and players at each
 * promotion or relegation border, the rankings around each border, and the rankings around the
 * user. Nothing is sent besides the base URL parameters. CallbackNetworkContent reads 16 required
 * keys in a fixed order and assigns each property as soon as its key is read. A failure midway
 * therefore leaves earlier properties updated and later ones stale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// クエストランキング取得協定.
    /// </summary>
    public class MessageQuestGetRanking : Message
    {
        public MessageQuestGetRanking(CallbackSuccess callback, CallbackError callbackError = null)
            : base(Command.QuestGetRanking, callback, callbackError)
        {
        }

        /// <summary>
        /// リーグ1の上位10位のランキング情報.
        /// </summary>
        public List<QuestRankingData> League1Top10
        {
            // Like every property here, it is written only by CallbackNetworkContent and stays
            // null until a reply is parsed.
            get;
            private set;
        }

        /// <summary>
        /// リーグ2の上位10位のランキング情報.
        /// </summary>
        public List<QuestRankingData> League2Top10
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ3の上位10位のランキング情報.
        /// </summary>
        public List<QuestRankingData> League3Top10
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ1の引き下げ圏内をギリ入ったランキング.
        /// </summary>
        public int League1DownBorderRank
        {
            // Stays 0 until a reply is parsed, because an int auto-property starts at its default.
            get;
            private set;
        }

        /// <summary>
        /// リーグ2の引き上げ圏内をギリ入ったランキング.
        /// </summary>
        public int League2UpBorderRank
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ2の引き下げ圏内をギリ入ったランキング.
        /// </summary>
        public int League2DownBorderRank
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ3の引き上げ圏内をギリ入ったランキング.
        /// </summary>
        public int League3UpBorderRank
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ1の引き下げ圏内をギリ入ったランキングの称号の自分以外のプレイヤー.
        /// </summary>
        public QuestRankingData League1DownBorderUser
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ2の引き上げ圏内をギリ入ったランキングの称号の自分以外のプレイヤー.
        /// </summary>
        public QuestRankingData League2UpBorderUser
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ2の引き下げ圏内をギリ入ったランキングの称号の自分以外のプレイヤー.
        /// </summary>
        public QuestRankingData League2DownBorderUser
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ3の引き上げ圏内を入ったランキングの称号の自分以外のプレイヤー.
        /// </summary>
        public QuestRankingData League3UpBorderUser
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ1の引き下げ圏内をギリ入ったランキング前後2ランクのランキング.
        /// </summary>
        public List<QuestRankingData> League1DownBorderRankings
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ2の引き上げ圏内をギリ入ったランキング前後2ランクのランキング.
        /// </summary>
        public List<QuestRankingData> League2UpBorderRankings
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ2の引き下げ圏内をギリ入ったランキング前後2ランクのランキング.
        /// </summary>
        public List<QuestRankingData> League2DownBorderRankings
        {
            get;
            private set;
        }

        /// <summary>
        /// リーグ3の引き上げ圏内をギリ入ったランキング前後2ランクのランキング.
        /// </summary>
        public List<QuestRankingData> League3UpBorderRankings
        {
            get;
            private set;
        }

        /// <summary>
        /// ユーザー前後2ランクのランキング.
        /// </summary>
        public List<QuestRankingData> UserRankings
        {
            get;
            private set;
        }

        /// <summary>
        /// Sends the content.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <param name="data">Data.</param>
        protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {
            // data is not assigned, so the request carries no body of its own.
            url = GetUrlWithBaseParam(Command);
            return true;
        }

        /// <summary>
        /// Callbacks the network content.
        /// </summary>
        /// <returns><c>true</c>, if network content was callbacked, <c>false</c> otherwise.</returns>
        /// <param name="success">If set to <c>true</c> success.</param>
        /// <param name="data">Data.</param>
        /// <param name="statusCode">Status code.</param>
        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if (!success)
            {
                // On transport failure no key is read and all 16 properties keep their previous
                // values.
                return false;
            }

            List<QuestRankingData> league1Top10;
            // The three top lists are converted with the typed GetData overload, one key for each
            // league.
            if (!GetData<QuestRankingData>(data, "league1_top10", out league1Top10))
            {
                return false;
            }
            League1Top10 = league1Top10;

            List<QuestRankingData> league2Top10;
            if (!GetData<QuestRankingData>(data, "league2_top10", out league2Top10))
            {
                return false;
            }
            League2Top10 = league2Top10;

            List<QuestRankingData> league3Top10;
            if (!GetData<QuestRankingData>(data, "league3_top10", out league3Top10))
            {
                return false;
            }
            League3Top10 = league3Top10;

            int league1DownBorderRank;
            // Four border ranks follow. League 1 has only a down border, league 3 only an up
            // border, and league 2 has both, so there are four rather than six.
            if (!GetData(data, "league1_down_border_rank", out league1DownBorderRank))
            {
                return false;
            }
            League1DownBorderRank = league1DownBorderRank;

            int league2UpBorderRank;
            if (!GetData(data, "league2_up_border_rank", out league2UpBorderRank))
            {
                return false;
            }
            League2UpBorderRank = league2UpBorderRank;

            int league2DownBorderRank;
            if (!GetData(data, "league2_down_border_rank", out league2DownBorderRank))
            {
                return false;
            }
            League2DownBorderRank = league2DownBorderRank;

            int league3UpBorderRank;
            if (!GetData(data, "league3_up_border_rank", out league3UpBorderRank))
            {
                return false;
            }
            League3UpBorderRank = league3UpBorderRank;

            QuestRankingData league1DownBorderUser;
            // The border players are single objects read with the keyed JsonHelper.FromJson
            // overload. If league3_up_border_user fails here, ten properties have already been
            // assigned and the last six stay stale.
            if (!JsonHelper.FromJson<QuestRankingData>(data, out league1DownBorderUser, "league1_down_border_user"))
            {
                return false;
            }
            League1DownBorderUser = league1DownBorderUser;

            QuestRankingData league2UpBorderUser;
            if (!JsonHelper.FromJson<QuestRankingData>(data, out league2UpBorderUser, "league2_up_border_user"))
            {
                return false;
            }
            League2UpBorderUser = league2UpBorderUser;

            QuestRankingData league2DownBorderUser;
            if (!JsonHelper.FromJson<QuestRankingData>(data, out league2DownBorderUser, "league2_down_border_user"))
            {
                return false;
            }
            League2DownBorderUser = league2DownBorderUser;

            QuestRankingData league3UpBorderUser;
            if (!JsonHelper.FromJson<QuestRankingData>(data, out league3UpBorderUser, "league3_up_border_user"))
            {
                return false;
            }
            League3UpBorderUser = league3UpBorderUser;

            List<QuestRankingData> league1DownBorderRankings;
            // The four border neighbourhood lists use the same up and down pairing as the border
            // ranks above.
            if (!GetData<QuestRankingData>(data, "league1_down_border_rankings", out league1DownBorderRankings))
            {
                return false;
            }
            League1DownBorderRankings = league1DownBorderRankings;

            List<QuestRankingData> league2UpBorderRankings;
            if (!GetData<QuestRankingData>(data, "league2_up_border_rankings", out league2UpBorderRankings))
            {
                return false;
            }
            League2UpBorderRankings = league2UpBorderRankings;

            List<QuestRankingData> league2DownBorderRankings;
            if (!GetData<QuestRankingData>(data, "league2_down_border_rankings", out league2DownBorderRankings))
            {
                return false;
            }
            League2DownBorderRankings = league2DownBorderRankings;

            List<QuestRankingData> league3UpBorderRankings;
            if (!GetData<QuestRankingData>(data, "league3_up_border_rankings", out league3UpBorderRankings))
            {
                return false;
            }
            League3UpBorderRankings = league3UpBorderRankings;

            List<QuestRankingData> userRankings;
            // user_rankings is the 16th and last key; only after it is read does the method report
            // success.
            if (!GetData<QuestRankingData>(data, "user_rankings", out userRankings))
            {
                return false;
            }
            UserRankings = userRankings;

            return true;
        }
    }

}
