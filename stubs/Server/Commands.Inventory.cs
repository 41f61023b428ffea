// Stand-in for the game server: the inventory commands (shoes and sprays), the breakthrough, the transfer sale and the personal training
using System;
using System.Collections.Generic;
using System.IO;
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
    }
}
