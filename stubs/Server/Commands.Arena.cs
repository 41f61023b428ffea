// Stand-in for the game server: the arena commands (arena/*) and the debug commands (debug/*)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// State: "arena_event" (the running event: arena_group_id, event_start_at, event_end_at, arena_gachas;
    /// null when none) and, on each user who takes part, "arena" (arena_grade_id, total_point, wins, loses,
    /// is_grade_down, match_histories).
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
            // The arena's opponent team request (MessageArenaGetOpponentTeam) uses this path.
            handlers["training/unfriendly_match/get_opponent_team"] = OpponentTeam;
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

        /// <summary>The rows of a master or operation CSV (plain cells: no quotes), numbers as numbers.</summary>
        static List<JsonObject> CsvTable(ServerHost h, string folder, string table)
        {
            string file = System.IO.Path.Combine(h.Source(folder), table + ".csv");
            if (!System.IO.File.Exists(file))
            {
                return new List<JsonObject>();
            }
            string[] lines = System.IO.File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
            string[] names = lines[0].Split(',');
            return lines.Skip(1).Select(l => new JsonObject(l.Split(',').Select((v, i) =>
                KeyValuePair.Create(names[i], int.TryParse(v, out int n) ? JsonValue.Create(n) : (JsonNode)JsonValue.Create(v))))).ToList();
        }

        /// <summary>The running event with the user's own record, or a null current_event.</summary>
        static object ArenaStatus(ServerHost h, Request r)
        {
            JsonObject ev = h.State["arena_event"]?.DeepClone().AsObject();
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
            Func<string, Func<JsonObject, bool>, JsonArray> rows = (table, reached) =>
                new JsonArray(CsvTable(h, "master", table).Where(a => (int)a["arena_group_id"] == group && reached(a)).ToArray());
            return new JsonObject
            {
                ["total_point_awards"] = rows("ArenaTotalPointAwards", a => (int)a["require_point"] <= point),
                ["daily_point_awards"] = new JsonArray(),
                ["final_grade_awards"] = rows("ArenaFinalGradeAwards", a => (int)a["arena_grade_id"] == grade),
                ["total_ranking_awards"] = rows("ArenaTotalRankingAwards", a => (int)a["rank_start"] <= rank && rank <= (int)a["rank_end"]),
                ["grade_ranking_awards"] = new JsonArray(),
            };
        }

        /// <summary>Another user's first team and its players.</summary>
        static object OpponentTeam(ServerHost h, Request r)
        {
            JsonObject u = h.State["users"][((int)r.Args["opponent_user_id"]).ToString()] as JsonObject ?? throw new ApiError(StatusCode.USER_NOT_FOUND);
            return new JsonObject { ["opponent_team"] = u["user_teams"][0].DeepClone(), ["opponent_players"] = u["user_players"].DeepClone() };
        }
    }
}
