using System.Collections.Generic;
using System.Linq;
using DataBase;
using Network;

public static partial class PlayerDataUtility
{
    /// <summary>
    /// 総合力（TeamUtility.TotalPower と同じ）
    /// </summary>
    public static int TotalPower(this UserPlayerData userPlayer)
    {
        return TeamUtility.TotalPower(userPlayer);
    }

    /// <summary>
    /// 高レアリティか. The threshold is the same game constant the draft uses for its
    /// high-rarity check (DRAFT_PLAYER_HIGH_RARITY); without it no player counts as high.
    /// </summary>
    public static bool IsHighRarity(this UserPlayerData userPlayer)
    {
        var rarity = Rarities.Get(userPlayer.rarity_id);
        return rarity != null && GameConstants.ContainsId("DRAFT_PLAYER_HIGH_RARITY")
            && GameConstants.Get("DRAFT_PLAYER_HIGH_RARITY").intValue <= rarity.rarity;
    }

    /// <summary>
    /// リミットブレイクに使える所持アイテム: the breakthrough items, and the unique ones whose
    /// effect_value is this player's player_id. Only stacks with at least one left.
    /// </summary>
    public static List<Network.ItemData> GetBreakthroughItems(this UserPlayerData userPlayer)
    {
        return Singleton<GameStateManager>.Instance.UserItemStacks.Value
            .Where(n => n.cnt > 0 && (n.effect_id == (int)ItemEffectId.Breakthrough
                || (n.effect_id == (int)ItemEffectId.UniqueBreakthrough && n.effect_value == userPlayer.player_id)))
            .ToList();
    }
}
