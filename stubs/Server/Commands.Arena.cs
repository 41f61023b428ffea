// Stand-in for the game server: the arena commands (arena/*) and the debug commands (debug/*)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// State: "arena_event" (the running event: arena_group_id, event_start_at, event_end_at, arena_gachas,
    /// and what a match gives: win_point / lose_point, grade_up_point (a total that crosses a multiple of it
    /// moves up a grade of the group's ArenaGrades), ticket_item_id with win_tickets / lose_tickets; null
    /// when none) and, on each user who takes part, "arena" (arena_grade_id, total_point, wins, loses,
    /// is_grade_down, match_histories, and the begun match's transaction_id and opponent_user_id).
    /// </summary>
    static partial class Commands
    {
        static partial void AddArena(Dictionary<string, Handler> handlers)
        {
            handlers["arena/get_status"] = ArenaStatus;
            handlers["arena/get_matching"] = ArenaMatching;
            handlers["arena/get_match_histories"] = (h, r) => new JsonObject { ["match_histories"] = r.Me["arena"]?["match_histories"]?.DeepClone() ?? new JsonArray() };
            handlers["arena/get_ranking"] = ArenaRanking;
            handlers["arena/get_awards"] = ArenaAwards;
            handlers["arena/begin_match"] = ArenaBegin;
            handlers["arena/save_match"] = ArenaSave;
            // The debug menu's grants (destination 2: straight to the user); each reply echoes what was granted.
            handlers["debug/add_item"] = (h, r) =>
            {
                AddItem(r.Me, (int)r.Args["item_id"], (int)r.Args["cnt"]);
                return Pick(r.Args, "destination", "item_id", "cnt");
            };
            handlers["debug/add_team_point"] = (h, r) =>
            {
                r.Me["user"]["team_point"] = (int)r.Me["user"]["team_point"] + (int)r.Args["team_point"];
                return Pick(r.Args, "destination", "team_point");
            };
            handlers["debug/add_player"] = (h, r) =>
            {
                List(r.Me, "user_players").Add(NewPlayer(h, (int)r.Args["player_id"], (int)r.Args["level"]));
                return Pick(r.Args, "destination", "player_id", "level");
            };
        }

        /// <summary>The users taking part in the arena, best total first.</summary>
        static List<KeyValuePair<string, JsonObject>> ArenaUsers(ServerHost h)
        {
            return h.State["users"].AsObject().Select(u => KeyValuePair.Create(u.Key, u.Value.AsObject()))
                .Where(u => u.Value["arena"] != null).OrderByDescending(u => (int)u.Value["arena"]["total_point"]).ToList();
        }

        /// <summary>1 for the best total; 0 for a user not taking part.</summary>
        static int ArenaRank(ServerHost h, JsonObject u)
        {
            return u["arena"] == null ? 0 : ArenaUsers(h).FindIndex(x => x.Value == u) + 1;
        }

        /// <summary>
        /// The running event with the user's own record, or a null current_event: none, or one whose matches
        /// and draws have all ended.
        /// </summary>
        static object ArenaStatus(ServerHost h, Request r)
        {
            JsonObject ev = h.State["arena_event"]?.DeepClone().AsObject();
            if (ev != null && h.Now >= DateTime.Parse((string)ev["event_end_at"]) && ev["arena_gachas"].AsArray().All(g => (long)g["end_at"] <= Unix(h)))
            {
                ev = null;
            }
            JsonObject arena = r.Me["arena"]?.AsObject();
            if (ev != null)
            {
                ev["user_grade"] = (int?)arena?["arena_grade_id"] ?? 0;
                ev["is_grade_down"] = (bool?)arena?["is_grade_down"] ?? false;
                ev["user_rank"] = ArenaRank(h, r.Me);
                ev["user_total_wins"] = (int?)arena?["wins"] ?? 0;
                ev["user_total_loses"] = (int?)arena?["loses"] ?? 0;
                ev["user_total_point"] = (int?)arena?["total_point"] ?? 0;
            }
            return new JsonObject { ["current_event"] = ev };
        }

        /// <summary>The other users taking part, as opponents.</summary>
        static object ArenaMatching(ServerHost h, Request r)
        {
            JsonArray users = new JsonArray();
            foreach (var u in ArenaUsers(h).Where(u => u.Value != r.Me))
            {
                JsonObject user = u.Value["user"].AsObject(), arena = u.Value["arena"].AsObject();
                users.Add(new JsonObject
                {
                    ["opponent_user_id"] = int.Parse(u.Key),
                    ["opponent_user_nickname"] = (string)user["nickname"],
                    ["opponent_user_level"] = (int)user["level"],
                    ["opponent_user_team_id"] = (int)user["original_team_id"],
                    ["opponent_user_grade_id"] = (int)arena["arena_grade_id"],
                    ["opponent_match_wins"] = (int)arena["wins"],
                    ["opponent_match_loses"] = (int)arena["loses"],
                });
            }
            return new JsonObject { ["users"] = users };
        }

        /// <summary>Ranks rank_start..rank_end of the users taking part, the user's own rank and their count.</summary>
        static object ArenaRanking(ServerHost h, Request r)
        {
            var all = ArenaUsers(h);
            int start = Math.Max(1, (int)r.Args["rank_start"]), end = (int)r.Args["rank_end"];
            JsonArray users = new JsonArray();
            for (int rank = start; rank <= Math.Min(end, all.Count); rank++)
            {
                JsonObject user = all[rank - 1].Value["user"].AsObject(), arena = all[rank - 1].Value["arena"].AsObject();
                users.Add(new JsonObject
                {
                    ["user_id"] = int.Parse(all[rank - 1].Key),
                    ["nickname"] = (string)user["nickname"],
                    ["original_team_id"] = (int)user["original_team_id"],
                    ["rank"] = rank,
                    ["arena_grade_id"] = (int)arena["arena_grade_id"],
                    ["total_arena_point"] = (int)arena["total_point"],
                    ["match_wins"] = (int)arena["wins"],
                    ["match_loses"] = (int)arena["loses"],
                });
            }
            return new JsonObject { ["user_rank"] = ArenaRank(h, r.Me), ["users"] = users, ["user_count"] = all.Count };
        }

        /// <summary>The award rows of the group the user has reached: point totals, the grade and the rank.</summary>
        static object ArenaAwards(ServerHost h, Request r)
        {
            int group = (int)r.Args["arena_group_id"];
            JsonObject arena = r.Me["arena"]?.AsObject();
            int point = (int?)arena?["total_point"] ?? 0, grade = (int?)arena?["arena_grade_id"] ?? 0, rank = ArenaRank(h, r.Me);
            Func<string, Func<Dictionary<string, string>, bool>, JsonArray> rows = (table, reached) => new JsonArray(Csv(h, "master", table)
                .Where(a => Int(a, "arena_group_id") == group && reached(a)).Select(a => (JsonNode)new JsonObject(a.Select(c => KeyValuePair.Create(c.Key, (JsonNode)Int(a, c.Key))))).ToArray());
            return new JsonObject
            {
                ["total_point_awards"] = rows("ArenaTotalPointAwards", a => Int(a, "require_point") <= point),
                ["daily_point_awards"] = new JsonArray(),
                ["final_grade_awards"] = rows("ArenaFinalGradeAwards", a => Int(a, "arena_grade_id") == grade),
                ["total_ranking_awards"] = rows("ArenaTotalRankingAwards", a => Int(a, "rank_start") <= rank && rank <= Int(a, "rank_end")),
                ["grade_ranking_awards"] = new JsonArray(),
            };
        }

        /// <summary>Takes the grade's match-point cost and opens a transaction against the opponent.</summary>
        static object ArenaBegin(ServerHost h, Request r)
        {
            JsonObject arena = r.Me["arena"]?.AsObject() ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
            int opponent = (int)r.Args["opponent_user_id"];
            OtherUser(h, opponent);
            JsonObject user = r.Me["user"].AsObject();
            int points = Points(h, user, "match", out int max, out long now, out int step);
            int cost = Int(Csv(h, "master", "ArenaGrades").FirstOrDefault(g => Int(g, "arena_grade_id") == (int)arena["arena_grade_id"]) ?? new Dictionary<string, string>(), "match_point_cost");
            if (points < cost)
            {
                throw new ApiError(INSUFFICIENT_POINT);
            }
            SetPoints(user, "match", points - cost, max, now, step);
            arena["transaction_id"] = Guid.NewGuid().ToString("N");
            arena["opponent_user_id"] = opponent;
            return new JsonObject { ["transaction_id"] = (string)arena["transaction_id"] };
        }

        /// <summary>
        /// Saves the begun match: the event's points and tickets for a win or a loss, the record and the
        /// history; the grade moves up when the total crosses a multiple of grade_up_point; the point awards
        /// of the group passed on the way go to the delivery box (award_item_type 1 a player, 2 an item, 3 an inventory item).
        /// </summary>
        static object ArenaSave(ServerHost h, Request r)
        {
            JsonObject me = r.Me, arena = me["arena"]?.AsObject(), ev = h.State["arena_event"]?.AsObject();
            if (arena == null || ev == null || (string)arena["transaction_id"] == null || (string)r.Args["transaction_id"] != (string)arena["transaction_id"])
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            int userScore = (int)r.Args["user_score"], opponentScore = (int)r.Args["opponent_score"];
            bool win = userScore > opponentScore;
            int before = (int)arena["total_point"], after = before + (int)ev[win ? "win_point" : "lose_point"];
            int group = (int)ev["arena_group_id"], step = (int)ev["grade_up_point"];
            arena["total_point"] = after;
            arena[win ? "wins" : "loses"] = (int)arena[win ? "wins" : "loses"] + 1;
            bool gradeUp = after / step > before / step && Csv(h, "master", "ArenaGrades").Any(g => Int(g, "arena_group_id") == group && Int(g, "arena_grade_id") == (int)arena["arena_grade_id"] + 1);
            if (gradeUp)
            {
                arena["arena_grade_id"] = (int)arena["arena_grade_id"] + 1;
            }
            JsonObject opponent = OtherUser(h, (int)arena["opponent_user_id"]);
            List(arena, "match_histories").Add(new JsonObject
            {
                ["opponent_user_id"] = (int)arena["opponent_user_id"], ["opponent_user_nickname"] = (string)opponent["user"]["nickname"],
                ["opponent_user_level"] = (int)opponent["user"]["level"], ["opponent_user_team_id"] = (int)opponent["user"]["original_team_id"],
                ["user_score"] = userScore, ["opponent_score"] = opponentScore, ["match_state"] = 1,
            });
            arena.Remove("transaction_id");
            int ticket = (int)ev["ticket_item_id"], tickets = (int)ev[win ? "win_tickets" : "lose_tickets"];
            AddItem(me, ticket, tickets);
            JsonArray awards = new JsonArray();
            foreach (var a in Csv(h, "master", "ArenaTotalPointAwards").Where(a => Int(a, "arena_group_id") == group && before < Int(a, "require_point") && Int(a, "require_point") <= after))
            {
                int type = Int(a, "award_item_type"), id = Int(a, "award_item_id");
                DeliverReward(h, me, type == 1 ? id : 0, type == 3 ? Int(a, "award_item_category") : 0, id, type == 2 ? id : 0, Int(a, "award_item_count"), ReasonArena);
                awards.Add(new JsonObject
                {
                    ["arena_group_id"] = group, ["require_point"] = Int(a, "require_point"),
                    ["award"] = new JsonArray(new JsonObject { ["item_type"] = Int(a, "award_item_type"), ["item_category"] = Int(a, "award_item_category"), ["item_id"] = Int(a, "award_item_id"), ["item_count"] = Int(a, "award_item_count") }),
                });
            }
            return new JsonObject
            {
                ["before_total_point"] = before, ["after_total_point"] = after, ["is_grade_up"] = gradeUp,
                ["total_point_awards"] = awards, ["daily_point_awards"] = new JsonArray(),
                ["award_gacha_ticket"] = new JsonObject { ["item_type"] = 2, ["item_category"] = 0, ["item_id"] = ticket, ["item_count"] = tickets },
                ["user"] = me["user"].DeepClone(), ["user_players"] = me["user_players"].DeepClone(), ["arena_grade_id"] = (int)arena["arena_grade_id"],
            };
        }
    }
}
