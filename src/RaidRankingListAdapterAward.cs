/*
 * Converts a raid rank band reward into the arena ranking award type by copying the band limits
 * and each award's fields. The result is added through the arena adapter's AddAwardData.
 */
using RaidRanking;

/// <summary>
/// レイドランキングの順位報酬一覧のリスト。アリーナの報酬一覧の項目で表示する
/// </summary>
public class RaidRankingListAdapterAward : ArenaRankingListAdapterAward
{
	public bool AddAwardData(RankAwardData _data)
	{
		var data = new ArenaRanking.RankingAwardData { RankStart = _data.rank_start, RankEnd = _data.rank_end };
		foreach (AwardData award in _data.awards)
		{
			data.Awards.Add(new ArenaRanking.AwardData
			{
				player_id = award.player_id,
				item_id = award.item_id,
				count = award.count,
				inventory_category_id = award.inventory_category_id,
				inventory_value_id = award.inventory_value_id,
			});
		}
		return AddAwardData(data);
	}
}
