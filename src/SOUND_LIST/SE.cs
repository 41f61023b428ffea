/*
 * Lists sound-effect identifiers, and each one's Label attribute gives a cue name. The number at
 * the start of a cue name is not the enum's integer value. Values are implicit and count up from
 * BUTTON_GO = 0 in declaration order, so inserting or reordering a member shifts every value after
 * it. Two pairs of members share one cue name.
 */
namespace SOUND_LIST
{
	public enum SE
	{
		/// <summary>決定ボタン</summary>
		[global::Label("301_button_go")]
		BUTTON_GO = 0,
		/// <summary>汎用エラー</summary>
		[global::Label("303_error")]
		ERROR,
		/// <summary>キャッチトレーニングカウント</summary>
		[global::Label("308_training_countdown")]
		MINIGAME_COUNTDOWN,
		/// <summary>キャッチトレーニング開始</summary>
		[global::Label("309_training_start")]
		MINIGAME_START,
		/// <summary>キャッチトレーニングミス</summary>
		[global::Label("310_training_miss")]
		MINIGAME_MISS,
		/// <summary>ボール取得音１</summary>
		[global::Label("400_ball_catch")]
		BALL_CATCH_1,
		/// <summary>ボール取得音２</summary>
		[global::Label("401_ball_catch_2")]
		BALL_CATCH_2,
		/// <summary>ボール取得音３</summary>
		[global::Label("402_ball_catch_3")]
		BALL_CATCH_3,
		/// <summary>試合用ボールを地面につく音１</summary>
		[global::Label("403_ball_bound_one")]
		BALL_BOUND_1,
		/// <summary>試合用ボールを地面につく音２</summary>
		[global::Label("404_ball_bound_one_2")]
		BALL_BOUND_2,
		/// <summary>試合用ボールを地面につく音３</summary>
		[global::Label("405_ball_bound_one_3")]
		BALL_BOUND_3,
		/// <summary>シュートを決めた時の音（バスケとしては決める以外シチュエーションが無い）</summary>
		[global::Label("406_goal_shot")]
		GOAL_SHOT,
		/// <summary>ゴールをくぐった時の音</summary>
		[global::Label("407_goal_dunk")]
		GOAL_DUNK,
		/// <summary>選手からピ―音１</summary>
		[global::Label("408_squeal_one")]
		SQUEAL_ONE_1,
		/// <summary>選手からピ―音２</summary>
		[global::Label("409_squeal_one_2")]
		SQUEAL_ONE_2,
		/// <summary>選手からピ―音３</summary>
		[global::Label("410_squeal_one_3")]
		SQUEAL_ONE_3,
		/// <summary>選手スキル発動</summary>
		[global::Label("411_skill")]
		SKILL,
		/// <summary>
		/// HEART_SOUND has the value 17, counted from BUTTON_GO = 0, while its label begins with
		/// 412; enum values and label prefixes are independent of each other.
		/// </summary>
		[global::Label("412_heart_sound")]
		HEART_SOUND,
		[global::Label("413_buzzer")]
		BUZZER,
		[global::Label("414_player_dive")]
		PLAYER_DIVE_1,
		[global::Label("415_player_dive_2")]
		PLAYER_DIVE_2,
		[global::Label("416_player_dive_3")]
		PLAYER_DIVE_3,
		[global::Label("417_cheer_point")]
		CHEER_POINT,
		[global::Label("418_cheer_buzzer_beater")]
		CHEER_BUZZER_BEATER,
		[global::Label("419_cheer_normal")]
		CHEER_NORMAL,
		[global::Label("420_cheer_win")]
		CHEER_WIN,
		/// <summary>ゴールをくぐった時の音</summary>
		[global::Label("421_goal_dunk_2")]
		GOAL_DUNK_2,
		[global::Label("422_goal_ring_bound")]
		BALL_CRASH_RIM_1,
		[global::Label("423_goal_ring_bound_2")]
		BALL_CRASH_RIM_2,
		[global::Label("424_backboard_bound")]
		BALL_BANK_1,
		[global::Label("425_backboard_bound_2")]
		BALL_BANK_2,
		/// <summary>
		/// The label number jumps from 425 to 428 here, and from this member on, label numbers no
		/// longer rise with declaration order.
		/// </summary>
		[global::Label("428_pbp_point_self")]
		PBP_POINT_SELF,
		/// <summary>
		/// Shares the 411_skill label with SKILL, so both name the same cue, yet as separate
		/// members they compare unequal (16 versus 32).
		/// </summary>
		[global::Label("411_skill")]
		SKILL_ACTIVE,
		[global::Label("312_draft_ctpt")]
		DRAFT_CHARGE,
		[global::Label("315_draft_exposure")]
		DRAFT_FINISH_SCREEN,
		[global::Label("313_limitbreak_luck")]
		LIMIT_BREAK_SUCCESS,
		[global::Label("314_limitbreak_failed")]
		LIMIT_BREAK_FAIL,
		[global::Label("316_training_success")]
		TRAINING_CATCH_THE_BALL,
		/// <summary>
		/// Reuses the 312_draft_ctpt label of DRAFT_CHARGE; the two members differ only in their
		/// enum value.
		/// </summary>
		[global::Label("312_draft_ctpt")]
		DRAFT_PLAYER_INTO,
		[global::Label("317_ticket_gacha_shot")]
		GACHA_BALL_SHOT,
		[global::Label("318_ticket_gacha_exposure")]
		GACHA_BALL_EXPOSURE,
		[global::Label("500_raid_alert")]
		RAID_ALERT,
		[global::Label("501_raid_multiply_value")]
		RAID_MULTIPLY_VALUE,
		[global::Label("503_raid_attack")]
		RAID_ATTACK,
		[global::Label("600_shoes_success")]
		SHOES_SUCCESS,
		[global::Label("601_shoes_fault")]
		SHOES_FAULT,
		/// <summary>
		/// Last member; a sound appended after it leaves every existing value unchanged.
		/// </summary>
		[global::Label("602_shoes_long_fadeout")]
		SHOES_LONG_FADEOUT,
	}
}
