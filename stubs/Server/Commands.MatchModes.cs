// Stand-in for the game server: the other match modes (special match, raid, friendly and unfriendly matches, championship)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// State: the top-level "special_match_groups", "raid_groups", "raid_bosses" (each group's boss of a level after the first) and "championships" (each with its
    /// "phase_schedules" and, while a ranking is being decided, "ranking_decided_at"); per user "user_special_match_groups", "user_special_matches",
    /// "user_raid_bosses", "user_raid_group_results", "friendly_match_results",
    /// "unfriendly_match_results", "championship_entries" (by schedule id, with the entered team and
    /// the results), "championship_previous_results" (by open number: a finished competition's result,
    /// answered once) and "match_transaction" (the match begun and not yet saved). The state's
    /// "gachas" are the groups' draws (gacha/play of the Items area draws them).
    /// </summary>
    static partial class Commands
    {
        const int INVALID_SCHEDULE = 501, NO_CHAMPIONSHIP_ENTRY = 502,
            CHAMPIONSHIP_DECISION_RANKING = 507, INVALID_ENTRY_TEAM_REGULATION = 508, MATCH_SCHEDULE_NOT_FOUND = 505, FRIENDLY_MATCH_COUNT_EXHAUSTED = 1201, USER_TRANSACTION_NOT_FOUND = 1001;

        static partial void AddMatchModes(Dictionary<string, Handler> handlers)
        {
            handlers["special_match/get"] = SpecialMatchGetGroups;
            handlers["special_match/begin_match"] = SpecialMatchBegin;
            handlers["special_match/save_match"] = SpecialMatchSave;
            handlers["raid/begin_match"] = RaidBegin;
            handlers["raid/save_match"] = RaidSave;
            handlers["raid/get_ranking"] = RaidRanking;
            foreach (string kind in new[] { "friendly", "unfriendly" })
            {
                string results = kind + "_match_results";
                handlers["training/" + kind + "_match/get_opponents"] = (h, r) => new JsonObject { ["opponents"] = new JsonArray(
                    Others(h, r).Select(o => (JsonNode)new JsonObject { ["user"] = FriendOf(o.Key, o.Value), ["challenged_at"] = 0 }).ToArray()) };
                handlers["training/" + kind + "_match/get_results"] = (h, r) => new JsonObject { ["friendly_match_results"] = List(r.Me, results).DeepClone() };
                handlers["training/" + kind + "_match/get_opponent_team"] = (h, r) => OpponentTeam(h, (int)r.Args["opponent_user_id"]);
                handlers["training/" + kind + "_match/begin_match"] = (h, r) => UserMatchBegin(h, r, kind);
                handlers["training/" + kind + "_match/save_match"] = (h, r) => UserMatchSave(h, r, kind);
            }
            handlers["championship/get_list"] = (h, r) => new JsonObject { ["championships"] = new JsonArray(
                List(h.State, "championships").OfType<JsonObject>().Where(c => OpenPhase(h, c) != null).Select(c => (JsonNode)Pick(c, "open_number", "min_rarity", "max_rarity")).ToArray()) };
            handlers["championship/get_detail"] = ChampionshipDetail;
            handlers["championship/entry"] = ChampionshipEntry;
            handlers["championship/get_match_opponent"] = ChampionshipOpponent;
            handlers["championship/begin_match"] = ChampionshipBegin;
            handlers["championship/save_match"] = ChampionshipSave;
            handlers["championship/get_entry_teams"] = (h, r) => new JsonObject { ["entry_teams"] = new JsonArray(ChampionshipEntryTeams(r.Me).Select(t => t.DeepClone()).ToArray()) };
        }

        /// <summary>The teams of the user's championship entries (their players can't be sold or used up).</summary>
        internal static IEnumerable<JsonNode> ChampionshipEntryTeams(JsonObject me)
        {
            return (me["championship_entries"] as JsonObject)?.Select(e => e.Value["team"]) ?? Enumerable.Empty<JsonNode>();
        }

        static int UnixNow(ServerHost h)
        {
            return (int)new DateTimeOffset(h.Now).ToUnixTimeSeconds();
        }

        static Dictionary<string, string> Row(ServerHost h, string folder, string table, string key, int id)
        {
            return Csv(h, folder, table).FirstOrDefault(n => n[key] == id.ToString()) ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
        }

        static int Constant(ServerHost h, string key)
        {
            var row = Csv(h, "master", "GameConstants").FirstOrDefault(n => n["key"] == key);
            return row == null ? 0 : (int)double.Parse(row["value"], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Takes cost match or training points ("match"/"training"), as the client counts them (Points/SetPoints).</summary>
        static void SpendPoint(ServerHost h, JsonObject user, string point, int cost)
        {
            int points = Points(h, user, point, out int max, out long now, out int step);
            if (points < cost)
            {
                throw new ApiError(INSUFFICIENT_POINT);
            }
            SetPoints(user, point, points - cost, max, now, step);
        }

        /// <summary>Remembers the match begun; its save must send the same transaction id.</summary>
        static JsonObject BeginTransaction(ServerHost h, Request r, JsonObject match)
        {
            string id = Guid.NewGuid().ToString("N");
            match["transaction_id"] = id;
            r.Me["match_transaction"] = match;
            return new JsonObject { ["user"] = r.Me["user"].DeepClone(), ["transaction_id"] = id };
        }

        static JsonObject EndTransaction(Request r, string kind)
        {
            JsonObject match = r.Me["match_transaction"] as JsonObject;
            if (match == null || (string)match["kind"] != kind || (string)match["transaction_id"] != (string)r.Args["transaction_id"])
            {
                throw new ApiError(USER_TRANSACTION_NOT_FOUND);
            }
            r.Me.Remove("match_transaction");
            return match;
        }

        /// <summary>The players sent in match_players get their tiredness stored.</summary>
        static JsonArray SavePlayers(Request r)
        {
            foreach (JsonObject sent in (r.Args["match_players"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                JsonObject p = r.Me["user_players"].AsArray().OfType<JsonObject>().FirstOrDefault(n => (int)n["user_player_id"] == (int)sent["user_player_id"]);
                if (p != null && sent["tiredness"] != null)
                {
                    p["tiredness"] = (int)sent["tiredness"];
                }
            }
            return r.Me["user_players"].DeepClone().AsArray();
        }

        /// <summary>The groups and draws of the state and the user's progress in them.</summary>
        static object SpecialMatchGetGroups(ServerHost h, Request r)
        {
            JsonObject reply = Pick(h.State, "special_match_groups", "raid_groups", "gachas");
            foreach (string key in new[] { "user_special_match_groups", "user_special_matches", "user_item_stacks", "user_raid_group_results", "user_raid_bosses" })
            {
                reply[key] = List(r.Me, key).DeepClone();
            }
            reply["previous_user_raid_group_result"] = r.Me["previous_user_raid_group_result"]?.DeepClone();
            return reply;
        }

        static object SpecialMatchBegin(ServerHost h, Request r)
        {
            int id = (int)r.Args["special_match_id"];
            SpendPoint(h, r.Me["user"].AsObject(), "match", int.Parse(Row(h, "master", "SpecialMatches", "special_match_id", id)["match_point_cost"]));
            return BeginTransaction(h, r, new JsonObject { ["kind"] = "special", ["special_match_id"] = id });
        }

        /// <summary>
        /// A win completes the match (and its group once every match of the group is complete); the
        /// match's group counts the tickets of SPECIAL_MATCH_WIN_TICKET per win.
        /// </summary>
        static object SpecialMatchSave(ServerHost h, Request r)
        {
            JsonObject match = EndTransaction(r, "special");
            int id = (int)match["special_match_id"];
            var master = Row(h, "master", "SpecialMatches", "special_match_id", id);
            int groupId = int.Parse(master["special_match_group_id"]);
            bool win = (int)r.Args["user_score"] > (int)r.Args["opponent_score"];
            JsonArray matches = List(r.Me, "user_special_matches");
            JsonObject um = matches.OfType<JsonObject>().FirstOrDefault(n => (int)n["special_match_id"] == id);
            if (um == null)
            {
                matches.Add(um = new JsonObject { ["special_match_group_id"] = groupId, ["special_match_id"] = id, ["complete_flg"] = 0 });
            }
            JsonArray groups = List(r.Me, "user_special_match_groups");
            JsonObject ug = groups.OfType<JsonObject>().FirstOrDefault(n => (int)n["special_match_group_id"] == groupId);
            if (ug == null)
            {
                groups.Add(ug = new JsonObject { ["special_match_group_id"] = groupId, ["complete_flg"] = 0, ["total_ticket"] = 0, ["rank"] = 0 });
            }
            if (win)
            {
                um["complete_flg"] = 1;
                ug["total_ticket"] = (int)ug["total_ticket"] + Constant(h, "SPECIAL_MATCH_WIN_TICKET");
                bool all = Csv(h, "master", "SpecialMatches").Where(n => n["special_match_group_id"] == groupId.ToString())
                    .All(n => matches.OfType<JsonObject>().Any(m => (string)m["special_match_id"].ToString() == n["special_match_id"] && (int)m["complete_flg"] == 1));
                ug["complete_flg"] = all ? 1 : 0;
            }
            return new JsonObject
            {
                ["user"] = r.Me["user"].DeepClone(),
                ["user_players"] = SavePlayers(r),
                ["special_match_awards"] = new JsonArray(),
                ["user_raid_boss"] = null,
            };
        }

        static JsonObject RaidBoss(Request r, int userRaidBossId)
        {
            return List(r.Me, "user_raid_bosses").OfType<JsonObject>().FirstOrDefault(n => (int)n["user_raid_boss_id"] == userRaidBossId)
                ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
        }

        /// <summary>Takes the match points the client counted (none on a first challenge) and a boost item when one is named.</summary>
        static object RaidBegin(ServerHost h, Request r)
        {
            JsonObject boss = RaidBoss(r, (int)r.Args["user_raid_boss_id"]);
            SpendPoint(h, r.Me["user"].AsObject(), "match", (int)r.Args["match_point"]);
            int item = (int?)r.Args["item_id"] ?? 0;
            if (item > 0)
            {
                JsonObject stack = List(r.Me, "user_item_stacks").OfType<JsonObject>().FirstOrDefault(n => (int)n["item_id"] == item && (int)n["cnt"] > 0)
                    ?? throw new ApiError(INSUFFICIENT_ITEM_CNT);
                stack["cnt"] = (int)stack["cnt"] - 1;
            }
            JsonObject reply = BeginTransaction(h, r, new JsonObject
            {
                ["kind"] = "raid",
                ["user_raid_boss_id"] = (int)boss["user_raid_boss_id"],
                ["team_power"] = (int)r.Args["team_power"],
            });
            reply["user_item_stacks"] = r.Me["user_item_stacks"].DeepClone();
            return reply;
        }

        /// <summary>
        /// The boss's damage: the team power of the begin times RAID_DAMAGE_MATCH_WIN_RATE or
        /// _LOSE_RATE percent, plus the clutch times RAID_DAMAGE_CLUTCHTIME_RATE percent, rounded up.
        /// The damage is the raid point gained, added to the group's total; a boss brought to 0 HP is
        /// beaten (raid_status 3; 1 is a first challenge, 2 an escape).
        /// </summary>
        internal static int RaidDamage(ServerHost h, int teamPower, bool win, int clutch)
        {
            int rate = Constant(h, win ? "RAID_DAMAGE_MATCH_WIN_RATE" : "RAID_DAMAGE_MATCH_LOSE_RATE");
            return (int)Math.Ceiling(teamPower * rate / 100.0) + (int)Math.Ceiling(clutch * Constant(h, "RAID_DAMAGE_CLUTCHTIME_RATE") / 100.0);
        }

        static object RaidSave(ServerHost h, Request r)
        {
            JsonObject match = EndTransaction(r, "raid");
            JsonObject boss = RaidBoss(r, (int)match["user_raid_boss_id"]);
            int damage = RaidDamage(h, (int)match["team_power"], (int)r.Args["user_score"] > (int)r.Args["opponent_score"], (int?)r.Args["clutch_time_cnt"] ?? 0);
            int begin = (int)boss["begin_match_hp"];
            int hp = Math.Max(begin - damage, 0);
            boss["begin_match_hp"] = hp;
            boss["raid_point"] = (int)boss["raid_point"] + begin - hp;
            boss["raid_status"] = hp == 0 ? 3 : 0;
            int groupId = (int)boss["raid_group_id"];
            JsonArray results = List(r.Me, "user_raid_group_results");
            JsonObject group = results.OfType<JsonObject>().FirstOrDefault(n => (int)n["raid_group_id"] == groupId);
            if (group == null)
            {
                results.Add(group = new JsonObject { ["raid_group_id"] = groupId, ["raid_level"] = (int)boss["level"], ["total_raid_point"] = 0L, ["rank"] = 0 });
            }
            group["total_raid_point"] = (long)group["total_raid_point"] + begin - hp;
            group["rank"] = RaidRanks(h, groupId).FindIndex(n => n.Key == r.Me) + 1;
            JsonObject next = hp == 0 ? RaidNextBoss(h, r, boss) : null;
            JsonObject result = boss.DeepClone().AsObject();
            result["begin_match_hp"] = begin;
            result["save_match_hp"] = hp;
            result["stats_list"] = new JsonArray(new JsonObject
            {
                ["add_damage"] = begin - hp, ["my_score"] = (int)r.Args["user_score"], ["opponent_score"] = (int)r.Args["opponent_score"],
                ["team_power"] = (int)match["team_power"], ["clutch_time_cnt"] = (int?)r.Args["clutch_time_cnt"] ?? 0,
            });
            return new JsonObject
            {
                ["user"] = r.Me["user"].DeepClone(),
                ["user_players"] = SavePlayers(r),
                ["user_raid_group_result"] = group.DeepClone(),
                ["user_raid_boss_result"] = result,
                ["next_user_raid_boss"] = next?.DeepClone(),
                ["raid_awards"] = new JsonArray(),
                ["raid_point_awards"] = new JsonArray(),
                ["user_item_stacks"] = r.Me["user_item_stacks"].DeepClone(),
            };
        }

        /// <summary>
        /// A beaten boss gives way to the group's boss of the next level (the state's "raid_bosses" row),
        /// at full HP until the group's end; none after the last level.
        /// </summary>
        static JsonObject RaidNextBoss(ServerHost h, Request r, JsonObject beaten)
        {
            int groupId = (int)beaten["raid_group_id"];
            JsonObject row = List(h.State, "raid_bosses").OfType<JsonObject>()
                .FirstOrDefault(n => (int)n["raid_group_id"] == groupId && (int)n["level"] == (int)beaten["level"] + 1);
            if (row == null)
            {
                return null;
            }
            JsonArray bosses = List(r.Me, "user_raid_bosses");
            JsonObject next = Pick(row, "raid_group_id", "raid_boss_id", "raid_team_id", "level", "max_hp");
            next["user_raid_boss_id"] = bosses.OfType<JsonObject>().Max(n => (int)n["user_raid_boss_id"]) + 1;
            next["begin_match_hp"] = (int)row["max_hp"];
            next["raid_point"] = 0;
            next["expires"] = (int)List(h.State, "raid_groups").First(n => (int)n["raid_group_id"] == groupId)["end_at"];
            next["raid_status"] = 1;
            bosses.Remove(beaten);
            bosses.Add(next);
            return next;
        }

        /// <summary>The users with a result in the raid group, highest total first.</summary>
        static List<KeyValuePair<JsonObject, long>> RaidRanks(ServerHost h, int groupId)
        {
            return h.State["users"].AsObject()
                .Select(u => KeyValuePair.Create(u.Value.AsObject(), (u.Value["user_raid_group_results"] as JsonArray)?.OfType<JsonObject>()
                    .Where(n => (int)n["raid_group_id"] == groupId).Select(n => (long?)(long)n["total_raid_point"]).FirstOrDefault()))
                .Where(n => n.Value != null).Select(n => KeyValuePair.Create(n.Key, n.Value.Value))
                .OrderByDescending(n => n.Value).ToList();
        }

        /// <summary>One page ("raid_ranking_per_page" of the state, 10 without it) of the raid group's ranking; my_ranking_flg 1 opens the caller's page.</summary>
        static object RaidRanking(ServerHost h, Request r)
        {
            var ranks = RaidRanks(h, (int)r.Args["raid_group_id"]);
            int per = Math.Max((int?)h.State["raid_ranking_per_page"] ?? 10, 1);
            int mine = ranks.FindIndex(n => n.Key == r.Me);
            int maxPage = Math.Max((ranks.Count + per - 1) / per, 1);
            int page = (int)r.Args["my_ranking_flg"] == 1 && mine >= 0 ? mine / per + 1 : Math.Clamp((int)r.Args["page"], 1, maxPage);
            var ranking = ranks.Select((n, i) => (JsonNode)new JsonObject
            {
                ["user_id"] = int.Parse(h.State["users"].AsObject().First(u => u.Value == n.Key).Key),
                ["nickname"] = (string)n.Key["user"]["nickname"],
                ["original_team_id"] = (int)n.Key["user"]["original_team_id"],
                ["level"] = (int)n.Key["user"]["level"],
                ["rank"] = i + 1,
                ["raid_point"] = n.Value,
            }).Skip((page - 1) * per).Take(per).ToArray();
            return new JsonObject
            {
                ["max_page"] = maxPage, ["current_page"] = page, ["count_per_page"] = per, ["ranking"] = new JsonArray(ranking),
                ["my_rank"] = new JsonObject { ["rank"] = mine + 1, ["raid_point"] = mine < 0 ? 0 : ranks[mine].Value },
            };
        }

        /// <summary>The state's users other than the caller.</summary>
        static IEnumerable<KeyValuePair<int, JsonObject>> Others(ServerHost h, Request r)
        {
            return h.State["users"].AsObject().Where(u => u.Value != r.Me).Select(u => KeyValuePair.Create(int.Parse(u.Key), u.Value.AsObject()));
        }

        /// <summary>A user as the client's FriendData.</summary>
        static JsonObject FriendOf(int id, JsonObject u)
        {
            JsonObject team = u["user_teams"][0].AsObject();
            int key = (int)team["user_player_id1"];
            JsonObject keyPlayer = u["user_players"].AsArray().OfType<JsonObject>().FirstOrDefault(p => (int)p["user_player_id"] == key);
            return new JsonObject
            {
                ["user_id"] = id,
                ["nickname"] = (string)u["user"]["nickname"],
                ["original_team_id"] = (int)u["user"]["original_team_id"],
                ["level"] = (int)u["user"]["level"],
                ["key_player_id"] = keyPlayer == null ? 0 : (int)keyPlayer["player_id"],
                ["main_team_power"] = 0,
                ["logged_in_at"] = 0,
            };
        }

        static JsonObject OtherUser(ServerHost h, int id)
        {
            return h.State["users"][id.ToString()] as JsonObject ?? throw new ApiError(StatusCode.USER_NOT_FOUND);
        }

        /// <summary>The first team of another user and its players (starters and bench).</summary>
        static JsonObject OpponentTeam(ServerHost h, int id)
        {
            JsonObject u = OtherUser(h, id);
            JsonObject team = u["user_teams"][0].AsObject();
            var ids = team.Where(p => p.Key.StartsWith("user_player_id")).Select(p => (int)p.Value).Where(n => n > 0).ToHashSet();
            return new JsonObject
            {
                ["opponent_team"] = team.DeepClone(),
                ["opponent_players"] = new JsonArray(u["user_players"].AsArray().Where(p => ids.Contains((int)p["user_player_id"])).Select(p => p.DeepClone()).ToArray()),
            };
        }

        /// <summary>
        /// A friendly match takes FRIENDLY_MATCH_TRAINING_POINT training points; an unfriendly one takes
        /// one of the user's friendly_match_cnt (the matches left, which the client shows).
        /// </summary>
        static object UserMatchBegin(ServerHost h, Request r, string kind)
        {
            int opponent = (int)r.Args["opponent_user_id"];
            OtherUser(h, opponent);
            JsonObject user = r.Me["user"].AsObject();
            if (kind == "friendly")
            {
                SpendPoint(h, user, "training", Constant(h, "FRIENDLY_MATCH_TRAINING_POINT"));
            }
            else
            {
                if ((int)user["friendly_match_cnt"] <= 0)
                {
                    throw new ApiError(FRIENDLY_MATCH_COUNT_EXHAUSTED);
                }
                user["friendly_match_cnt"] = (int)user["friendly_match_cnt"] - 1;
            }
            return BeginTransaction(h, r, new JsonObject { ["kind"] = kind, ["opponent_user_id"] = opponent });
        }

        /// <summary>Stores the result (newest first) and counts the win or loss in user_stats; no exp is given.</summary>
        static object UserMatchSave(ServerHost h, Request r, string kind)
        {
            JsonObject match = EndTransaction(r, kind);
            int mine = (int)r.Args["user_score"], theirs = (int)r.Args["opponent_score"];
            int opponent = (int)match["opponent_user_id"];
            List(r.Me, kind + "_match_results").Insert(0, new JsonObject
            {
                ["user"] = FriendOf(opponent, OtherUser(h, opponent)),
                ["user_score"] = mine,
                ["opponent_score"] = theirs,
                ["state"] = 0,
                ["created_at"] = UnixNow(h),
            });
            if (kind == "friendly")
            {
                string stat = mine > theirs ? "friendly_match_win" : "friendly_match_lose";
                r.Me["user_stats"][stat] = (int)r.Me["user_stats"][stat] + 1;
            }
            return new JsonObject { ["exp"] = 0, ["user"] = r.Me["user"].DeepClone(), ["user_players"] = SavePlayers(r) };
        }

        /// <summary>The phase of a championship that is running now (null when none is).</summary>
        static JsonObject OpenPhase(ServerHost h, JsonObject championship)
        {
            int now = UnixNow(h);
            return championship["phase_schedules"].AsArray().OfType<JsonObject>().FirstOrDefault(p => (int)p["start_at"] <= now && now < (int)p["end_at"]);
        }

        static JsonObject Championship(ServerHost h, Func<JsonObject, bool> match)
        {
            return List(h.State, "championships").OfType<JsonObject>().FirstOrDefault(match) ?? throw new ApiError(INVALID_SCHEDULE);
        }

        static JsonObject ChampionshipOf(ServerHost h, int scheduleId)
        {
            return Championship(h, c => c["phase_schedules"].AsArray().Any(p => (int)p["championship_schedule_id"] == scheduleId));
        }

        /// <summary>The user's entry in a phase (null when there is none).</summary>
        static JsonObject Entry(JsonObject me, int scheduleId)
        {
            return (me["championship_entries"] as JsonObject)?[scheduleId.ToString()] as JsonObject;
        }

        static JsonObject EntryResult(JsonObject entry)
        {
            return entry == null ? null : Pick(entry, "entry_category", "win", "lose", "goal_diff", "rank");
        }

        /// <summary>
        /// The running phase and the user's entry in it: NoEntry, Entried, or Finished once the
        /// phase's matches ("match_cnt" of the championship) are played.
        /// </summary>
        static JsonObject CurrentSchedule(ServerHost h, JsonObject me, JsonObject championship)
        {
            JsonObject open = OpenPhase(h, championship);
            if (open == null)
            {
                return null;
            }
            JsonObject entry = Entry(me, (int)open["championship_schedule_id"]);
            int status = entry == null ? 1 : (int)entry["win"] + (int)entry["lose"] >= (int)championship["match_cnt"] ? 3 : 2;
            return new JsonObject
            {
                ["open_number"] = (int)championship["open_number"],
                ["current_phase_number"] = (int)open["phase_number"],
                ["entry_status"] = status,
                ["match_point_cost"] = (int)championship["match_point_cost"],
                ["phase_schedules"] = new JsonArray(championship["phase_schedules"].AsArray().OfType<JsonObject>().Select(p =>
                {
                    JsonObject phase = Pick(p, "championship_schedule_id", "phase_number", "start_at", "end_at");
                    phase["user_result"] = EntryResult(Entry(me, (int)p["championship_schedule_id"]));
                    return (JsonNode)phase;
                }).ToArray()),
            };
        }

        /// <summary>
        /// The running phase, and the user's "championship_previous_results" of the championship (the
        /// last finished competition, with its champion), answered once: the client announces it each time it gets it.
        /// </summary>
        static object ChampionshipDetail(ServerHost h, Request r)
        {
            int number = (int)r.Args["open_number"];
            JsonObject championship = Championship(h, c => (int)c["open_number"] == number);
            if (UnixNow(h) < ((int?)championship["ranking_decided_at"] ?? 0))
            {
                throw new ApiError(CHAMPIONSHIP_DECISION_RANKING);
            }
            JsonObject previous = r.Me["championship_previous_results"] as JsonObject;
            JsonNode result = previous?[number.ToString()];
            previous?.Remove(number.ToString());
            return new JsonObject
            {
                ["current_schedule"] = CurrentSchedule(h, r.Me, championship),
                ["previous_result"] = result,
            };
        }

        static readonly string[] TeamSlots = { "user_player_id1", "user_player_id2", "user_player_id3", "user_player_id4", "user_player_id5",
            "user_player_id_bench1", "user_player_id_bench2", "user_player_id_bench3", "user_player_id_bench4", "user_player_id_bench5" };

        /// <summary>
        /// Enters the team sent (tactics, starters and bench) in the running phase. Every player's
        /// rarity (Rarities) must lie in the championship's min_rarity..max_rarity (a max of 0: any).
        /// </summary>
        static object ChampionshipEntry(ServerHost h, Request r)
        {
            int id = (int)r.Args["championship_schedule_id"];
            JsonObject championship = ChampionshipOf(h, id);
            JsonObject open = OpenPhase(h, championship);
            if (open == null || (int)open["championship_schedule_id"] != id)
            {
                throw new ApiError(INVALID_SCHEDULE);
            }
            if (Entry(r.Me, id) != null)
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            JsonObject team = new JsonObject { ["tactics_id"] = (int)r.Args["tactics_id"] };
            int max = (int)championship["max_rarity"], min = (int)championship["min_rarity"];
            var rarities = Csv(h, "master", "Rarities");
            foreach (string slot in TeamSlots)
            {
                int playerId = (int?)r.Args[slot] ?? 0;
                team[slot] = playerId;
                if (playerId == 0)
                {
                    continue;
                }
                JsonObject p = r.Me["user_players"].AsArray().OfType<JsonObject>().FirstOrDefault(n => (int)n["user_player_id"] == playerId)
                    ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
                int rarity = int.Parse(rarities.First(n => n["rarity_id"] == p["rarity_id"].ToString())["rarity"]);
                if (max > 0 && (rarity < min || rarity > max))
                {
                    throw new ApiError(INVALID_ENTRY_TEAM_REGULATION);
                }
            }
            ((r.Me["championship_entries"] ??= new JsonObject()).AsObject())[id.ToString()] = new JsonObject
            {
                ["team"] = team, ["entry_category"] = 1, ["win"] = 0, ["lose"] = 0, ["goal_diff"] = 0, ["rank"] = 0, ["played"] = new JsonArray(),
            };
            return new JsonObject
            {
                ["championship_schedule_id"] = id,
                ["current_schedule"] = CurrentSchedule(h, r.Me, championship),
                ["entry_awards"] = new JsonArray(),
            };
        }

        /// <summary>The entry of the user in the phase, or NO_CHAMPIONSHIP_ENTRY.</summary>
        static JsonObject MyEntry(Request r, int scheduleId)
        {
            return Entry(r.Me, scheduleId) ?? throw new ApiError(NO_CHAMPIONSHIP_ENTRY);
        }

        /// <summary>The next opponent: the first other user entered in the same phase whom the user has not played yet.</summary>
        static object ChampionshipOpponent(ServerHost h, Request r)
        {
            int id = (int)r.Args["championship_schedule_id"];
            JsonObject mine = MyEntry(r, id);
            var played = mine["played"].AsArray().Select(n => (int)n).ToHashSet();
            var other = Others(h, r).FirstOrDefault(o => Entry(o.Value, id) != null && !played.Contains(o.Key));
            if (other.Value == null)
            {
                throw new ApiError(MATCH_SCHEDULE_NOT_FOUND);
            }
            JsonObject entry = Entry(other.Value, id);
            JsonObject opponent = OpponentTeam(h, other.Key);
            JsonObject team = opponent["opponent_team"].AsObject();
            foreach (var slot in entry["team"].AsObject())
            {
                team[slot.Key] = slot.Value.DeepClone();
            }
            JsonObject user = EntryResult(entry);
            user["user_id"] = other.Key;
            user["nickname"] = (string)other.Value["user"]["nickname"];
            user["original_team_id"] = (int)other.Value["user"]["original_team_id"];
            user["level"] = (int)other.Value["user"]["level"];
            opponent["opponent_user"] = user;
            opponent["user_players"] = r.Me["user_players"].DeepClone();
            return opponent;
        }

        /// <summary>Takes the championship's match points for a match of the phase the user entered.</summary>
        static object ChampionshipBegin(ServerHost h, Request r)
        {
            int id = (int)r.Args["championship_schedule_id"];
            MyEntry(r, id);
            SpendPoint(h, r.Me["user"].AsObject(), "match", (int)ChampionshipOf(h, id)["match_point_cost"]);
            JsonObject reply = BeginTransaction(h, r, new JsonObject { ["kind"] = "championship", ["championship_schedule_id"] = id });
            reply.Remove("user");
            return reply;
        }

        /// <summary>
        /// Counts the result in the entry (win or loss, goal difference, the opponent played) and in
        /// user_stats; the rank is the place among the phase's entries by wins, then goal difference.
        /// </summary>
        static object ChampionshipSave(ServerHost h, Request r)
        {
            JsonObject match = EndTransaction(r, "championship");
            int id = (int)match["championship_schedule_id"];
            JsonObject entry = MyEntry(r, id);
            int mine = (int)r.Args["owner_score"], theirs = (int)r.Args["opponent_score"];
            bool win = mine > theirs;
            entry[win ? "win" : "lose"] = (int)entry[win ? "win" : "lose"] + 1;
            entry["goal_diff"] = (int)entry["goal_diff"] + mine - theirs;
            entry["played"].AsArray().Add((int)r.Args["opponent_id"]);
            string stat = win ? "championship_win" : "championship_lose";
            r.Me["user_stats"][stat] = (int)r.Me["user_stats"][stat] + 1;
            var entries = h.State["users"].AsObject().Select(u => Entry(u.Value.AsObject(), id)).Where(e => e != null)
                .OrderByDescending(e => (int)e["win"]).ThenByDescending(e => (int)e["goal_diff"]).ToList();
            foreach (JsonObject e in entries)
            {
                e["rank"] = entries.IndexOf(e) + 1;
            }
            return new JsonObject { ["user"] = r.Me["user"].DeepClone(), ["user_result"] = EntryResult(entry), ["user_players"] = SavePlayers(r) };
        }
    }
}
