// Stand-in for the game server: the social commands (another user's profile, friends, greetings, trade)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// State: "friendships", one entry a pair ({user_id: who proposed, target_user_id, accepted}).
    /// </summary>
    static partial class Commands
    {
        static partial void AddSocial(Dictionary<string, Handler> handlers)
        {
            handlers["user/get_other"] = GetOther;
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
    }
}
