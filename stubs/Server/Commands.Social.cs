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
    /// "greetings", each sent one ({user_id: sender, target_user_id, greeting_message_id, created_at}).
    /// </summary>
    static partial class Commands
    {
        /// <summary>The client's Network.StatusCode values of these commands.</summary>
        const int FRIENDSHIP_NOT_FOUND = 1103, FRIENDSHIP_ALREADY_PROPOSING = 1111, FRIENDSHIP_ALREADY_PROPOSED = 1112, FRIENDSHIP_ALREADY_ACCEPTED = 1113;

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
                ["trade_state"] = 0,
                ["trade_expires"] = 0,
            };
        }

        /// <summary>The caller's friends, the users it has asked and those who have asked it.</summary>
        static object FriendList(ServerHost h, Request r)
        {
            int me = MyId(h, r);
            JsonArray friends = new JsonArray(), proposing = new JsonArray(), proposed = new JsonArray();
            foreach (JsonObject f in h.State["friendships"].AsArray().OfType<JsonObject>().Where(f => (int)f["user_id"] == me || (int)f["target_user_id"] == me))
            {
                int other = (int)f["user_id"] == me ? (int)f["target_user_id"] : (int)f["user_id"];
                ((bool)f["accepted"] ? friends : (int)f["user_id"] == me ? proposing : proposed).Add(FriendData(h, me, other));
            }
            return new JsonObject { ["friends"] = friends, ["proposing"] = proposing, ["proposed"] = proposed, ["ban"] = new JsonArray(), ["trade_limit_count"] = 0 };
        }

        /// <summary>Keeps the greeting for its receiver.</summary>
        static object GreetingSend(ServerHost h, Request r)
        {
            int target = (int)r.Args["target_user_id"];
            UserById(h, target);
            JsonArray greetings = (h.State["greetings"] ??= new JsonArray()).AsArray();
            greetings.Add(new JsonObject
            {
                ["user_id"] = MyId(h, r),
                ["target_user_id"] = target,
                ["greeting_message_id"] = (int)r.Args["greeting_message_id"],
                ["created_at"] = new DateTimeOffset(h.Now).ToUnixTimeSeconds(),
            });
            return new JsonObject();
        }
    }
}
