// Stand-in for the game server: the team commands (team slots, the shoes on a player, the inventory list)
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    static partial class Commands
    {
        static readonly string[] TeamFields =
        {
            "tactics_id", "user_player_id1", "user_player_id2", "user_player_id3", "user_player_id4", "user_player_id5",
            "user_player_id_bench1", "user_player_id_bench2", "user_player_id_bench3", "user_player_id_bench4", "user_player_id_bench5",
        };

        static partial void AddTeam(Dictionary<string, Handler> handlers)
        {
            handlers["team/save_user_team"] = SaveUserTeam;
            handlers["team/delete_user_team"] = (h, r) =>
            {
                JsonArray teams = r.Me["user_teams"].AsArray();
                teams.Remove(teams.FirstOrDefault(t => (int)t["team_no"] == (int)r.Args["team_no"]));
                return UserTeams(r.Me);
            };
        }

        /// <summary>Stores the sent line-up in the slot team_no (a new team when the slot is empty); replies with every team.</summary>
        static object SaveUserTeam(ServerHost h, Request r)
        {
            int teamNo = (int)r.Args["team_no"];
            JsonArray teams = r.Me["user_teams"].AsArray();
            JsonObject team = (JsonObject)teams.FirstOrDefault(t => (int)t["team_no"] == teamNo);
            if (team == null)
            {
                team = new JsonObject { ["user_team_id"] = Next(h, "next_user_team_id"), ["team_no"] = teamNo };
                teams.Add(team);
            }
            foreach (string field in TeamFields)
            {
                team[field] = (int)r.Args[field];
            }
            return UserTeams(r.Me);
        }

        /// <summary>The user's teams in slot order.</summary>
        static JsonObject UserTeams(JsonObject user)
        {
            return new JsonObject { ["user_teams"] = new JsonArray(user["user_teams"].AsArray().OrderBy(t => (int)t["team_no"]).Select(t => t.DeepClone()).ToArray()) };
        }
    }
}
