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
    /// draw tables), per user "draft_histories", "gacha_histories", "user_delivery_box_items",
    /// "user_delivery_box_inventory_items", "user_delivery_box_players" (state 0 unreceived, 1 received), "purchase_histories", "iap_histories", "iap_receipts", "developer_payload", "inventory_limit";
    /// "shop_items" and "shop_iap_points" (what the shop sells).
    /// </summary>
    static partial class Commands
    {
        /// <summary>The client's DraftPaymentType values (a gacha's payment_type too).</summary>
        const int PayIapPoint = 1, PayTeamPoint = 2, PayTicket = 3;

        const int NOT_ENOUGH_POINT = 404, INVALID_DRAFT_GROUP = 401, INVALID_REQUEST_PRICE = 402,
            ITEM_NOT_FOUND = 804, ITEM_UNAVAILABLE = 807, USER_ITEM_NOT_FOUND = 801, GACHA_NOT_OPEN = 1801, ALREADY_RECEIVED_OR_SOLD = 902;

        const int SHOP_ITEM_NOT_FOUND = 701, WRONG_SHOP_ITEM_PRICE = 705, PURCHASE_INFO_ALREADY_REGISTER = 1402, IAP_POINT_INSUFFICIENCY = 1407,
            SHOP_IAP_POINT_NOT_FOUND = 1408, PURCHASE_INFO_NOT_COLLATION = 1445;

        /// <summary>The client's ShopPaymentType: CT points, team points.</summary>
        const int ShopPayIapPoint = 1, ShopPayInGamePoint = 2;

        /// <summary>reason_id of a delivery (DeliveryBoxReasons): a mission reward, from a draft, from a gacha, a login bonus, an arena point award.</summary>
        const int ReasonMission = 0, ReasonDraft = 1, ReasonGacha = 2, ReasonLoginBonus = 3, ReasonArena = 4;

        static readonly Random Dice = new Random();

        static partial void AddItems(Dictionary<string, Handler> handlers)
        {
            handlers["draft/get"] = (h, r) => DraftReply(h, r.Me);
            handlers["draft/play"] = DraftPlay;
            handlers["draft/get_histories"] = (h, r) => Page(r.Me, "draft_histories", (int)r.Args["page"], "draft_histories");
            handlers["gacha/get_histories"] = (h, r) => Page(r.Me, "gacha_histories", (int)r.Args["page"], "gacha_histories",
                e => (int)e["gacha_type"] == (int)r.Args["gacha_type"]);
            handlers["gacha/play"] = GachaPlay;
            handlers["delivery_box/get_item_list"] = (h, r) =>
            {
                JsonObject page = BoxPage(h, r.Me, "item", 0, r.Args, "user_delivery_box_items");
                page["user_delivery_box_player_cnt"] = BoxCount(r.Me, "player");
                page["user_delivery_box_inventory_accessory_cnt"] = BoxCount(r.Me, "inventory", e => (int)e["delivery_category_id"] != 4);
                page["user_delivery_box_inventory_medal_cnt"] = BoxCount(r.Me, "inventory", e => (int)e["delivery_category_id"] == 4);
                return page;
            };
            handlers["delivery_box/get_item_history"] = (h, r) => BoxPage(h, r.Me, "item", 1, r.Args, "user_delivery_box_items");
            handlers["delivery_box/get_inventory_item_list"] = (h, r) =>
            {
                JsonObject page = BoxPage(h, r.Me, "inventory", 0, r.Args, "user_delivery_box_inventory_items");
                page["user_delivery_box_item_cnt"] = BoxCount(r.Me, "item");
                page["user_delivery_box_player_cnt"] = BoxCount(r.Me, "player");
                page["user_delivery_box_inventory_cnt"] = BoxCount(r.Me, "inventory");
                return page;
            };
            handlers["delivery_box/get_inventory_item_history"] = (h, r) => BoxPage(h, r.Me, "inventory", 1, r.Args, "user_delivery_box_inventory_items");
            handlers["delivery_box/receive_item"] = ReceiveItems;
            handlers["delivery_box/receive_inventory_item"] = (h, r) =>
            {
                List<JsonObject> got = Receive(h, r.Me, "inventory", r.Args["user_delivery_box_inventory_item_ids"].AsArray());
                foreach (JsonObject e in got)
                {
                    AddInventory(h, r.Me, (int)e["delivery_category_id"], (int)e["delivery_value_id"], (int)e["count"]);
                }
                return new JsonObject { ["user_delivery_box_inventory_items"] = new JsonArray(got.Select(e => e.DeepClone()).ToArray()) };
            };
            handlers["delivery_box/get_player_list"] = (h, r) =>
            {
                JsonObject page = BoxPage(h, r.Me, "player", 0, r.Args, "user_delivery_box_players");
                page["user_delivery_box_item_cnt"] = BoxCount(r.Me, "item");
                page["user_delivery_box_inventory_accessory_cnt"] = BoxCount(r.Me, "inventory", e => (int)e["delivery_category_id"] != 4);
                page["user_delivery_box_inventory_medal_cnt"] = BoxCount(r.Me, "inventory", e => (int)e["delivery_category_id"] == 4);
                return page;
            };
            handlers["delivery_box/get_player_history"] = (h, r) => BoxPage(h, r.Me, "player", 1, r.Args, "user_delivery_box_players");
            handlers["delivery_box/receive_player"] = (h, r) =>
            {
                List<JsonObject> got = Receive(h, r.Me, "player", r.Args["user_delivery_box_player_ids"].AsArray());
                JsonArray players = new JsonArray();
                foreach (JsonObject e in got)
                {
                    JsonObject p = NewPlayer(h, (int)e["player_id"], (int)e["level"]);
                    List(r.Me, "user_players").Add(p);
                    players.Add(p.DeepClone());
                }
                return new JsonObject { ["user_delivery_box_players"] = new JsonArray(got.Select(e => e.DeepClone()).ToArray()), ["user_players"] = players };
            };
            handlers["delivery_box/sell_player"] = (h, r) =>
            {
                List<JsonObject> got = Receive(h, r.Me, "player", r.Args["user_delivery_box_player_ids"].AsArray());
                int paid = got.Sum(e => TransferPrice(h, (int)e["player_id"], (int)e["level"]));
                AddTeamPoint(r.Me, paid);
                return new JsonObject { ["user_delivery_box_players"] = new JsonArray(got.Select(e => e.DeepClone()).ToArray()), ["team_point"] = paid, ["user"] = r.Me["user"].DeepClone() };
            };
            handlers["shop/get_info_list"] = (h, r) =>
            {
                List<int> categories = r.Args["category_ids"].AsArray().Select(c => (int)c).ToList();
                return new JsonObject
                {
                    ["shop_items"] = new JsonArray(h.State["shop_items"].AsArray().Where(i => categories.Contains((int)i["category_id"])).Select(i => i.DeepClone()).ToArray()),
                    ["user"] = r.Me["user"].DeepClone(), ["iap_point"] = (int)r.Me["iap_point"], ["inventory_limit"] = (int)r.Me["inventory_limit"],
                };
            };
            handlers["shop/purchase_item"] = (h, r) =>
            {
                JsonObject u = r.Me;
                JsonNode item = BuyShopItem(h, r, 1);
                foreach (JsonNode c in item["shop_item_contents"].AsArray())
                {
                    AddItem(u, (int)c["item_id"], (int)c["cnt"]);
                }
                return new JsonObject
                {
                    ["user_item_stacks"] = new JsonArray(item["shop_item_contents"].AsArray().Select(c => Stack(u, (int)c["item_id"]).DeepClone()).ToArray()),
                    ["sum_price"] = (int)r.Args["price"], ["user"] = u["user"].DeepClone(), ["iap_point"] = (int)u["iap_point"],
                };
            };
            handlers["shop/purchase_player_count"] = (h, r) =>
            {
                JsonNode item = BuyShopItem(h, r, 2);
                JsonNode user = r.Me["user"];
                user["add_player_cnt"] = (int)user["add_player_cnt"] + item["shop_item_contents"].AsArray().Sum(c => (int)c["cnt"]);
                return new JsonObject { ["sum_price"] = (int)r.Args["price"], ["user"] = user.DeepClone(), ["iap_point"] = (int)r.Me["iap_point"] };
            };
            handlers["shop/PurchaseInventoryCount"] = (h, r) =>
            {
                JsonNode item = BuyShopItem(h, r, 3);
                r.Me["inventory_limit"] = (int)r.Me["inventory_limit"] + item["shop_item_contents"].AsArray().Sum(c => (int)c["cnt"]);
                return new JsonObject { ["iap_point"] = (int)r.Me["iap_point"], ["inventory_limit"] = (int)r.Me["inventory_limit"] };
            };
            handlers["shop/get_purchase_history"] = (h, r) =>
            {
                List<int> types = r.Args["payment_types"]?.AsArray().Select(t => (int)t).ToList() ?? new List<int>();
                JsonObject page = Page(r.Me, "purchase_histories", (int)r.Args["page"], "user_log_purchases", e => types.Count == 0 || types.Contains((int)e["payment_type"]));
                return new JsonObject { ["cnt"] = List(r.Me, "purchase_histories").Count(e => types.Count == 0 || types.Contains((int)e["payment_type"])), ["page_cnt"] = page["max_page"].DeepClone(), ["user_log_purchases"] = page["user_log_purchases"].DeepClone() };
            };
            handlers["shop/get_iap_history"] = (h, r) =>
            {
                JsonObject page = Page(r.Me, "iap_histories", (int)r.Args["page"], "user_iap_point_additions");
                return new JsonObject { ["cnt"] = List(r.Me, "iap_histories").Count, ["page_cnt"] = page["max_page"].DeepClone(), ["user_iap_point_additions"] = page["user_iap_point_additions"].DeepClone() };
            };
            handlers["shop/get_iap_point_balance"] = (h, r) => new JsonObject { ["iap_point"] = (int)r.Me["iap_point"], ["additional_iap_point"] = (int?)r.Me["additional_iap_point"] ?? 0 };
            handlers["shop/get_info_iap_android"] = (h, r) =>
            {
                r.Me["developer_payload"] = Guid.NewGuid().ToString("N");
                return new JsonObject { ["shop_iap_points"] = h.State["shop_iap_points"].DeepClone(), ["iap_point"] = (int)r.Me["iap_point"], ["developer_payload"] = (string)r.Me["developer_payload"] };
            };
            handlers["shop/add_iap_point_android"] = AddIapPoint;
            handlers["marketing/offer_board/get_scn"] = (h, r) => new JsonObject { ["scn"] = Guid.NewGuid().ToString("N") };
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
        static void AddItem(JsonObject u, int itemId, int cnt, int expiresAt = 0)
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
            int expires = (int)s["expires_at"];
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
        static bool GivePlayers(ServerHost h, JsonObject u, IList<int> playerIds, int reason)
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

        /// <summary>The delivery-box lists of the user by kind: its state key and its id key.</summary>
        static readonly Dictionary<string, (string List, string Id)> Box = new Dictionary<string, (string, string)>
        {
            ["item"] = ("user_delivery_box_items", "user_delivery_box_item_id"),
            ["inventory"] = ("user_delivery_box_inventory_items", "user_delivery_box_inventory_item_id"),
            ["player"] = ("user_delivery_box_players", "user_delivery_box_player_id"),
        };

        /// <summary>Puts an unreceived entry (an item, an inventory item or a player, no expiry) into the user's delivery box.</summary>
        static void Deliver(ServerHost h, JsonObject u, string kind, JsonObject entry, int reason)
        {
            int id = Next(h, "next_user_delivery_box_item_id");
            entry[Box[kind].Id] = kind == "inventory" ? (JsonNode)id.ToString() : id;
            entry["reason_id"] = reason;
            entry["state"] = 0;
            entry["expires"] = 0;
            entry["expires_at"] = 0;
            entry["updated_at"] = (entry["created_at"] = Unix(h)).DeepClone();
            entry["updated_date"] = (entry["created_date"] = h.Now.ToString("yyyy-MM-dd HH:mm:ss")).DeepClone();
            List(u, Box[kind].List).Add(entry);
        }

        /// <summary>Unreceived (state 0) or received (state 1) entries of a kind, newest first, of the asked categories or player rarity (0: all).</summary>
        static List<JsonNode> BoxEntries(ServerHost h, JsonObject u, string kind, int state, JsonObject a)
        {
            List<int> categories = a["category_ids"]?.AsArray().Select(c => (int)c).ToList() ?? new List<int> { (int?)a["rarity"] ?? 0 };
            Func<JsonNode, int> category = kind == "item"
                ? e => int.Parse(ItemRow(h, (int)e["item_id"])["category_id"])
                : kind == "player" ? e => Int(Row(h, "Rarities", Int(Row(h, "Players", (int)e["player_id"]), "rarity_id")), "rarity")
                : e => (int)e["delivery_category_id"];
            return List(u, Box[kind].List).Where(e => (int)e["state"] == state && (categories.Count == 0 || categories.Contains(0) || categories.Contains(category(e))))
                .Reverse().ToList();
        }

        /// <summary>One page of a delivery-box list with its counts (page_item_cnt a page, 10 when not sent).</summary>
        static JsonObject BoxPage(ServerHost h, JsonObject u, string kind, int state, JsonObject a, string replyKey)
        {
            int per = (int?)a["page_item_cnt"] is int n && n > 0 ? n : 10, page = Math.Max(1, (int?)a["page"] ?? 1);
            List<JsonNode> all = BoxEntries(h, u, kind, state, a);
            return new JsonObject
            {
                ["total_cnt"] = List(u, Box[kind].List).Count(e => (int)e["state"] == state),
                ["condition_cnt"] = all.Count,
                ["max_page"] = Math.Max(1, (all.Count + per - 1) / per),
                [replyKey] = new JsonArray(all.Skip((page - 1) * per).Take(per).Select(e => e.DeepClone()).ToArray()),
            };
        }

        /// <summary>Unreceived entries of the user's delivery box by kind, and inventory ones of the medal category (4) or not.</summary>
        static int BoxCount(JsonObject u, string kind, Func<JsonNode, bool> filter = null)
        {
            return List(u, Box[kind].List).Count(e => (int)e["state"] == 0 && (filter == null || filter(e)));
        }

        /// <summary>Marks the named unreceived entries received or sold (another id: ALREADY_RECEIVED_OR_SOLD); they are returned.</summary>
        static List<JsonObject> Receive(ServerHost h, JsonObject u, string kind, JsonArray ids)
        {
            List<JsonObject> got = new List<JsonObject>();
            foreach (JsonNode id in ids)
            {
                JsonObject e = List(u, Box[kind].List).FirstOrDefault(x => x[Box[kind].Id].ToString() == id.ToString() && (int)x["state"] == 0)?.AsObject()
                    ?? throw new ApiError(ALREADY_RECEIVED_OR_SOLD);
                e["state"] = 1;
                e["updated_at"] = Unix(h);
                e["updated_date"] = h.Now.ToString("yyyy-MM-dd HH:mm:ss");
                got.Add(e);
            }
            return got;
        }

        /// <summary>Puts an inventory item into the user's stock: shoes (category 1) into "user_shoes", sprays (2) into "user_sprays", others into "inventory_items".</summary>
        static void AddInventory(ServerHost h, JsonObject u, int category, int value, int cnt)
        {
            if (category == 1)
            {
                for (int i = 0; i < cnt; i++)
                {
                    List(u, "user_shoes").Add(new JsonObject
                    {
                        ["user_shoes_id"] = Next(h, "next_user_shoes_id"), ["shoes_id"] = value, ["enhance_count"] = 0, ["equip_player_id"] = 0,
                        ["created_date"] = h.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    });
                }
            }
            else if (category == 2)
            {
                JsonNode spray = List(u, "user_sprays").FirstOrDefault(x => (int)x["spray_id"] == value);
                if (spray == null)
                {
                    List(u, "user_sprays").Add(new JsonObject { ["spray_id"] = value, ["amount"] = cnt });
                }
                else
                {
                    spray["amount"] = (int)spray["amount"] + cnt;
                }
            }
            else
            {
                List(u, "inventory_items").Add(new JsonObject { ["inventory_category_id"] = category, ["inventory_value_id"] = value, ["cnt"] = cnt });
            }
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

        /// <summary>The named delivered items into the user's stacks; the reply carries the stacks they went to.</summary>
        static object ReceiveItems(ServerHost h, Request r)
        {
            JsonObject u = r.Me;
            List<JsonObject> got = Receive(h, u, "item", r.Args["user_delivery_box_item_ids"].AsArray());
            foreach (JsonObject e in got)
            {
                AddItem(u, (int)e["item_id"], (int)e["cnt"]);
            }
            return new JsonObject
            {
                ["user_delivery_box_items"] = new JsonArray(got.Select(e => e.DeepClone()).ToArray()),
                ["user_item_stacks"] = new JsonArray(got.Select(e => (int)e["item_id"]).Distinct().Select(id => (JsonNode)Stack(u, id).DeepClone()).ToArray()),
                ["user"] = u["user"].DeepClone(),
                ["iap_point"] = (int)u["iap_point"],
            };
        }

        /// <summary>
        /// A shop item of the category bought at its price (its campaign price when it has one; another
        /// price: WRONG_SHOP_ITEM_PRICE), paid in CT points or team points; the purchase is logged.
        /// </summary>
        static JsonNode BuyShopItem(ServerHost h, Request r, int category)
        {
            JsonObject u = r.Me;
            JsonNode item = h.State["shop_items"].AsArray().FirstOrDefault(i => (int)i["shop_item_id"] == (int)r.Args["shop_item_id"] && (int)i["category_id"] == category)
                ?? throw new ApiError(SHOP_ITEM_NOT_FOUND);
            int price = (int)item["campaign_price"] > 0 ? (int)item["campaign_price"] : (int)item["price"];
            if ((int)r.Args["price"] != price)
            {
                throw new ApiError(WRONG_SHOP_ITEM_PRICE);
            }
            int payment = (int)item["payment_type"];
            JsonNode purse = payment == ShopPayInGamePoint ? u["user"] : u;
            string key = payment == ShopPayInGamePoint ? "team_point" : "iap_point";
            if ((int)purse[key] < price)
            {
                throw new ApiError(payment == ShopPayInGamePoint ? NOT_ENOUGH_POINT : IAP_POINT_INSUFFICIENCY);
            }
            purse[key] = (int)purse[key] - price;
            List(u, "purchase_histories").Add(new JsonObject
            {
                ["user_log_purchase_id"] = List(u, "purchase_histories").Count + 1, ["shop_item_id"] = (int)item["shop_item_id"], ["icon"] = (string)item["icon"],
                ["payment_type"] = payment, ["price"] = price, ["created_at"] = Unix(h),
            });
            return item;
        }

        /// <summary>
        /// A store receipt: the CT points of its product are added once (a receipt whose order_id is
        /// already registered: PURCHASE_INFO_ALREADY_REGISTER; a payload other than the one handed out:
        /// PURCHASE_INFO_NOT_COLLATION); the receipt and the addition are kept.
        /// </summary>
        static object AddIapPoint(ServerHost h, Request r)
        {
            JsonObject u = r.Me, a = r.Args;
            if (List(u, "iap_receipts").Any(x => (string)x["order_id"] == (string)a["order_id"]))
            {
                throw new ApiError(PURCHASE_INFO_ALREADY_REGISTER);
            }
            if ((string)a["developer_payload"] != (string)u["developer_payload"])
            {
                throw new ApiError(PURCHASE_INFO_NOT_COLLATION);
            }
            JsonNode product = h.State["shop_iap_points"].AsArray().FirstOrDefault(p => (string)p["product_id"] == (string)a["product_id"])
                ?? throw new ApiError(SHOP_IAP_POINT_NOT_FOUND);
            u["iap_point"] = (int)u["iap_point"] + (int)product["iap_point"];
            List(u, "iap_receipts").Add(a.DeepClone());
            List(u, "iap_histories").Add(new JsonObject
            {
                ["shop_iap_point_id"] = (int)product["shop_iap_point_id"], ["iap_point"] = (int)product["iap_point"], ["icon"] = (string)product["icon"],
                ["price"] = (string)product["price"], ["updated_at"] = Unix(h),
            });
            return new JsonObject { ["iap_point"] = (int)u["iap_point"], ["developer_payload"] = (string)u["developer_payload"] };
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
            bool toBox = GivePlayers(h, u, drawn, ReasonDraft);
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
                    GivePlayers(h, u, new[] { player }, ReasonGacha);
                }
                else if (item != 0)
                {
                    AddItem(u, item, cnt);
                }
                else
                {
                    AddInventory(h, u, category, value, cnt);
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
