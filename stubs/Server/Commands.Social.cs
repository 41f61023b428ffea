// Stand-in for the game server: the social commands (another user's profile, friends, greetings, trade)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// State: "friendships", one entry a pair ({user_id: who proposed, target_user_id, accepted});
    /// "greetings", each sent one ({user_id: sender, target_user_id, greeting_message_id, created_at});
    /// "trades" ({user_friendly_trade_id, user_id: proposer, target_user_id, stage: proposed, replied,
    /// accepted, declined or withdrawn, offers: by user id the players and item stacks each side has put
    /// in, open: the users still to receive, expires, accept_at}); each user's "trade_limit_count".
    /// </summary>
    static partial class Commands
    {
        /// <summary>The client's Network.StatusCode values of these commands.</summary>
        const int FRIENDSHIP_NOT_FOUND = 1103, FRIENDSHIP_ALREADY_PROPOSING = 1111, FRIENDSHIP_ALREADY_PROPOSED = 1112, FRIENDSHIP_ALREADY_ACCEPTED = 1113,
            INSUFFICIENT_TEAM_POINT = 206, USER_PLAYER_COUNT_FULL = 303, TRADE_STATE_CHANGE = 50007, TRADE_FORBIDDEN_USER_PLAYER = 50016;

        /// <summary>How long an offer stays open (the stand-in's choice).</summary>
        static readonly TimeSpan TradeTime = TimeSpan.FromDays(3);

        static partial void AddSocial(Dictionary<string, Handler> handlers)
        {
            handlers["user/get_other"] = GetOther;
            handlers["friend/get_list"] = FriendList;
            handlers["friend/propose"] = (h, r) => Befriend(h, r, f => f == null, f => h.State["friendships"].AsArray().Add(new JsonObject { ["user_id"] = MyId(h, r), ["target_user_id"] = (int)r.Args["target_user_id"], ["accepted"] = false }));
            handlers["friend/withdraw"] = (h, r) => Befriend(h, r, f => f != null && !(bool)f["accepted"] && (int)f["user_id"] == MyId(h, r), f => h.State["friendships"].AsArray().Remove(f));
            handlers["friend/decline"] = (h, r) => Befriend(h, r, f => f != null && !(bool)f["accepted"] && (int)f["target_user_id"] == MyId(h, r), f => h.State["friendships"].AsArray().Remove(f));
            handlers["friend/accept"] = (h, r) => Befriend(h, r, f => f != null && !(bool)f["accepted"] && (int)f["target_user_id"] == MyId(h, r), f => f["accepted"] = true);
            handlers["friend/cancel"] = (h, r) => Befriend(h, r, f => f != null && (bool)f["accepted"], f => h.State["friendships"].AsArray().Remove(f));
            handlers["greeting/send"] = GreetingSend;
            handlers["trade/get"] = (h, r) => new JsonObject
            {
                ["friends"] = new JsonArray(Friends(h, MyId(h, r)).Where(id => CurrentTrade(h, MyId(h, r), id) != null).Select(id => (JsonNode)FriendData(h, MyId(h, r), id)).ToArray()),
                ["trade_limit_count"] = (int?)r.Me["trade_limit_count"] ?? 0,
            };
            handlers["trade/get_detail"] = (h, r) => new JsonObject { ["trade"] = TradeDetail(h, MyId(h, r), CurrentTrade(h, MyId(h, r), (int)r.Args["target_user_id"])), ["trade_limit_count"] = (int?)r.Me["trade_limit_count"] ?? 0 };
            handlers["trade/propose"] = TradePropose;
            handlers["trade/reply"] = TradeReply;
            handlers["trade/accept"] = TradeAccept;
            handlers["trade/decline"] = (h, r) => TradeEnd(h, r, "declined");
            handlers["trade/withdraw"] = (h, r) => TradeEnd(h, r, "withdrawn");
            handlers["trade/receive"] = TradeReceive;
            handlers["trade/get_history"] = TradeHistory;
            handlers["trade/get_history_detail"] = (h, r) => new JsonObject { ["trade"] = TradeDetail(h, MyId(h, r), Trades(h).FirstOrDefault(t => (int)t["user_friendly_trade_id"] == (int)r.Args["user_friendly_trade_id"]
                && ((int)t["user_id"] == MyId(h, r) || (int)t["target_user_id"] == MyId(h, r)))) };
        }

        /// <summary>The state's user by id, or USER_NOT_FOUND.</summary>
        static JsonObject UserById(ServerHost h, int id)
        {
            return h.State["users"][id.ToString()] as JsonObject ?? throw new ApiError(StatusCode.USER_NOT_FOUND);
        }

        static int MyId(ServerHost h, Request r)
        {
            return int.Parse(h.State["users"].AsObject().First(u => u.Value == r.Me).Key);
        }

        /// <summary>The pair's friendship entry, either way round, or null.</summary>
        static JsonObject Friendship(ServerHost h, int a, int b)
        {
            return h.State["friendships"].AsArray().OfType<JsonObject>().FirstOrDefault(f =>
                ((int)f["user_id"] == a && (int)f["target_user_id"] == b) || ((int)f["user_id"] == b && (int)f["target_user_id"] == a));
        }

        /// <summary>Network.FriendshipState as seen by me: Owner (none), Proposing, Proposed, Friends.</summary>
        static int FriendshipState(ServerHost h, int me, int other)
        {
            JsonObject f = Friendship(h, me, other);
            return f == null ? 0 : (bool)f["accepted"] ? 3 : (int)f["user_id"] == me ? 1 : 2;
        }

        static int FriendCount(ServerHost h, int id)
        {
            return h.State["friendships"].AsArray().Count(f => (bool)f["accepted"] && ((int)f["user_id"] == id || (int)f["target_user_id"] == id));
        }

        /// <summary>The key player: the first starter of the user's first team.</summary>
        static JsonObject KeyPlayer(JsonObject u)
        {
            int id = (int)u["user_teams"][0]["user_player_id1"];
            return u["user_players"].AsArray().OfType<JsonObject>().First(p => (int)p["user_player_id"] == id);
        }

        /// <summary>The last login day as UNIX time (0 before the first login).</summary>
        static long LoggedInAt(JsonObject u)
        {
            DateTime day;
            return DateTime.TryParseExact((string)u["last_login"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out day)
                ? new DateTimeOffset(day).ToUnixTimeSeconds() : 0;
        }

        /// <summary>Network.OtherUserData of target_user_id, with its friendship to the caller.</summary>
        static object GetOther(ServerHost h, Request r)
        {
            int id = (int)r.Args["target_user_id"];
            JsonObject u = UserById(h, id);
            JsonObject key = KeyPlayer(u);
            return new JsonObject
            {
                ["user"] = new JsonObject
                {
                    ["user_id"] = id,
                    ["nickname"] = (string)u["user"]["nickname"],
                    ["original_team_id"] = (int)u["user"]["original_team_id"],
                    ["level"] = (int)u["user"]["level"],
                    ["key_player_id"] = (int)key["player_id"],
                    ["key_player_level"] = (int)key["level"],
                    ["key_player_rarity_id"] = (int)key["rarity_id"],
                    ["friend_count"] = FriendCount(h, id),
                    ["friendship_state"] = FriendshipState(h, MyId(h, r), id),
                    ["logged_in_at"] = LoggedInAt(u),
                },
            };
        }

        /// <summary>
        /// A change of the friendship with target_user_id: done when allowed holds of the pair's entry
        /// (null when there is none), else FRIENDSHIP_NOT_FOUND; each user's friend_cnt follows.
        /// </summary>
        static object Befriend(ServerHost h, Request r, Func<JsonObject, bool> allowed, Action<JsonObject> change)
        {
            int me = MyId(h, r), other = (int)r.Args["target_user_id"];
            JsonObject target = UserById(h, other);
            JsonObject f = Friendship(h, me, other);
            if (!allowed(f))
            {
                throw new ApiError(f == null ? FRIENDSHIP_NOT_FOUND : FriendshipState(h, me, other) == 3 ? FRIENDSHIP_ALREADY_ACCEPTED
                    : FriendshipState(h, me, other) == 1 ? FRIENDSHIP_ALREADY_PROPOSING : FRIENDSHIP_ALREADY_PROPOSED);
            }
            change(f);
            r.Me["friend_cnt"] = FriendCount(h, me);
            target["friend_cnt"] = FriendCount(h, other);
            return new JsonObject();
        }

        /// <summary>Network.FriendData of a user, as the caller sees it.</summary>
        static JsonObject FriendData(ServerHost h, int me, int id)
        {
            JsonObject u = UserById(h, id);
            return new JsonObject
            {
                ["user_id"] = id,
                ["nickname"] = (string)u["user"]["nickname"],
                ["original_team_id"] = (int)u["user"]["original_team_id"],
                ["level"] = (int)u["user"]["level"],
                ["key_player_id"] = (int)KeyPlayer(u)["player_id"],
                ["main_team_power"] = 0,
                ["logged_in_at"] = LoggedInAt(u),
                ["trade_state"] = TradeState(h, me, CurrentTrade(h, me, id)),
                ["trade_expires"] = (long?)CurrentTrade(h, me, id)?["expires"] ?? 0,
            };
        }

        /// <summary>The caller's friends, the users it has asked and those who have asked it.</summary>
        static object FriendList(ServerHost h, Request r)
        {
            int me = MyId(h, r);
            JsonArray friends = new JsonArray(Friends(h, me).Select(id => (JsonNode)FriendData(h, me, id)).ToArray()), proposing = new JsonArray(), proposed = new JsonArray();
            foreach (JsonObject f in h.State["friendships"].AsArray().OfType<JsonObject>().Where(f => (int)f["user_id"] == me || (int)f["target_user_id"] == me))
            {
                int other = (int)f["user_id"] == me ? (int)f["target_user_id"] : (int)f["user_id"];
                if (!(bool)f["accepted"])
                {
                    ((int)f["user_id"] == me ? proposing : proposed).Add(FriendData(h, me, other));
                }
            }
            return new JsonObject { ["friends"] = friends, ["proposing"] = proposing, ["proposed"] = proposed, ["ban"] = new JsonArray(), ["trade_limit_count"] = (int?)r.Me["trade_limit_count"] ?? 0 };
        }

        /// <summary>Keeps the greeting for its receiver.</summary>
        static object GreetingSend(ServerHost h, Request r)
        {
            int target = (int)r.Args["target_user_id"];
            UserById(h, target);
            JsonArray greetings = List(h.State, "greetings");
            greetings.Add(new JsonObject
            {
                ["user_id"] = MyId(h, r),
                ["target_user_id"] = target,
                ["greeting_message_id"] = (int)r.Args["greeting_message_id"],
                ["created_at"] = new DateTimeOffset(h.Now).ToUnixTimeSeconds(),
            });
            return new JsonObject();
        }

        static IEnumerable<int> Friends(ServerHost h, int me)
        {
            return h.State["friendships"].AsArray().Where(f => (bool)f["accepted"] && ((int)f["user_id"] == me || (int)f["target_user_id"] == me))
                .Select(f => (int)f["user_id"] == me ? (int)f["target_user_id"] : (int)f["user_id"]);
        }

        static IEnumerable<JsonObject> Trades(ServerHost h)
        {
            return List(h.State, "trades").OfType<JsonObject>();
        }

        /// <summary>The pair's trade that is under way or that I still have to receive, or null.</summary>
        static JsonObject CurrentTrade(ServerHost h, int me, int other)
        {
            return Trades(h).LastOrDefault(t => ((int)t["user_id"] == me && (int)t["target_user_id"] == other || (int)t["user_id"] == other && (int)t["target_user_id"] == me)
                && ((string)t["stage"] == "proposed" || (string)t["stage"] == "replied" || t["open"].AsArray().Any(u => (int)u == me)));
        }

        /// <summary>Network.TradeState of a trade as I see it; Available when there is none.</summary>
        static int TradeState(ServerHost h, int me, JsonObject t)
        {
            bool proposer = t != null && (int)t["user_id"] == me;
            switch (t == null ? "" : (string)t["stage"])
            {
                case "proposed": return proposer ? 1 : 2;
                case "replied": return proposer ? 4 : 3;
                case "accepted": return 5;
                case "declined": return 7;
                case "withdrawn": return 8;
                default: return 9;
            }
        }

        /// <summary>One side's offer as Network.TradeDisplayData entries (players, then items).</summary>
        static JsonArray Displays(JsonObject offer)
        {
            JsonArray list = new JsonArray();
            foreach (JsonObject p in (offer?["players"] ?? new JsonArray()).AsArray().OfType<JsonObject>())
            {
                list.Add(Pick(p, "player_id", "level", "exp", "rarity_id", "skill_id1", "skill_id2", "skill_id3"));
            }
            foreach (JsonObject i in (offer?["items"] ?? new JsonArray()).AsArray().OfType<JsonObject>())
            {
                list.Add(Pick(i, "item_id", "cnt"));
            }
            return list;
        }

        /// <summary>Network.TradeDetailData of a trade as I see it (displays mine, tenders theirs), or null.</summary>
        static JsonObject TradeDetail(ServerHost h, int me, JsonObject t)
        {
            if (t == null)
            {
                return null;
            }
            int other = (int)t["user_id"] == me ? (int)t["target_user_id"] : (int)t["user_id"];
            JsonObject u = UserById(h, other);
            return new JsonObject
            {
                ["user_friendly_trade_id"] = (int)t["user_friendly_trade_id"],
                ["state"] = TradeState(h, me, t),
                ["target_user_nickname"] = (string)u["user"]["nickname"],
                ["target_user_original_team_id"] = (int)u["user"]["original_team_id"],
                ["displays"] = Displays(t["offers"][me.ToString()] as JsonObject),
                ["tenders"] = Displays(t["offers"][other.ToString()] as JsonObject),
                ["expires"] = (long)t["expires"],
                ["accept_at"] = (long)t["accept_at"],
            };
        }

        /// <summary>
        /// My side of an offer: takes the fee sent (team_point), the players named (user_player_ids,
        /// none in a team) and the item counts (items) out of my state into the trade; the reply lists
        /// the players taken and the stacks as they are left.
        /// </summary>
        static JsonObject PutIn(ServerHost h, Request r, JsonObject t)
        {
            JsonObject user = r.Me["user"].AsObject();
            int fee = (int?)r.Args["team_point"] ?? 0;
            if ((int)user["team_point"] < fee)
            {
                throw new ApiError(INSUFFICIENT_TEAM_POINT);
            }
            user["team_point"] = (int)user["team_point"] - fee;
            JsonArray players = r.Me["user_players"].AsArray(), taken = new JsonArray(), stacks = new JsonArray(), items = new JsonArray();
            HashSet<int> inTeams = new HashSet<int>(r.Me["user_teams"].AsArray().SelectMany(team => team.AsObject().Where(kv => kv.Key.StartsWith("user_player_id")).Select(kv => (int)kv.Value)));
            foreach (int id in (r.Args["user_player_ids"] ?? new JsonArray()).AsArray().Select(n => (int)n))
            {
                JsonObject p = players.OfType<JsonObject>().FirstOrDefault(x => (int)x["user_player_id"] == id);
                if (p == null || inTeams.Contains(id))
                {
                    throw new ApiError(TRADE_FORBIDDEN_USER_PLAYER);
                }
                players.Remove(p);
                taken.Add(p);
            }
            foreach (JsonObject i in (r.Args["items"] ?? new JsonArray()).AsArray().OfType<JsonObject>())
            {
                JsonObject stack = r.Me["user_item_stacks"].AsArray().OfType<JsonObject>().FirstOrDefault(x => (int)x["item_id"] == (int)i["item_id"]);
                int cnt = (int)i["cnt"];
                if (stack == null || (int)stack["cnt"] < cnt || cnt <= 0)
                {
                    throw new ApiError(StatusCode.INVALID_ARGUMENT);
                }
                stack["cnt"] = (int)stack["cnt"] - cnt;
                stacks.Add(stack.DeepClone());
                if ((int)stack["cnt"] == 0)
                {
                    r.Me["user_item_stacks"].AsArray().Remove(stack);
                }
                items.Add(new JsonObject { ["item_id"] = (int)i["item_id"], ["cnt"] = cnt, ["expires_at"] = (int?)stack["expires_at"] ?? 0 });
            }
            t["offers"][MyId(h, r).ToString()] = new JsonObject { ["players"] = taken.DeepClone(), ["items"] = items };
            return new JsonObject { ["user"] = user.DeepClone(), ["user_players"] = taken, ["user_item_stacks"] = stacks };
        }

        /// <summary>A new trade with a friend that has none under way.</summary>
        static object TradePropose(ServerHost h, Request r)
        {
            int me = MyId(h, r), other = (int)r.Args["target_user_id"];
            UserById(h, other);
            if (!Friends(h, me).Contains(other) || CurrentTrade(h, me, other) != null)
            {
                throw new ApiError(TRADE_STATE_CHANGE);
            }
            JsonObject t = new JsonObject
            {
                ["user_friendly_trade_id"] = Next(h, "next_user_friendly_trade_id"),
                ["user_id"] = me,
                ["target_user_id"] = other,
                ["stage"] = "proposed",
                ["offers"] = new JsonObject(),
                ["open"] = new JsonArray(),
                ["expires"] = new DateTimeOffset(h.Now + TradeTime).ToUnixTimeSeconds(),
                ["accept_at"] = 0L,
            };
            JsonObject reply = PutIn(h, r, t);
            ((JsonArray)h.State["trades"]).Add(t);
            r.Me["trade_limit_count"] = Math.Max(0, ((int?)r.Me["trade_limit_count"] ?? 0) - 1);
            return reply;
        }

        /// <summary>The trade named by the request, when I am in it and it is as I see it (stage), else TRADE_STATE_CHANGE.</summary>
        static JsonObject MyTrade(ServerHost h, Request r, params string[] stages)
        {
            int me = MyId(h, r);
            JsonObject t = CurrentTrade(h, me, (int)r.Args["target_user_id"]);
            if (t == null || (int)t["user_friendly_trade_id"] != (int)r.Args["user_friendly_trade_id"] || !stages.Contains((string)t["stage"]))
            {
                throw new ApiError(TRADE_STATE_CHANGE);
            }
            return t;
        }

        /// <summary>The counter-offer of the user who was asked.</summary>
        static object TradeReply(ServerHost h, Request r)
        {
            JsonObject t = MyTrade(h, r, "proposed");
            if ((int)t["target_user_id"] != MyId(h, r))
            {
                throw new ApiError(TRADE_STATE_CHANGE);
            }
            t["stage"] = "replied";
            return PutIn(h, r, t);
        }

        /// <summary>The proposer takes the counter-offer: both sides are to receive the other's.</summary>
        static object TradeAccept(ServerHost h, Request r)
        {
            JsonObject t = MyTrade(h, r, "replied");
            if ((int)t["user_id"] != MyId(h, r))
            {
                throw new ApiError(TRADE_STATE_CHANGE);
            }
            t["stage"] = "accepted";
            t["accept_at"] = new DateTimeOffset(h.Now).ToUnixTimeSeconds();
            t["open"] = new JsonArray((int)t["user_id"], (int)t["target_user_id"]);
            return new JsonObject();
        }

        /// <summary>
        /// Declined (by the one asked) or withdrawn (by the proposer) at the state the client saw
        /// (state): my own offer comes back at once, the other side is to receive theirs.
        /// </summary>
        static object TradeEnd(ServerHost h, Request r, string stage)
        {
            int me = MyId(h, r);
            JsonObject t = MyTrade(h, r, "proposed", "replied");
            if (TradeState(h, me, t) != (int)r.Args["state"])
            {
                throw new ApiError(TRADE_STATE_CHANGE);
            }
            int other = (int)t["user_id"] == me ? (int)t["target_user_id"] : (int)t["user_id"];
            t["stage"] = stage;
            t["open"] = new JsonArray(me, other);
            t["expires"] = t["offers"][other.ToString()] == null ? 0 : (long)t["expires"];
            JsonObject reply = Receive(h, r, t, me.ToString());
            if (t["offers"][other.ToString()] == null)
            {
                t["open"].AsArray().Clear();
            }
            return reply;
        }

        /// <summary>What I get of a finished trade: the other's offer when it was accepted, my own back when not.</summary>
        static object TradeReceive(ServerHost h, Request r)
        {
            int me = MyId(h, r);
            JsonObject t = MyTrade(h, r, "accepted", "declined", "withdrawn");
            int other = (int)t["user_id"] == me ? (int)t["target_user_id"] : (int)t["user_id"];
            if ((string)t["stage"] == "accepted")
            {
                int cost = TradeCost(h, t["offers"][other.ToString()] as JsonObject);
                if ((int)r.Me["iap_point"] < cost)
                {
                    throw new ApiError(IAP_POINT_INSUFFICIENCY);
                }
                r.Me["iap_point"] = (int)r.Me["iap_point"] - cost;
            }
            JsonObject reply = Receive(h, r, t, ((string)t["stage"] == "accepted" ? other : me).ToString());
            reply["iap_point"] = (int)r.Me["iap_point"];
            return reply;
        }

        /// <summary>
        /// The CT points an accepted offer costs its receiver, as the client shows it: TRADE_SYSTEM_ONE_TIME_COST
        /// when above 0, else TRADE_SYSTEM_PLAYER_COST_(rarity) a player and TRADE_SYSTEM_ITEM_COST an item.
        /// </summary>
        static int TradeCost(ServerHost h, JsonObject offer)
        {
            Dictionary<string, int> constants = new Dictionary<string, int>();
            foreach (Dictionary<string, string> row in Csv(h, "master", "GameConstants"))
            {
                constants[row["key"]] = Int(row, "value");
            }
            int Constant(string key) => constants.TryGetValue(key, out int value) ? value : 0;
            if (offer == null)
            {
                return 0;
            }
            if (Constant("TRADE_SYSTEM_ONE_TIME_COST") > 0)
            {
                return Constant("TRADE_SYSTEM_ONE_TIME_COST");
            }
            return offer["players"].AsArray().Sum(p => Constant("TRADE_SYSTEM_PLAYER_COST_" + (int)p["rarity_id"]))
                + offer["items"].AsArray().Sum(i => Constant("TRADE_SYSTEM_ITEM_COST") * (int)i["cnt"]);
        }

        /// <summary>
        /// Moves the offer of user side into my state (players under new ids, items onto my stacks),
        /// unless my player list would be over my level's max_player_cnt; I am then done with the trade.
        /// </summary>
        static JsonObject Receive(ServerHost h, Request r, JsonObject t, string side)
        {
            JsonObject offer = t["offers"][side] as JsonObject ?? new JsonObject { ["players"] = new JsonArray(), ["items"] = new JsonArray() };
            JsonArray players = r.Me["user_players"].AsArray(), got = new JsonArray(), stacks = new JsonArray();
            int max = Int(Csv(h, "master", "TeamLevels").First(row => Int(row, "level") == (int)r.Me["user"]["level"]), "max_player_cnt");
            if (players.Count + offer["players"].AsArray().Count > max)
            {
                throw new ApiError(USER_PLAYER_COUNT_FULL);
            }
            foreach (JsonObject p in offer["players"].AsArray().OfType<JsonObject>())
            {
                JsonObject mine = p.DeepClone().AsObject();
                mine["user_player_id"] = Next(h, "next_user_player_id");
                players.Add(mine);
                got.Add(mine.DeepClone());
            }
            foreach (JsonObject i in offer["items"].AsArray().OfType<JsonObject>())
            {
                JsonArray own = r.Me["user_item_stacks"].AsArray();
                JsonObject stack = own.OfType<JsonObject>().FirstOrDefault(x => (int)x["item_id"] == (int)i["item_id"] && (int)x["expires_at"] == (int)i["expires_at"]);
                if (stack == null)
                {
                    own.Add(stack = new JsonObject { ["item_id"] = (int)i["item_id"], ["cnt"] = 0, ["expires_at"] = (int)i["expires_at"] });
                }
                stack["cnt"] = (int)stack["cnt"] + (int)i["cnt"];
                stacks.Add(stack.DeepClone());
            }
            JsonArray open = t["open"].AsArray();
            open.Remove(open.First(u => (int)u == MyId(h, r)));
            return new JsonObject { ["user"] = r.Me["user"].DeepClone(), ["user_players"] = got, ["user_item_stacks"] = stacks };
        }

        /// <summary>My accepted trades, newest first, ten a page (page from 1).</summary>
        static object TradeHistory(ServerHost h, Request r)
        {
            int me = MyId(h, r), page = Math.Max(1, (int?)r.Args["page"] ?? 1);
            List<JsonObject> done = Trades(h).Where(t => (string)t["stage"] == "accepted" && ((int)t["user_id"] == me || (int)t["target_user_id"] == me)).Reverse().ToList();
            return new JsonObject
            {
                ["cnt"] = done.Count,
                ["page_cnt"] = (done.Count + 9) / 10,
                ["trades"] = new JsonArray(done.Skip((page - 1) * 10).Take(10).Select(t => (JsonNode)TradeDetail(h, me, t)).ToArray()),
            };
        }
    }
}
