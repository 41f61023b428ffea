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
    }
}
