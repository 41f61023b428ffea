// Stand-in for the game server: the draft, gacha, item-stack, delivery-box, shop and marketing commands
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// State: "drafts" and "gachas" (what each draft or gacha costs and what it can give: the server's
    /// draw tables), per user "draft_histories", "gacha_histories", "delivery_box" (unreceived and
    /// received entries), "purchase_histories", "iap_histories", "iap_receipts".
    /// </summary>
    static partial class Commands
    {
        /// <summary>The client's DraftPaymentType values (a gacha's payment_type too).</summary>
        const int PayIapPoint = 1, PayTeamPoint = 2, PayTicket = 3;

        const int NOT_ENOUGH_POINT = 404, INVALID_DRAFT_GROUP = 401, INVALID_REQUEST_PRICE = 402,
            ITEM_NOT_FOUND = 804, ITEM_UNAVAILABLE = 807, USER_ITEM_NOT_FOUND = 801, GACHA_NOT_OPEN = 1801;

        static readonly Random Dice = new Random();

        static partial void AddItems(Dictionary<string, Handler> handlers)
        {
            handlers["draft/get"] = (h, r) => DraftReply(h, r.Me);
            handlers["draft/play"] = DraftPlay;
            handlers["draft/get_histories"] = (h, r) => Page(r.Me, "draft_histories", (int)r.Args["page"], "draft_histories");
            handlers["gacha/get_histories"] = (h, r) => Page(r.Me, "gacha_histories", (int)r.Args["page"], "gacha_histories",
                e => (int)e["gacha_type"] == (int)r.Args["gacha_type"]);
            handlers["gacha/play"] = GachaPlay;
            handlers["user_item_stack/get_list"] = (h, r) => new JsonObject { ["user_item_stacks"] = List(r.Me, "user_item_stacks").DeepClone() };
            handlers["user_item_stack/add_exp_by_item"] = (h, r) => UsePlayerItem(h, r, false);
            handlers["user_item_stack/level_up_by_item"] = (h, r) => UsePlayerItem(h, r, true);
        }

        static long Unix(ServerHost h)
        {
            return new DateTimeOffset(h.Now).ToUnixTimeSeconds();
        }

        /// <summary>One page (newest first, 10 a page) of the user's history list.</summary>
        static JsonObject Page(JsonObject u, string key, int page, string replyKey, Func<JsonNode, bool> filter = null)
        {
            const int per = 10;
            List<JsonNode> all = List(u, key).Where(e => filter == null || filter(e)).Reverse().ToList();
            return new JsonObject
            {
                ["max_page"] = Math.Max(1, (all.Count + per - 1) / per),
                ["count_per_page"] = per,
                [replyKey] = new JsonArray(all.Skip((Math.Max(page, 1) - 1) * per).Take(per).Select(e => e.DeepClone()).ToArray()),
            };
        }

        /// <summary>The user's stack of an item (null when none).</summary>
        static JsonObject Stack(JsonObject u, int itemId)
        {
            return List(u, "user_item_stacks").FirstOrDefault(s => (int)s["item_id"] == itemId)?.AsObject();
        }

        /// <summary>Adds cnt of an item to the user's stacks.</summary>
        static void AddItem(JsonObject u, int itemId, int cnt, long expiresAt = 0)
        {
            JsonObject s = Stack(u, itemId);
            if (s == null)
            {
                List(u, "user_item_stacks").Add(new JsonObject { ["item_id"] = itemId, ["cnt"] = cnt, ["expires_at"] = expiresAt });
            }
            else
            {
                s["cnt"] = (int)s["cnt"] + cnt;
            }
        }

        /// <summary>Takes cnt of an item from the user's stacks (INSUFFICIENT_ITEM_CNT when short); an empty stack is removed.</summary>
        static void TakeItem(ServerHost h, JsonObject u, int itemId, int cnt)
        {
            JsonObject s = Stack(u, itemId);
            if (s == null || (int)s["cnt"] < cnt)
            {
                throw new ApiError(s == null ? USER_ITEM_NOT_FOUND : INSUFFICIENT_ITEM_CNT);
            }
            long expires = (long)s["expires_at"];
            if (expires != 0 && expires < Unix(h))
            {
                throw new ApiError(ITEM_EXPIRED);
            }
            s["cnt"] = (int)s["cnt"] - cnt;
            if ((int)s["cnt"] == 0)
            {
                List(u, "user_item_stacks").Remove(s);
            }
        }

        /// <summary>Takes a price in the payment type's currency: CT points, team points or a ticket item.</summary>
        static void Pay(ServerHost h, JsonObject u, int paymentType, int itemId, int price)
        {
            if (paymentType == PayTicket)
            {
                if ((Stack(u, itemId) == null ? 0 : (int)Stack(u, itemId)["cnt"]) < price)
                {
                    throw new ApiError(NOT_ENOUGH_POINT);
                }
                TakeItem(h, u, itemId, price);
                return;
            }
            JsonNode purse = paymentType == PayIapPoint ? u : u["user"];
            string key = paymentType == PayIapPoint ? "iap_point" : "team_point";
            if ((int)purse[key] < price)
            {
                throw new ApiError(NOT_ENOUGH_POINT);
            }
            purse[key] = (int)purse[key] - price;
        }

        /// <summary>A new user player of a master player at a level.</summary>
        static JsonObject NewPlayer(ServerHost h, int playerId, int level)
        {
            Dictionary<string, string> row = Csv(h, "master", "Players").First(p => p["player_id"] == playerId.ToString());
            string now = h.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return new JsonObject
            {
                ["user_player_id"] = Next(h, "next_user_player_id"), ["player_id"] = playerId, ["level"] = level, ["exp"] = 0, ["exp_total"] = 0,
                ["rarity_id"] = int.Parse(row["rarity_id"]), ["tiredness"] = 0, ["skill_id1"] = 0, ["skill_id2"] = 0, ["skill_id3"] = 0,
                ["created_date"] = now, ["updated_date"] = now,
            };
        }

        /// <summary>The player slots of the user's team level plus those bought.</summary>
        static int MaxPlayers(ServerHost h, JsonObject u)
        {
            JsonNode user = u["user"];
            string level = ((int)user["level"]).ToString();
            return int.Parse(Csv(h, "master", "TeamLevels").First(l => l["level"] == level)["max_player_cnt"]) + (int)user["add_player_cnt"];
        }

        /// <summary>Gives drawn players: into the team while there are slots, else all into the delivery box (true).</summary>
        static bool GivePlayers(ServerHost h, JsonObject u, IList<int> playerIds, string reason)
        {
            bool toBox = List(u, "user_players").Count + playerIds.Count > MaxPlayers(h, u);
            foreach (int id in playerIds)
            {
                if (toBox)
                {
                    Deliver(h, u, "player", new JsonObject { ["player_id"] = id, ["level"] = 1 }, reason);
                }
                else
                {
                    List(u, "user_players").Add(NewPlayer(h, id, 1));
                }
            }
            return toBox;
        }

        /// <summary>Puts an entry (an item, an inventory item or a player) into the user's delivery box.</summary>
        static void Deliver(ServerHost h, JsonObject u, string kind, JsonObject entry, string reason)
        {
            entry["kind"] = kind;
            entry["user_delivery_box_id"] = Next(h, "next_delivery_box_id");
            entry["reason"] = reason;
            entry["created_at"] = Unix(h);
            entry["expires_at"] = Unix(h) + 30 * 24 * 3600;
            entry["received_at"] = 0;
            List(u, "delivery_box").Add(entry);
        }

        /// <summary>The master row of an item (ITEM_NOT_FOUND when none).</summary>
        static Dictionary<string, string> ItemRow(ServerHost h, int itemId)
        {
            return Csv(h, "master", "Items").FirstOrDefault(i => i["item_id"] == itemId.ToString()) ?? throw new ApiError(ITEM_NOT_FOUND);
        }

        /// <summary>The user's stack of an item after a use (a count of 0 when it ran out).</summary>
        static JsonObject StackAfter(JsonObject u, int itemId)
        {
            return Stack(u, itemId)?.DeepClone().AsObject() ?? new JsonObject { ["item_id"] = itemId, ["cnt"] = 0, ["expires_at"] = 0 };
        }

        /// <summary>
        /// cnt items on a player: the item's effect_value in levels each (level_up_by_item) or in EXP each
        /// (add_exp_by_item: each PlayerLevels row is the EXP its level needs), up to the rarity's max_level.
        /// </summary>
        static object UsePlayerItem(ServerHost h, Request r, bool levels)
        {
            JsonObject u = r.Me;
            int itemId = (int)r.Args["item_id"], cnt = (int)r.Args["cnt"];
            JsonObject p = List(u, "user_players").FirstOrDefault(x => (int)x["user_player_id"] == (int)r.Args["user_player_id"])?.AsObject()
                ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
            int value = int.Parse(ItemRow(h, itemId)["effect_value"]) * cnt;
            TakeItem(h, u, itemId, cnt);
            string rarity = ((int)p["rarity_id"]).ToString();
            int max = int.Parse(Csv(h, "master", "Rarities").First(x => x["rarity_id"] == rarity)["max_level"]);
            if (levels)
            {
                p["level"] = Math.Min(max, (int)p["level"] + value);
            }
            else
            {
                p["exp_total"] = (int)p["exp_total"] + value;
                int level = (int)p["level"], exp = (int)p["exp"] + value;
                var needs = Csv(h, "master", "PlayerLevels").Where(l => l["rarity_id"] == rarity).ToDictionary(l => int.Parse(l["level"]), l => int.Parse(l["exp"]));
                while (level < max && needs.ContainsKey(level) && exp >= needs[level])
                {
                    exp -= needs[level];
                    level++;
                }
                p["level"] = level;
                p["exp"] = level >= max ? 0 : exp;
            }
            p["updated_date"] = h.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return new JsonObject { ["user_player"] = p.DeepClone(), ["user_item_stack"] = StackAfter(u, itemId) };
        }

        static JsonObject DraftReply(ServerHost h, JsonObject u)
        {
            return new JsonObject
            {
                ["drafts"] = h.State["drafts"].DeepClone(),
                ["user"] = u["user"].DeepClone(),
                ["user_item_stacks"] = List(u, "user_item_stacks").DeepClone(),
                ["iap_point"] = (int)u["iap_point"],
            };
        }

        /// <summary>
        /// Takes the price (its unit price times the plays; another price: INVALID_REQUEST_PRICE) and
        /// draws each play's player from the draft's list; the players go to the team, or to the
        /// delivery box when the team has no room for them all (draft_result 1).
        /// </summary>
        static object DraftPlay(ServerHost h, JsonObject u, JsonObject a)
        {
            JsonNode draft = h.State["drafts"].AsArray().FirstOrDefault(d => (int)d["draft_group_id"] == (int)a["draft_group_id"]);
            if (draft == null)
            {
                throw new ApiError(INVALID_DRAFT_GROUP);
            }
            int plays = Math.Max(1, (int)a["play_cnt"]);
            int price = (int)draft["price"] * plays;
            if ((int)a["price"] != price)
            {
                throw new ApiError(INVALID_REQUEST_PRICE);
            }
            int payment = (int)draft["payment_type"];
            Pay(h, u, payment, (int)draft["payment_item_id"], price);
            JsonArray pool = draft["players"].AsArray();
            List<int> drawn = Enumerable.Range(0, plays).Select(i => (int)pool[Dice.Next(pool.Count)]).ToList();
            bool toBox = GivePlayers(h, u, drawn, "draft");
            var players = Csv(h, "master", "Players");
            foreach (int id in drawn)
            {
                List(u, "draft_histories").Add(new JsonObject
                {
                    ["draft_group_id"] = (int)draft["draft_group_id"], ["name_key"] = (string)draft["name_key"], ["player_id"] = id,
                    ["rarity_id"] = int.Parse(players.First(p => p["player_id"] == id.ToString())["rarity_id"]), ["level"] = 1,
                    ["payment_type"] = payment, ["payment_item_id"] = (int)draft["payment_item_id"], ["price"] = (int)draft["price"], ["played_at"] = Unix(h),
                });
            }
            JsonObject reply = DraftReply(h, u);
            reply["draft_result"] = toBox ? 1 : 0;
            reply["get_players"] = new JsonArray(drawn.Select(id => (JsonNode)new JsonObject { ["player_id"] = id, ["level"] = 1 }).ToArray());
            reply["user_players"] = List(u, "user_players").DeepClone();
            reply["add_bonuses"] = new JsonArray();
            return reply;
        }

        /// <summary>
        /// The gacha of that id: from "gachas" or from another area's list of gachas (a "*gachas" array in a
        /// top-level object of the state, such as the arena event's).
        /// </summary>
        static JsonObject FindGacha(ServerHost h, int id)
        {
            IEnumerable<JsonNode> all = h.State["gachas"].AsArray().Concat(h.State.Select(p => p.Value).OfType<JsonObject>()
                .SelectMany(o => o.Where(p => p.Key.EndsWith("gachas") && p.Value is JsonArray).SelectMany(p => p.Value.AsArray())));
            return all.FirstOrDefault(g => (int)g["gacha_group_id"] == id)?.AsObject() ?? throw new ApiError(GACHA_NOT_OPEN);
        }

        /// <summary>
        /// Takes the gacha's price times the plays (another price: INVALID_REQUEST_PRICE) and draws each
        /// play's prize from its get_targets: a player (to the team, or the delivery box when full), an
        /// item, or an inventory item (shoes: category 1, into "shoes"; others into "inventory_items").
        /// </summary>
        static object GachaPlay(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            JsonObject gacha = FindGacha(h, (int)r.Args["gacha_group_id"]);
            int plays = Math.Max(1, (int)r.Args["play_cnt"]);
            if ((int)r.Args["price"] != (int)gacha["price"] * plays)
            {
                throw new ApiError(INVALID_REQUEST_PRICE);
            }
            JsonArray pool = gacha["get_targets"].AsArray();
            if (pool.Count == 0)
            {
                throw new ApiError(GACHA_NOT_OPEN);
            }
            Pay(h, u, (int)gacha["payment_type"], (int)gacha["payment_item_id"], (int)r.Args["price"]);
            JsonArray got = new JsonArray();
            for (int i = 0; i < plays; i++)
            {
                JsonNode t = pool[Dice.Next(pool.Count)];
                int player = (int?)t["player_id"] ?? 0, item = (int?)t["item_id"] ?? 0, category = (int?)t["inventory_category_id"] ?? 0;
                int value = (int?)t["inventory_value_id"] ?? 0, cnt = (int?)t["cnt"] ?? 1;
                if (player != 0)
                {
                    GivePlayers(h, u, new[] { player }, "gacha");
                }
                else if (item != 0)
                {
                    AddItem(u, item, cnt);
                }
                else if (category == 1)
                {
                    List(u, "shoes").Add(new JsonObject { ["user_shoes_id"] = Next(h, "next_user_shoes_id").ToString(), ["shoes_id"] = value, ["grade"] = 0 });
                }
                else
                {
                    List(u, "inventory_items").Add(new JsonObject { ["inventory_category_id"] = category, ["inventory_value_id"] = value, ["cnt"] = cnt });
                }
                got.Add(new JsonObject { ["player_id"] = player, ["level"] = player != 0 ? 1 : 0, ["item_id"] = item, ["cnt"] = cnt, ["inventory_category_id"] = category, ["inventory_value_id"] = value });
                List(u, "gacha_histories").Add(new JsonObject
                {
                    ["gacha_group_id"] = (int)gacha["gacha_group_id"], ["name_key"] = (string)gacha["name_key"], ["player_id"] = player, ["rarity_id"] = 0,
                    ["item_id"] = item, ["inventory_category_id"] = category, ["inventory_value_id"] = value, ["rarity"] = 0, ["level"] = 0, ["cnt"] = cnt,
                    ["gacha_type"] = (int)gacha["gacha_type"], ["price_type"] = (int)gacha["price_type"], ["payment_type"] = (int)gacha["payment_type"],
                    ["payment_item_id"] = (int)gacha["payment_item_id"], ["price"] = (int)gacha["price"], ["played_at"] = Unix(h),
                });
            }
            gacha["user_played_at"] = Unix(h);
            return new JsonObject
            {
                ["user_get_targets"] = got, ["user_players"] = List(u, "user_players").DeepClone(), ["gachas"] = new JsonArray(gacha.DeepClone()),
                ["user"] = u["user"].DeepClone(), ["user_item_stacks"] = List(u, "user_item_stacks").DeepClone(), ["iap_point"] = (int)u["iap_point"],
            };
        }

        static object DraftPlay(ServerHost h, Request r)
        {
            return DraftPlay(h, r.Me, r.Args);
        }
    }
}
