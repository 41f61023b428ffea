// Stand-in for the game server: the account commands (NG words of user/set, account transfer, missions, SNS)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    static partial class Commands
    {
        /// <summary>The client's Network.StatusCode values that only these commands answer.</summary>
        const int INCLUDE_NG_WORD = 211;

        static partial void AddAccount(Dictionary<string, Handler> handlers)
        {
            // A nickname holding one of the state's "ng_words" (any case) is refused before it is set.
            Handler set = handlers["user/set"];
            handlers["user/set"] = (h, r) =>
            {
                string nickname = (string)r.Args["nickname"] ?? "";
                if (h.State["ng_words"]?.AsArray().Any(w => nickname.Contains((string)w, StringComparison.OrdinalIgnoreCase)) == true)
                {
                    throw new ApiError(INCLUDE_NG_WORD);
                }
                return set(h, r);
            };
        }
    }
}
