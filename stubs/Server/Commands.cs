// Stand-in for the game server: the API commands (Network.Command paths), each a small handler over the JSON state
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>The result_code values used here (the client's Network.StatusCode).</summary>
    static class StatusCode
    {
        public const int Success = 0, INVALID_ARGUMENT = 3, INVALID_JSON = 101, SESSION_ERROR = 102,
            INVALID_REQUEST_HASH = 103, USER_NOT_FOUND = 201, WRONG_UUID = 203;
    }

    /// <summary>A failed command: the reply carries only the envelope with this result_code.</summary>
    class ApiError : Exception
    {
        public readonly int Code;

        public ApiError(int code) : base("result_code " + code) { Code = code; }
    }

    /// <summary>The request body and the state's user named by ?user_id= (null when there is none).</summary>
    class Request
    {
        public JsonObject Args;
        public JsonObject User;

        public JsonObject Me { get { return User ?? throw new ApiError(StatusCode.USER_NOT_FOUND); } }
    }

    /// <summary>
    /// A handler reads and changes host.State and returns the reply's data (a JsonObject that the
    /// envelope is added to) or raw bytes. State: "app", "next_*" id counters, "new_user" (the account
    /// a sign-up copies) and "users" by id, each with the reply keys of user/login plus uuid,
    /// session_id and last_login.
    /// </summary>
    static partial class Commands
    {
        public delegate object Handler(ServerHost host, Request r);

        /// <summary>Commands sent before a session exists.</summary>
        public static readonly HashSet<string> NoSession = new HashSet<string> { "user/sign_up", "user/login" };

        public static readonly Dictionary<string, Handler> Handlers = new Dictionary<string, Handler>
        {
            ["user/sign_up"] = SignUp,
            ["user/login"] = Login,
            ["user/get"] = (h, r) => Pick(r.Me, "user", "user_stats", "friend_cnt"),
            ["user/set"] = UserSet,
            ["user/set_tutorial_state"] = (h, r) => { r.Me["user"]["tutorial_state"] = (int)r.Args["tutorial_state"]; return new JsonObject(); },
            ["team/get_user_teams"] = (h, r) => Pick(r.Me, "user_teams", "user_players"),
            ["app/get_master_data"] = (h, r) => h.MasterZip,
            ["app/get_operation_data"] = (h, r) => h.OperationZip,
        };

        /// <summary>Each area's commands, from its own file (Commands.AREA.cs).</summary>
        static Commands()
        {
            AddAccount(Handlers);
            AddTeam(Handlers);
            AddMatch(Handlers);
            AddMatchModes(Handlers);
            AddArena(Handlers);
            AddItems(Handlers);
            AddInventory(Handlers);
            AddSocial(Handlers);
        }

        static partial void AddAccount(Dictionary<string, Handler> handlers);
        static partial void AddTeam(Dictionary<string, Handler> handlers);
        static partial void AddMatch(Dictionary<string, Handler> handlers);
        static partial void AddMatchModes(Dictionary<string, Handler> handlers);
        static partial void AddArena(Dictionary<string, Handler> handlers);
        static partial void AddItems(Dictionary<string, Handler> handlers);
        static partial void AddInventory(Dictionary<string, Handler> handlers);
        static partial void AddSocial(Dictionary<string, Handler> handlers);

        /// <summary>A copy of the named members of o.</summary>
        static JsonObject Pick(JsonObject o, params string[] names)
        {
            return new JsonObject(names.Select(n => KeyValuePair.Create(n, o[n]?.DeepClone())));
        }

        /// <summary>The rows of a master or operation CSV file as column -> value.</summary>
        internal static List<Dictionary<string, string>> Csv(ServerHost h, string folder, string table)
        {
            string file = Path.Combine(h.Source(folder), table + ".csv");
            if (!File.Exists(file))
            {
                return new List<Dictionary<string, string>>();
            }
            string[] lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
            string[] head = lines[0].TrimStart('\uFEFF').Split(',');
            return lines.Skip(1).Select(l => l.Split(',')).Select(v => head.Select((c, i) => KeyValuePair.Create(c, i < v.Length ? v[i] : ""))
                .ToDictionary(p => p.Key, p => p.Value)).ToList();
        }

        static int Int(Dictionary<string, string> row, string column)
        {
            int value;
            return row.TryGetValue(column, out string cell) && int.TryParse(cell, out value) ? value : 0;
        }

        /// <summary>The list under key, made when missing.</summary>
        static JsonArray List(JsonObject o, string key)
        {
            return (o[key] ??= new JsonArray()).AsArray();
        }

        static int Next(ServerHost h, string counter)
        {
            int id = (int)h.State[counter];
            h.State[counter] = id + 1;
            return id;
        }

        /// <summary>
        /// New account from "new_user": nickname, favourite team and uuid from the request, fresh ids
        /// for its players and team, the first five players starting and the rest on the bench.
        /// </summary>
        static object SignUp(ServerHost h, Request r)
        {
            string nickname = (string)r.Args["nickname"];
            if (string.IsNullOrWhiteSpace(nickname))
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            JsonObject u = h.State["new_user"].DeepClone().AsObject();
            u["uuid"] = (string)r.Args["uuid"];
            u["user"]["nickname"] = nickname;
            u["user"]["original_team_id"] = (int)r.Args["original_team_id"];
            string now = h.Now.ToString("yyyy-MM-dd HH:mm:ss");
            JsonObject team = u["user_teams"][0].AsObject();
            team["user_team_id"] = Next(h, "next_user_team_id");
            int slot = 0;
            foreach (JsonObject p in u["user_players"].AsArray())
            {
                p["user_player_id"] = Next(h, "next_user_player_id");
                p["created_date"] = now;
                p["updated_date"] = now;
                team[slot < 5 ? "user_player_id" + (slot + 1) : "user_player_id_bench" + (slot - 4)] = (int)p["user_player_id"];
                slot++;
            }
            int id = Next(h, "next_user_id");
            h.State["users"][id.ToString()] = u;
            return new JsonObject { ["user_id"] = id };
        }

        /// <summary>
        /// Binds the device's uuid on the first login (another uuid later: WRONG_UUID), opens a new
        /// session and, on the first login of a day (UTC), counts the day and gives the next daily
        /// login bonus (ids 1..rows of DailyLoginBonuses, in turn), whose rewards go to the delivery box.
        /// </summary>
        static object Login(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            string uuid = (string)r.Args["uuid"] ?? "";
            if (!string.IsNullOrEmpty((string)u["uuid"]) && (string)u["uuid"] != uuid)
            {
                throw new ApiError(StatusCode.WRONG_UUID);
            }
            u["uuid"] = uuid;
            u["session_id"] = Guid.NewGuid().ToString("N");
            JsonObject user = u["user"].AsObject();
            string today = h.Now.ToString("yyyy-MM-dd");
            int bonus = 0;
            if ((string)u["last_login"] != today)
            {
                u["last_login"] = today;
                user["login_days"] = (int)user["login_days"] + 1;
                List<Dictionary<string, string>> days = Csv(h, "operation", "DailyLoginBonuses");
                if (days.Count > 0)
                {
                    bonus = (int)user["daily_login_bonus_day"] % days.Count + 1;
                    user["daily_login_bonus_day"] = bonus;
                    Dictionary<string, string> day = days.First(d => Int(d, "daily_login_bonus_id") == bonus);
                    for (int i = 1; i <= 4; i++)
                    {
                        DeliverReward(h, u, Int(day, "player_id" + i), Int(day, "inventory_category_id" + i), Int(day, "inventory_value_id" + i), Int(day, "item_id" + i), Int(day, "cnt" + i), ReasonLoginBonus);
                    }
                }
            }
            JsonObject reply = Pick(u, "session_id", "user", "user_stats", "user_teams", "user_players", "user_item_stacks",
                "iap_point", "mission_ids", "friend_cnt", "registered_account_transfer");
            reply["daily_login_bonus_id"] = bonus;
            reply["special_login_bonus_id"] = 0;
            reply["beginner_login_bonus_id"] = 0;
            reply["valid_nickname"] = true;
            return reply;
        }

        /// <summary>A reward into the delivery box for a reason: cnt of a player (one entry each), else of an inventory item (category and value), else of an item.</summary>
        static void DeliverReward(ServerHost h, JsonObject u, int playerId, int inventoryCategory, int inventoryValue, int itemId, int cnt, int reason)
        {
            if (playerId > 0)
            {
                for (int n = 0; n < cnt; n++)
                {
                    Deliver(h, u, "player", new JsonObject { ["player_id"] = playerId, ["level"] = 1 }, reason);
                }
            }
            else if (inventoryCategory > 0)
            {
                Deliver(h, u, "inventory", new JsonObject { ["delivery_category_id"] = inventoryCategory, ["delivery_value_id"] = inventoryValue, ["count"] = cnt }, reason);
            }
            else if (itemId > 0)
            {
                Deliver(h, u, "item", new JsonObject { ["item_id"] = itemId, ["cnt"] = cnt }, reason);
            }
        }

        /// <summary>Nickname and/or favourite team, whichever the request carries.</summary>
        static object UserSet(ServerHost h, Request r)
        {
            JsonObject user = r.Me["user"].AsObject();
            if (r.Args["nickname"] != null)
            {
                user["nickname"] = (string)r.Args["nickname"];
            }
            if (r.Args["original_team_id"] != null)
            {
                user["original_team_id"] = (int)r.Args["original_team_id"];
            }
            return new JsonObject();
        }
    }
}
