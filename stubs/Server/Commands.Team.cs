// Stand-in for the game server: the team commands (the team slots, the shoes on a player; inventory/get_list is with the inventory commands)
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
            handlers["accessory/shoes_equip"] = ShoesEquip;
        }

        static readonly string[] ShoesDataFields =
        {
            "shoes_id", "enhance_count", "medal_slot", "rise_type1", "rise_init_value1", "rise_scale_value1", "rise_bottomup_enhance_count1", "rise_bottomup_value1",
            "rise_type2", "rise_init_value2", "rise_scale_value2", "rise_bottomup_enhance_count2", "rise_bottomup_value2",
        };

        /// <summary>
        /// Puts the shoes on the player (off whoever wore them, and the player's own pair off him) or takes them
        /// off; the player's record carries what he wears as "user_shoes", as the player replies give it.
        /// </summary>
        static object ShoesEquip(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            JsonObject shoes = OwnedShoes(u, r.Args["user_shoes_id"]);
            int playerId = (int)r.Args["user_player_id"];
            JsonObject player = (JsonObject)u["user_players"].AsArray().FirstOrDefault(p => (int)p["user_player_id"] == playerId) ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
            foreach (JsonObject worn in Owned(u, "user_shoes").Where(s => (int)s["equip_player_id"] == playerId || s == shoes))
            {
                int wearer = (int)worn["equip_player_id"];
                worn["equip_player_id"] = 0;
                u["user_players"].AsArray().Where(p => (int)p["user_player_id"] == wearer).ToList().ForEach(p => p.AsObject().Remove("user_shoes"));
            }
            if ((bool)r.Args["equip_flg"])
            {
                shoes["equip_player_id"] = playerId;
                JsonObject reply = ShoesReply(h, shoes);
                JsonObject data = new JsonObject { ["user_shoes_id"] = (string)reply["user_shoes_id"], ["shoes_skill_id1"] = (int)reply["skill_id_init"], ["shoes_skill_id2"] = 0 };
                foreach (string field in ShoesDataFields)
                {
                    data[field] = reply[field].DeepClone();
                }
                player["user_shoes"] = data;
            }
            return new JsonObject();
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
