// Stand-in for the game server: the inventory commands (shoes and sprays), the breakthrough, the transfer sale and the personal training
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// State of a user used here: "inventory_limit", "user_shoes" [{user_shoes_id, shoes_id,
    /// enhance_count, equip_player_id, created_date}], "user_sprays" [{spray_id, amount}]. The
    /// master tables Shoes and Sprays carry, beside the
    /// client's columns, what only the server reads (prices, enhance sprays, success rates).
    /// </summary>
    static partial class Commands
    {
        static partial void AddInventory(Dictionary<string, Handler> handlers)
        {
            handlers["inventory/get_list"] = InventoryGetList;
            handlers["accessory/shoes_sell"] = ShoesSell;
            handlers["material/spray_sell"] = SpraySell;
            handlers["accessory/shoes_enhance"] = ShoesEnhance;
            handlers["breakthrough/use_player"] = BreakthroughUsePlayer;
            handlers["breakthrough/use_item"] = BreakthroughUseItem;
            handlers["player/sell"] = PlayerSell;
            handlers["training/get_personal_training"] = (h, r) => new JsonObject { ["personal_training_campaign"] = null };
            handlers["training/begin_personal_training"] = BeginPersonalTraining;
            handlers["training/save_personal_training"] = SavePersonalTraining;
            handlers["training/save_personal_training_auto"] = SavePersonalTrainingAuto;
        }

        /// <summary>The row of a table whose first column is id (ApiError INVALID_ARGUMENT when there is none).</summary>
        internal static Dictionary<string, string> Row(ServerHost h, string table, object id)
        {
            return Csv(h, "master", table).FirstOrDefault(r => r.Values.First() == id.ToString()) ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
        }

        static string Text(ServerHost h, string table, object key)
        {
            return Csv(h, "master", table).Where(r => r["key"] == key.ToString()).Select(r => r["text"]).FirstOrDefault() ?? "";
        }

        static void AddTeamPoint(JsonObject u, int points)
        {
            int now = (int)u["user"]["team_point"] + points;
            if (now < 0)
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            u["user"]["team_point"] = now;
        }

        static JsonArray Owned(JsonObject u, string key)
        {
            return (u[key] ??= new JsonArray()).AsArray();
        }

        /// <summary>A user's shoes as the client's InventoryShoesData: the user's record over the master row.</summary>
        static JsonObject ShoesReply(ServerHost h, JsonObject owned)
        {
            Dictionary<string, string> m = Row(h, "Shoes", (int)owned["shoes_id"]);
            JsonObject o = new JsonObject
            {
                ["user_shoes_id"] = owned["user_shoes_id"].ToString(),
                ["name"] = Text(h, "ShoesNames", m["shoes_id"]),
                ["description"] = m["description"],
            };
            foreach (string c in new[] { "shoes_id", "rarity", "grade", "medal_slot", "image_id", "rise_type1", "rise_init_value1", "rise_scale_value1",
                "rise_bottomup_enhance_count1", "rise_bottomup_value1", "rise_type2", "rise_init_value2", "rise_scale_value2", "rise_bottomup_enhance_count2",
                "rise_bottomup_value2", "skill_id_init", "skill_id_upgrade", "skill_upgrade_enhance_count", "enhance_spray_id1", "enhance_spray_id2",
                "enhance_spray_id3", "enhance_price", "sell_price" })
            {
                o[c] = Int(m, c);
            }
            foreach (string c in new[] { "is_equip_point_guard", "is_equip_shooting_guard", "is_equip_small_forward", "is_equip_power_forward", "is_equip_center" })
            {
                o[c] = Int(m, c) != 0;
            }
            o["enhance_count"] = (int)owned["enhance_count"];
            o["equip_player_id"] = (int)owned["equip_player_id"];
            o["created_date"] = (string)owned["created_date"];
            o["updated_date"] = (string)owned["created_date"];
            return o;
        }

        static JsonObject SprayReply(ServerHost h, JsonObject owned)
        {
            Dictionary<string, string> m = Row(h, "Sprays", (int)owned["spray_id"]);
            return new JsonObject
            {
                ["spray_id"] = Int(m, "spray_id"),
                ["is_special"] = Int(m, "is_special") != 0,
                ["name"] = Text(h, "SprayNames", m["spray_id"]),
                ["description"] = m["description"],
                ["rarity"] = Int(m, "rarity"),
                ["grade"] = Int(m, "grade"),
                ["icon_file"] = m["icon_file"],
                ["amount"] = (int)owned["amount"],
                ["sell_price"] = Int(m, "sell_price"),
                ["created_date"] = "2025-01-01 00:00:00",
                ["updated_date"] = "2025-01-01 00:00:00",
            };
        }

        /// <summary>The user's shoes and sprays, less the kinds the request excludes.</summary>
        static object InventoryGetList(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            bool shoes = !((bool?)r.Args["exclude_shoes"] ?? false);
            bool spray = !((bool?)r.Args["exclude_spray"] ?? false);
            return new JsonObject
            {
                ["inventory_limit"] = (int?)u["inventory_limit"] ?? 0,
                ["shoes"] = new JsonArray(shoes ? Owned(u, "user_shoes").Select(s => (JsonNode)ShoesReply(h, s.AsObject())).ToArray() : new JsonNode[0]),
                ["spray"] = new JsonArray(spray ? Owned(u, "user_sprays").Select(s => (JsonNode)SprayReply(h, s.AsObject())).ToArray() : new JsonNode[0]),
            };
        }

        static JsonObject OwnedShoes(JsonObject u, JsonNode id)
        {
            long wanted = long.Parse(id.ToString());
            return Owned(u, "user_shoes").Select(s => s.AsObject()).FirstOrDefault(s => (long)s["user_shoes_id"] == wanted) ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
        }

        /// <summary>Removes the shoes and pays their sell price.</summary>
        static object ShoesSell(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            JsonObject owned = OwnedShoes(u, r.Args["user_shoes_id"]);
            int price = Int(Row(h, "Shoes", (int)owned["shoes_id"]), "sell_price");
            Owned(u, "user_shoes").Remove(owned);
            AddTeamPoint(u, price);
            return new JsonObject { ["get_team_point"] = price };
        }

        /// <summary>Takes sell_count of the spray (at most what is owned) and pays their price.</summary>
        static object SpraySell(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            int count = (int)r.Args["sell_count"];
            int price = Int(Row(h, "Sprays", (int)r.Args["spray_id"]), "sell_price") * count;
            TakeSpray(u, (int)r.Args["spray_id"], count);
            AddTeamPoint(u, price);
            return new JsonObject { ["get_team_point"] = price };
        }

        static void TakeSpray(JsonObject u, int sprayId, int count)
        {
            JsonObject owned = Owned(u, "user_sprays").Select(s => s.AsObject()).FirstOrDefault(s => (int)s["spray_id"] == sprayId);
            if (owned == null || count < 1 || (int)owned["amount"] < count)
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            owned["amount"] = (int)owned["amount"] - count;
            if ((int)owned["amount"] == 0)
            {
                Owned(u, "user_sprays").Remove(owned);
            }
        }

        /// <summary>
        /// Takes the shoes' enhance price and the sprays: with spray_id 0 one of each of the shoes'
        /// enhance sprays, at the shoes' enhance_success_rate (percent); else one of that special
        /// spray, at its success_rate. Success adds one to the enhance count.
        /// </summary>
        static object ShoesEnhance(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            JsonObject owned = OwnedShoes(u, r.Args["user_shoes_id"]);
            Dictionary<string, string> shoes = Row(h, "Shoes", (int)owned["shoes_id"]);
            int sprayId = (int)r.Args["spray_id"];
            int rate;
            if (sprayId == 0)
            {
                foreach (int id in new[] { 1, 2, 3 }.Select(i => Int(shoes, "enhance_spray_id" + i)).Where(id => id != 0))
                {
                    TakeSpray(u, id, 1);
                }
                rate = Int(shoes, "enhance_success_rate");
            }
            else
            {
                Dictionary<string, string> spray = Row(h, "Sprays", sprayId);
                if (Int(spray, "is_special") == 0)
                {
                    throw new ApiError(StatusCode.INVALID_ARGUMENT);
                }
                TakeSpray(u, sprayId, 1);
                rate = Int(spray, "success_rate");
            }
            AddTeamPoint(u, -Int(shoes, "enhance_price"));
            bool success = Random.Shared.Next(100) < rate;
            if (success)
            {
                owned["enhance_count"] = (int)owned["enhance_count"] + 1;
            }
            return new JsonObject { ["is_successful"] = success };
        }

        static JsonObject OwnedPlayer(JsonObject u, JsonNode id)
        {
            return Owned(u, "user_players").Select(p => p.AsObject()).FirstOrDefault(p => (int)p["user_player_id"] == (int)id) ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
        }

        /// <summary>
        /// Adds exp to a player: exp (within the level) and exp_total grow, and levels are taken while
        /// the PlayerLevels row (level, rarity_id) asks no more than exp holds, up to the rarity's max_level.
        /// </summary>
        internal static void AddPlayerExp(ServerHost h, JsonObject player, int exp)
        {
            player["exp"] = (int)player["exp"] + exp;
            player["exp_total"] = (int)player["exp_total"] + exp;
            int maxLevel = Int(Row(h, "Rarities", (int)player["rarity_id"]), "max_level");
            List<Dictionary<string, string>> levels = Csv(h, "master", "PlayerLevels");
            while ((int)player["level"] < maxLevel)
            {
                Dictionary<string, string> next = levels.FirstOrDefault(l => Int(l, "level") == (int)player["level"] && Int(l, "rarity_id") == (int)player["rarity_id"]);
                if (next == null || (int)player["exp"] < Int(next, "exp"))
                {
                    break;
                }
                player["exp"] = (int)player["exp"] - Int(next, "exp");
                player["level"] = (int)player["level"] + 1;
            }
            player["updated_date"] = h.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// The breakthrough of the base player: to the rarity's next_rarity_id for the rarity's team
        /// points; at the last rarity, each skill to its next_skill_id for the skills' team points.
        /// </summary>
        static void Breakthrough(ServerHost h, JsonObject u, JsonObject player)
        {
            Dictionary<string, string> rarity = Row(h, "Rarities", (int)player["rarity_id"]);
            if (Int(rarity, "next_rarity_id") != 0)
            {
                AddTeamPoint(u, -Int(rarity, "team_point"));
                player["rarity_id"] = Int(rarity, "next_rarity_id");
                return;
            }
            bool raised = false;
            foreach (string slot in new[] { "skill_id1", "skill_id2", "skill_id3" })
            {
                Dictionary<string, string> skill = (int)player[slot] == 0 ? null : Row(h, "Skills", (int)player[slot]);
                if (skill != null && Int(skill, "next_skill_id") != 0)
                {
                    AddTeamPoint(u, -Int(skill, "team_point"));
                    player[slot] = Int(skill, "next_skill_id");
                    raised = true;
                }
            }
            if (!raised)
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
        }

        static JsonObject BreakthroughReply(JsonObject u, JsonObject player)
        {
            return new JsonObject { ["user"] = u["user"].DeepClone(), ["user_player"] = player.DeepClone() };
        }

        /// <summary>
        /// Breakthrough with a material player (the same player_id, of no higher rarity, in no team or entry):
        /// the material is removed, its exp goes to the base, who starts again from level 1.
        /// </summary>
        static object BreakthroughUsePlayer(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            JsonObject player = OwnedPlayer(u, r.Args["base_user_player_id"]);
            JsonObject material = OwnedPlayer(u, r.Args["material_user_player_id"]);
            if (material == player || (int)material["player_id"] != (int)player["player_id"] || (int)material["rarity_id"] > (int)player["rarity_id"] || InTeam(u, (int)material["user_player_id"]))
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            Breakthrough(h, u, player);
            Owned(u, "user_players").Remove(material);
            int exp = (int)player["exp_total"] + (int)material["exp_total"];
            player["level"] = 1;
            player["exp"] = 0;
            player["exp_total"] = 0;
            AddPlayerExp(h, player, exp);
            return BreakthroughReply(u, player);
        }

        /// <summary>Breakthrough with an item of the user's stock, which loses one.</summary>
        static object BreakthroughUseItem(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            JsonObject player = OwnedPlayer(u, r.Args["base_user_player_id"]);
            JsonObject item = Owned(u, "user_item_stacks").Select(i => i.AsObject()).FirstOrDefault(i => (int)i["item_id"] == (int)r.Args["item_id"] && (int)i["cnt"] > 0)
                ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
            Breakthrough(h, u, player);
            item["cnt"] = (int)item["cnt"] - 1;
            return BreakthroughReply(u, player);
        }

        /// <summary>Whether the player is in one of the user's teams or championship entry teams.</summary>
        static bool InTeam(JsonObject u, int userPlayerId)
        {
            return (u["user_teams"]?.AsArray() ?? new JsonArray()).Concat(ChampionshipEntryTeams(u))
                .Any(t => t.AsObject().Any(p => p.Key.StartsWith("user_player_id") && (int)p.Value == userPlayerId));
        }

        /// <summary>
        /// The price of a sellable player (another: INVALID_ARGUMENT): his Players sell_price, raised by
        /// level (PlayerDataUtility.CalculateTransferPrice's bands).
        /// </summary>
        static int TransferPrice(ServerHost h, int playerId, int level)
        {
            int[] bands = { 10, 20, 30, 40, 50, 60 }, rates = { 100, 110, 120, 130, 150, 170 };
            Dictionary<string, string> master = Row(h, "Players", playerId);
            if (Int(master, "sell_flg") != 1)
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            int band = System.Array.FindIndex(bands, b => level <= b);
            return Int(master, "sell_price") * (band < 0 ? 200 : rates[band]) / 100;
        }

        /// <summary>The transfer: removes the players (each sellable, in no team or championship entry) and pays their TransferPrice.</summary>
        static object PlayerSell(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            int paid = 0;
            foreach (JsonNode id in r.Args["user_player_ids"].AsArray())
            {
                JsonObject player = OwnedPlayer(u, id);
                if (InTeam(u, (int)id))
                {
                    throw new ApiError(StatusCode.INVALID_ARGUMENT);
                }
                paid += TransferPrice(h, (int)player["player_id"], (int)player["level"]);
                Owned(u, "user_players").Remove(player);
            }
            AddTeamPoint(u, paid);
            JsonObject reply = Pick(u, "user", "user_players");
            reply["team_point"] = paid;
            return reply;
        }

        /// <summary>Takes training points as the client counts them (Points); the recovery time moves on by what was taken.</summary>
        static void TakeTrainingPoints(ServerHost h, JsonObject user, int cost)
        {
            int points = Points(h, user, "training", out int max, out long now, out int step);
            if (points < cost || points == 0)
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            SetPoints(user, "training", points - cost, max, now, step);
        }

        static JsonObject TrainingReply(JsonObject u, JsonObject player)
        {
            return new JsonObject { ["user"] = u["user"].DeepClone(), ["user_player"] = player.DeepClone() };
        }

        /// <summary>Takes the mini-game's training point cost times the scale and opens a transaction for its save.</summary>
        static object BeginPersonalTraining(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            OwnedPlayer(u, r.Args["user_player_id"]);
            Dictionary<string, string> training = Row(h, "PersonalTrainings", (int)r.Args["personal_training_id"]);
            Dictionary<string, string> scale = Csv(h, "master", "PersonalTrainingScales").FirstOrDefault(s => Int(s, "personal_training_scale_id") == (int)r.Args["personal_training_scale_id"]
                && Int(s, "personal_training_id") == Int(training, "personal_training_id")) ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
            TakeTrainingPoints(h, u["user"].AsObject(), Int(training, "training_point_cost") * Int(scale, "scale"));
            string transaction = Guid.NewGuid().ToString("N");
            u["personal_training"] = new JsonObject
            {
                ["transaction_id"] = transaction,
                ["user_player_id"] = (int)r.Args["user_player_id"],
                ["personal_training_id"] = Int(training, "personal_training_id"),
                ["scale"] = Int(scale, "scale"),
            };
            return new JsonObject { ["user"] = u["user"].DeepClone(), ["transaction_id"] = transaction };
        }

        /// <summary>
        /// Closes the begun mini-game: the player gets the player_exp of the highest PersonalTrainingScoreExps
        /// score the sent score reaches, times the scale.
        /// </summary>
        static object SavePersonalTraining(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            JsonObject begun = u["personal_training"] as JsonObject;
            if (begun == null || (string)begun["transaction_id"] != (string)r.Args["transaction_id"])
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            int score = (int)r.Args["score"];
            int exp = Csv(h, "master", "PersonalTrainingScoreExps")
                .Where(e => Int(e, "personal_training_id") == (int)begun["personal_training_id"] && Int(e, "score") <= score)
                .OrderBy(e => Int(e, "score")).Select(e => Int(e, "player_exp")).LastOrDefault();
            JsonObject player = OwnedPlayer(u, begun["user_player_id"]);
            AddPlayerExp(h, player, exp * (int)begun["scale"]);
            u.Remove("personal_training");
            UserStat(u, "personal_training_cnt");
            return TrainingReply(u, player);
        }

        /// <summary>Auto training: the cost of PersonalTrainingAutos 1 times the scale, and EXP between its min and max times the scale.</summary>
        static object SavePersonalTrainingAuto(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            JsonObject player = OwnedPlayer(u, r.Args["user_player_id"]);
            Dictionary<string, string> auto = Row(h, "PersonalTrainingAutos", 1);
            int scale = Int(Row(h, "PersonalTrainingScaleAutos", (int)r.Args["personal_training_scale_auto_id"]), "scale");
            TakeTrainingPoints(h, u["user"].AsObject(), Int(auto, "training_point_cost") * scale);
            AddPlayerExp(h, player, Random.Shared.Next(Int(auto, "min_player_exp"), Int(auto, "max_player_exp") + 1) * scale);
            UserStat(u, "auto_training_cnt");
            return TrainingReply(u, player);
        }

        static void UserStat(JsonObject u, string key)
        {
            u["user_stats"][key] = (int)u["user_stats"][key] + 1;
        }
    }
}
