// Stand-in for the game server: the account commands (NG words of user/sign_up and user/set, account transfer, the pre-registration campaign, missions, SNS) and the sign-in service's authorization endpoint
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    static partial class Commands
    {
        /// <summary>The client's Network.StatusCode values that only these commands answer.</summary>
        const int INCLUDE_NG_WORD = 211;

        static partial void AddAccount(Dictionary<string, Handler> handlers)
        {
            // A nickname holding one of the state's "ng_words" (any case) is refused before it is set, at sign-up as on a change.
            foreach (string command in new[] { "user/sign_up", "user/set" })
            {
                Handler set = handlers[command];
                handlers[command] = (h, r) =>
                {
                    string nickname = (string)r.Args["nickname"] ?? "";
                    if (h.State["ng_words"]?.AsArray().Any(w => nickname.Contains((string)w, StringComparison.OrdinalIgnoreCase)) == true)
                    {
                        throw new ApiError(INCLUDE_NG_WORD);
                    }
                    return set(h, r);
                };
            }

            // Account transfer: the account is linked to the sign-in identity ("misp_sub"); a new device
            // (no user id, no session yet) looks it up and takes it over with its own uuid.
            NoSession.Add("user/get_misp_user");
            NoSession.Add("user/change_device");
            handlers["user/save_misp_connection"] = (h, r) =>
            {
                string sub = MispSubject(r.Args);
                foreach (JsonObject other in h.State["users"].AsObject().Select(u => u.Value.AsObject()))
                {
                    if ((string)other["misp_sub"] == sub)
                    {
                        other.Remove("misp_sub");
                    }
                }
                r.Me["misp_sub"] = sub;
                r.Me["registered_account_transfer"] = true;
                return new JsonObject();
            };
            handlers["user/get_misp_user"] = (h, r) =>
            {
                KeyValuePair<string, JsonNode> linked = MispUser(h, r.Args);
                return new JsonObject { ["user_id"] = int.Parse(linked.Key), ["nickname"] = (string)linked.Value["user"]["nickname"] };
            };
            handlers["user/change_device"] = (h, r) =>
            {
                KeyValuePair<string, JsonNode> linked = MispUser(h, r.Args);
                linked.Value["uuid"] = (string)r.Args["uuid"];
                linked.Value["session_id"] = "";
                return new JsonObject { ["user_id"] = int.Parse(linked.Key) };
            };

            // The pre-registration campaign: an identity in "entries" receives the reward (item_id, cnt)
            // once, until end_at. Status 1 received, 2 the campaign is over, 0 not registered.
            handlers["pre_open_campaign/receive_by_misp_connect"] = (h, r) =>
            {
                JsonObject campaign = h.State["pre_open_campaign"].AsObject();
                string sub = MispSubject(r.Args);
                JsonArray entries = campaign["entries"].AsArray();
                JsonNode entry = entries.FirstOrDefault(e => (string)e == sub);
                int status = 0;
                if (h.Now >= DateTime.Parse((string)campaign["end_at"]))
                {
                    status = 2;
                }
                else if (entry != null)
                {
                    entries.Remove(entry);
                    AddItem(r.Me, (int)campaign["item_id"], (int)campaign["cnt"]);
                    status = 1;
                }
                return new JsonObject { ["pre_open_campaign_status"] = status };
            };

            // Normal-match progress (the match commands' "normal_match" of the user) for the mission
            // check, and as the win count the matches completed.
            handlers["normal_match/get_complete"] = (h, r) =>
            {
                JsonObject nm = NormalMatchState(r.Me);
                return new JsonObject
                {
                    ["user_normal_match_groups"] = nm["groups"].DeepClone(),
                    ["user_normal_matches"] = nm["matches"].DeepClone(),
                    ["total_win_count"] = nm["matches"].AsArray().Count(m => (int)m["complete_flg"] != 0),
                };
            };

            // The missions the client found cleared (the server trusts its check): each new one is
            // recorded and its reward (item_id x item_cnt of Missions) goes to the delivery box's item list.
            handlers["mission/achieve"] = (h, r) =>
            {
                JsonArray done = r.Me["mission_ids"].AsArray();
                JsonArray given = new JsonArray();
                foreach (int id in r.Args["mission_ids"].AsArray().Select(i => (int)i).Distinct())
                {
                    Dictionary<string, string> mission = Csv(h, "master", "Missions").FirstOrDefault(m => m["mission_id"] == id.ToString())
                        ?? throw new ApiError(StatusCode.INVALID_ARGUMENT);
                    if (done.Any(d => (int)d == id))
                    {
                        continue;
                    }
                    done.Add(id);
                    JsonObject item = new JsonObject { ["item_id"] = int.Parse(mission["item_id"]), ["cnt"] = int.Parse(mission["item_cnt"]) };
                    Deliver(h, r.Me, "item", item, ReasonMission);
                    given.Add(item.DeepClone());
                }
                return new JsonObject { ["mission_ids"] = done.DeepClone(), ["user_delivery_box_items"] = given };
            };

            // A share on SNS: the first of a day (UTC) pays SNS_SHARE_BONUS_TEAM_POINT; the time is kept.
            handlers["user/save_sns_connection"] = (h, r) =>
            {
                JsonObject user = r.Me["user"].AsObject();
                DateTime last = DateTimeOffset.FromUnixTimeSeconds((long)user["sns_share_at"]).UtcDateTime;
                if (last.Date < h.Now.Date)
                {
                    string bonus = Csv(h, "master", "GameConstants").FirstOrDefault(c => c["key"] == "SNS_SHARE_BONUS_TEAM_POINT")?["value"] ?? "0";
                    user["team_point"] = (int)user["team_point"] + int.Parse(bonus);
                }
                user["sns_share_at"] = new DateTimeOffset(h.Now).ToUnixTimeSeconds();
                return Pick(r.Me, "user");
            };
        }

        /// <summary>The identity that the sign-in service's id_token names, checked against the request's nonce.</summary>
        static string MispSubject(JsonObject args)
        {
            JsonObject claims = MispClaims((string)args["id_token"]);
            if (claims == null || string.IsNullOrEmpty((string)args["access_token"]) || (string)claims["nonce"] != (string)args["nonce"])
            {
                throw new ApiError(StatusCode.INVALID_ARGUMENT);
            }
            return (string)claims["sub"];
        }

        static KeyValuePair<string, JsonNode> MispUser(ServerHost h, JsonObject args)
        {
            string sub = MispSubject(args);
            KeyValuePair<string, JsonNode> linked = h.State["users"].AsObject().FirstOrDefault(u => (string)u.Value["misp_sub"] == sub);
            return linked.Value != null ? linked : throw new ApiError(StatusCode.USER_NOT_FOUND);
        }

        /// <summary>
        /// The sign-in service (MISP) as the browser meets it: connect/authorization signs the person in
        /// (as login_hint names, or as the identity of the id_token the app already holds) and sends the
        /// browser back to redirect_uri with an access token, an id token (base64url JSON of sub and
        /// nonce) and the state. Returns that redirect URL.
        /// </summary>
        internal static string MispAuthorize(NameValueCollection query)
        {
            string sub = query["login_hint"] ?? (string)MispClaims(query["id_token"])?["sub"] ?? "misp-user";
            string claims = new JsonObject { ["sub"] = sub, ["nonce"] = query["nonce"] }.ToJsonString();
            string idToken = Convert.ToBase64String(Encoding.UTF8.GetBytes(claims)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            return query["redirect_uri"] + "?access_token=" + Guid.NewGuid().ToString("N") + "&id_token=" + idToken + "&state=" + query["state"];
        }

        static JsonObject MispClaims(string idToken)
        {
            try
            {
                string b64 = idToken.Replace('-', '+').Replace('_', '/');
                return JsonNode.Parse(Convert.FromBase64String(b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '='))).AsObject();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
