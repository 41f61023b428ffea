// Stand-in for the game server: the normal (stage) match commands and point recovery by item (match and training points)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// A user's stage progress is "normal_match": {"groups": [{normal_match_group_id, complete_flg}],
    /// "matches": [{normal_match_group_id, normal_match_id, complete_flg}], "player_award_count",
    /// "transaction_id", "normal_match_id"} (the match begun and not yet saved). Match and training points
    /// are not stored: the client counts them from X_point_recovers_at (one point a RECOVERY_TIME_X_POINT
    /// up to the team level's max_X_point, X "match" or "training"), so spending and recovering move that time.
    /// </summary>
    static partial class Commands
    {
        const int INSUFFICIENT_POINT = 204, POINT_ALREADY_FULL = 205, INVALID_MATCH_SCORE = 504,
            INSUFFICIENT_ITEM_CNT = 803, ITEM_EXPIRED = 808;

        /// <summary>The effect_id of the items that give back training points and the day's friendly matches (any other gives match points).</summary>
        const int TrainingPointDrink = 21, FriendlyMatchLetter = 23;

        static partial void AddMatch(Dictionary<string, Handler> handlers)
        {
            handlers["normal_match/get"] = NormalMatchGet;
            handlers["normal_match/begin_match"] = NormalMatchBegin;
            handlers["normal_match/save_match"] = NormalMatchSave;
            handlers["user_item_stack/recover_point_by_item"] = RecoverPointByItem;
        }

        static JsonObject NormalMatchState(JsonObject me)
        {
            return (me["normal_match"] ??= new JsonObject { ["groups"] = new JsonArray(), ["matches"] = new JsonArray(), ["player_award_count"] = 0 }).AsObject();
        }

        /// <summary>The user's group and stage records; the award counts of the player awards taken and offered.</summary>
        static object NormalMatchGet(ServerHost h, Request r)
        {
            JsonObject nm = NormalMatchState(r.Me);
            int group = (int?)r.Args["normal_match_group_id"] ?? 0;
            return new JsonObject
            {
                ["user_normal_match_groups"] = nm["groups"].DeepClone(),
                ["user_normal_matches"] = new JsonArray(nm["matches"].AsArray().Where(m => group == 0 || (int)m["normal_match_group_id"] == group).Select(m => m.DeepClone()).ToArray()),
                ["user_player_award_count"] = (int)nm["player_award_count"],
                ["total_player_award_count"] = Csv(h, "master", "NormalMatchAwards").Count(a => Int(a, "player_id") != 0),
            };
        }

        /// <summary>The points of a kind ("match" or "training") the user has now (as the client counts them).</summary>
        static int Points(ServerHost h, JsonObject user, string kind, out int max, out long now, out int step)
        {
            max = Int(Csv(h, "master", "TeamLevels").First(l => Int(l, "level") == (int)user["level"]), "max_" + kind + "_point");
            step = Int(Csv(h, "master", "GameConstants").First(c => c["key"] == "RECOVERY_TIME_" + kind.ToUpperInvariant() + "_POINT"), "value");
            now = new DateTimeOffset(h.Now).ToUnixTimeSeconds();
            long left = (int)user[kind + "_point_recovers_at"] - now;
            return left <= 0 ? max : Math.Max(max - (int)((left + step - 1) / step), 0);
        }

        /// <summary>Sets the recovery time of the kind so that the user has points (of max).</summary>
        static void SetPoints(JsonObject user, string kind, int points, int max, long now, int step)
        {
            user[kind + "_point_recovers_at"] = points >= max ? 0 : (int)(now + (long)(max - points) * step);
        }

        /// <summary>Takes the stage's match-point cost and opens a transaction for its save.</summary>
        static object NormalMatchBegin(ServerHost h, Request r)
        {
            int matchId = (int)r.Args["normal_match_id"];
            var match = Csv(h, "master", "NormalMatches").FirstOrDefault(m => Int(m, "normal_match_id") == matchId) ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
            JsonObject user = r.Me["user"].AsObject();
            int points = Points(h, user, "match", out int max, out long now, out int step);
            int cost = Int(match, "match_point_cost");
            if (points < cost)
            {
                throw new ApiError(INSUFFICIENT_POINT);
            }
            SetPoints(user, "match", points - cost, max, now, step);
            JsonObject nm = NormalMatchState(r.Me);
            nm["transaction_id"] = Guid.NewGuid().ToString("N");
            nm["normal_match_id"] = matchId;
            return new JsonObject { ["user"] = user.DeepClone(), ["transaction_id"] = (string)nm["transaction_id"] };
        }

        /// <summary>
        /// Saves the begun match: the players' stats and tiredness, "match_exp" EXP to each player who
        /// played and to the team (levels from PlayerLevels / TeamLevels); on a win the stage is cleared
        /// (the group too once all its stages are) and the stage's NormalMatchAwards are given.
        /// </summary>
        static object NormalMatchSave(ServerHost h, Request r)
        {
            JsonObject me = r.Me, nm = NormalMatchState(me);
            if ((string)nm["transaction_id"] == null || (string)r.Args["transaction_id"] != (string)nm["transaction_id"])
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            int userScore = (int)r.Args["user_score"], opponentScore = (int)r.Args["opponent_score"];
            if (userScore < 0 || opponentScore < 0)
            {
                throw new ApiError(INVALID_MATCH_SCORE);
            }
            int matchId = (int)nm["normal_match_id"];
            var match = Csv(h, "master", "NormalMatches").First(m => Int(m, "normal_match_id") == matchId);
            int groupId = Int(match, "normal_match_group_id");
            int exp = (int)h.State["match_exp"];
            var levels = Csv(h, "master", "PlayerLevels");
            JsonArray players = me["user_players"].AsArray();
            foreach (JsonObject sent in r.Args["match_players"].AsArray())
            {
                JsonObject p = players.FirstOrDefault(x => (int)x["user_player_id"] == (int)sent["user_player_id"])?.AsObject() ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
                p["tiredness"] = (int)sent["tiredness"];
                if ((int)sent["play_time"] > 0)
                {
                    p["exp"] = (int)p["exp"] + exp;
                    p["exp_total"] = (int)p["exp_total"] + exp;
                    // PlayerLevels: the EXP a level needs to reach the next, by rarity.
                    for (var need = levels.FirstOrDefault(l => Int(l, "level") == (int)p["level"] && Int(l, "rarity_id") == (int)p["rarity_id"]);
                        need != null && (int)p["exp"] >= Int(need, "exp");
                        need = levels.FirstOrDefault(l => Int(l, "level") == (int)p["level"] && Int(l, "rarity_id") == (int)p["rarity_id"]))
                    {
                        p["exp"] = (int)p["exp"] - Int(need, "exp");
                        p["level"] = (int)p["level"] + 1;
                    }
                }
            }
            JsonObject user = me["user"].AsObject();
            user["exp"] = (int)user["exp"] + exp;
            user["exp_total"] = (int)user["exp_total"] + exp;
            var teamLevels = Csv(h, "master", "TeamLevels");
            for (var next = teamLevels.FirstOrDefault(l => Int(l, "level") == (int)user["level"]);
                next != null && (int)user["exp"] >= Int(next, "exp") && teamLevels.Any(l => Int(l, "level") == (int)user["level"] + 1);
                next = teamLevels.FirstOrDefault(l => Int(l, "level") == (int)user["level"]))
            {
                user["exp"] = (int)user["exp"] - Int(next, "exp");
                user["level"] = (int)user["level"] + 1;
            }
            JsonArray awards = new JsonArray();
            if (userScore > opponentScore)
            {
                JsonArray matches = nm["matches"].AsArray();
                JsonObject record = matches.FirstOrDefault(m => (int)m["normal_match_id"] == matchId)?.AsObject();
                if (record == null)
                {
                    matches.Add(record = new JsonObject { ["normal_match_group_id"] = groupId, ["normal_match_id"] = matchId, ["complete_flg"] = 0 });
                }
                if ((int)record["complete_flg"] == 0)
                {
                    record["complete_flg"] = 1;
                    foreach (var a in Csv(h, "master", "NormalMatchAwards").Where(a => Int(a, "normal_match_id") == matchId))
                    {
                        awards.Add(new JsonObject { ["player_id"] = Int(a, "player_id"), ["item_id"] = Int(a, "item_id"), ["cnt"] = Int(a, "cnt"),
                            ["inventory_type"] = Int(a, "inventory_type"), ["inventory_id"] = Int(a, "inventory_id") });
                        GiveAward(h, me, a);
                    }
                }
                JsonArray groups = nm["groups"].AsArray();
                JsonObject groupRecord = groups.FirstOrDefault(g => (int)g["normal_match_group_id"] == groupId)?.AsObject();
                if (groupRecord == null)
                {
                    groups.Add(groupRecord = new JsonObject { ["normal_match_group_id"] = groupId, ["complete_flg"] = 0 });
                }
                bool all = Csv(h, "master", "NormalMatches").Where(m => Int(m, "normal_match_group_id") == groupId)
                    .All(m => matches.Any(x => (int)x["normal_match_id"] == Int(m, "normal_match_id") && (int)x["complete_flg"] == 1));
                groupRecord["complete_flg"] = all ? 1 : 0;
            }
            nm.Remove("transaction_id");
            nm.Remove("normal_match_id");
            nm["last_result"] = new JsonObject { ["normal_match_id"] = matchId, ["user_score"] = userScore, ["opponent_score"] = opponentScore, ["cheat_log"] = r.Args["cheat_log"]?.DeepClone() };
            return new JsonObject
            {
                ["user"] = user.DeepClone(),
                ["user_players"] = players.DeepClone(),
                ["normal_match_awards"] = awards,
                ["user_raid_boss"] = null,
            };
        }

        /// <summary>An award row: a player (a new user player of level 1) or items into the stacks.</summary>
        static void GiveAward(ServerHost h, JsonObject me, Dictionary<string, string> a)
        {
            if (Int(a, "player_id") != 0)
            {
                var master = Csv(h, "master", "Players").First(p => Int(p, "player_id") == Int(a, "player_id"));
                string now = h.Now.ToString("yyyy-MM-dd HH:mm:ss");
                me["user_players"].AsArray().Add(new JsonObject
                {
                    ["user_player_id"] = Next(h, "next_user_player_id"), ["player_id"] = Int(a, "player_id"), ["level"] = 1, ["exp"] = 0, ["exp_total"] = 0,
                    ["rarity_id"] = Int(master, "rarity_id"), ["tiredness"] = 0, ["skill_id1"] = 0, ["skill_id2"] = 0, ["skill_id3"] = 0,
                    ["created_date"] = now, ["updated_date"] = now,
                });
                JsonObject nm = NormalMatchState(me);
                nm["player_award_count"] = (int)nm["player_award_count"] + 1;
            }
            if (Int(a, "item_id") != 0)
            {
                JsonArray stacks = me["user_item_stacks"].AsArray();
                JsonObject stack = stacks.FirstOrDefault(s => (int)s["item_id"] == Int(a, "item_id") && (int)s["expires_at"] == 0)?.AsObject();
                if (stack == null)
                {
                    stacks.Add(stack = new JsonObject { ["item_id"] = Int(a, "item_id"), ["cnt"] = 0, ["expires_at"] = 0 });
                }
                stack["cnt"] = (int)stack["cnt"] + Int(a, "cnt");
            }
        }

        /// <summary>
        /// Uses one item of the stack (item_id, expires_at): a friendly match letter gives back the day's
        /// friendly matches; a training point item its effect_value training points, any other its
        /// effect_value match points, up to the maximum.
        /// </summary>
        static object RecoverPointByItem(ServerHost h, Request r)
        {
            JsonObject me = r.Me, user = me["user"].AsObject();
            int itemId = (int)r.Args["item_id"], expiresAt = (int)r.Args["expires_at"];
            JsonObject stack = me["user_item_stacks"].AsArray().FirstOrDefault(s => (int)s["item_id"] == itemId && (int)s["expires_at"] == expiresAt)?.AsObject();
            if (stack == null || (int)stack["cnt"] <= 0)
            {
                throw new ApiError(INSUFFICIENT_ITEM_CNT);
            }
            var item = Csv(h, "master", "Items").First(i => Int(i, "item_id") == itemId);
            string kind = Int(item, "effect_id") == TrainingPointDrink ? "training" : "match";
            int points = Points(h, user, kind, out int max, out long now, out int step);
            if (expiresAt != 0 && expiresAt < now)
            {
                throw new ApiError(ITEM_EXPIRED);
            }
            if (Int(item, "effect_id") == FriendlyMatchLetter)
            {
                user["friendly_match_cnt"] = (int)user["max_friendly_match_cnt"];
            }
            else if (points >= max)
            {
                throw new ApiError(POINT_ALREADY_FULL);
            }
            else
            {
                SetPoints(user, kind, Math.Min(points + Int(item, "effect_value"), max), max, now, step);
            }
            stack["cnt"] = (int)stack["cnt"] - 1;
            return new JsonObject { ["user"] = user.DeepClone(), ["user_item_stack"] = stack.DeepClone() };
        }
    }
}
