/*
 * Popup titles in which each member except None carries a Label string and a Sprite name; None, at
 * zero, is the default and has neither.
 */
using UnityEngine;
using Network;

namespace Popups {
	/// <summary>
	/// プレイヤー画面上でのポップアップのタイトル
	/// </summary>
	public enum PlayerPopupTitle {
		None,

		[Label("LEVEL UP!"), Sprite("text_level_up")]		LevelUp,
		[Label("LIMIT BREAK!"), Sprite("text_limit_break")]	LimitBreak,
		[Label("LOGIN BONUS"), Sprite("text_login_bonus")]	LoginBonus,
		[Label("SKILL UP!"), Sprite("text_skill_up")]		SkillUp,
		[Label("FAILED..."), Sprite("text_failed")]			Failed,
		[Label("TEAM LEVEL UP!"), Sprite("text_team_level_up")]		TeamLevelUp,
		[Label("TRAINING RESULT"), Sprite("text_training_result")]	TrainingResult,
	}
}
