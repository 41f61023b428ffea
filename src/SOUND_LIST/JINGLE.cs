/*
 * Five jingle entries, each tagged with a Label string; DRAFT is 0 and default.
 */
using UnityEngine;
using Util;

namespace SOUND_LIST
{
	// ジングルリスト
	public enum JINGLE
	{
		[Label("207_draft")]		DRAFT,
		[Label("208_limitbreak")]	LIMIT_BREAK,
		[Label("210_cs_finale")]	CHAMPION_FINAL_WIN,
		[Label("205_match_win")]	MATCH_WIN,
		[Label("206_match_loss")]	MATCH_LOSS,
	}
}
