/*
 * Tests of the match engine's rules, each run on a fresh Game in the shared "game" collection.
 * Some tests drive a whole match through the screens; others reach the team screen and then call
 * GameDecision quarter by quarter after InitEngine. The tests share state through
 * GameStateManager.Instance and the static fields of TeamUtility, GameDecision and
 * GameDecisionUtillity. InitEngine reads the user's first team and the opponent team, so
 * ToTheTeamScreen must run first to set them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDecisions;
using GameDecisions.StateTypes;
using UnityEngine;
using Xunit;

/// <summary>The match engine's own rules: what a possession scores, overtime and clutch time, substitutions, the cheat log's score check.</summary>
[Collection("game")]
public class MatchRuleTests
{
	/// <summary>Boots, and goes from the world map's first stage to the team screen before the match (the opponent and both teams set).</summary>
	static TeamScene ToTheTeamScreen(Game game)
	{
		game.BootToTop();
		// The world map's normal match start picks the opponent; OpenTeamScreen then waits for the
		// team screen that the start leads to.
		MatchTests.OpenWorldMap(game).OnClickNormalMatchStart();
		return MatchTests.OpenTeamScreen(game);
	}

	/// <summary>The engine on its own, as the match start sets it up from the team screen's line-up.</summary>
	static void InitEngine()
	{
		var state = GameStateManager.Instance;
		// Sets up the first quarter with the user's first saved team against the opponent in
		// state; InitGame runs on that data, so the two calls keep this order.
		TeamUtility.SetAllTeamData(QuarterType.Q1, state.UserTeams.Value[0], state.OpponentTeam);
		GameDecision.InitGame();
	}

	[Fact]
	public void APossessionScoresNothingOrOneToThreePointsForTheSideItNames()
	{
		using (var game = new Game())
		{
			MatchTests.PressStart(ToTheTeamScreen(game));
			MatchTests.PlayToTheEnd(game);

			var state = GameStateManager.Instance;
			// Each quarter's plays are summed per side and checked against that quarter's total.
			// For example, plays of 2 to the user, 3 to the opponent and 1 to the user must give
			// quarter points of 3 and 3.
			for (int quarter = 0; quarter < state.MatchDatas.Count; quarter++)
			{
				int user = 0, opponent = 0;
				foreach (MatchData play in state.MatchDatas[quarter])
				{
					int point = (int)play.Point;
					Assert.InRange(point, 0, 3);
					bool toUser = play.Result == ResultType.User;
					// A play moves only the running score of the side it names: a 3 to the
					// opponent raises RaivalPoint by 3 and leaves UserPoint unchanged.
					Assert.Equal(toUser ? point : 0, play.UserPoint - play.OldUserPoint);
					Assert.Equal(toUser ? 0 : point, play.RaivalPoint - play.OldRaivalPoint);
					if (play.Score == ScoreType.FreeThrow)
					{
						// A free throw scores no more than its SetPlayPoint.
						Assert.InRange(point, 0, play.SetPlayPoint);
					}
					user += toUser ? point : 0;
					opponent += toUser ? 0 : point;
				}
				Assert.Equal(state.UserQuarterPoint[quarter], user);
				Assert.Equal(state.OpponentQuarterPoint[quarter], opponent);
			}
		}
	}

	[Fact]
	public void ATieAfterTheFourthQuarterGoesToOvertimeWhereATieIsBrokenByAClutchTimePlay()
	{
		using (var game = new Game())
		{
			ToTheTeamScreen(game);
			InitEngine();
			// No possession succeeds: every quarter ends 0-0.
			GameDecisionUtillity.m_DribbleWeight = GameDecisionUtillity.m_PassWeight = GameDecisionUtillity.m_InShootWeight = GameDecisionUtillity.m_OutShootWeight = 0;
			GameDecisionUtillity.m_InfluenceMax = GameDecisionUtillity.m_InfluenceMin = 0;
			GameDecisionUtillity.m_CounterBase = GameDecisionUtillity.m_ReboundBase = 0;

			// Each Game call plays one quarter. EndGameCheck is false before each of the four
			// calls, and still false after the fourth because the score is tied 0-0.
			for (int quarter = 0; quarter < 4; quarter++)
			{
				Assert.False(GameDecision.EndGameCheck());
				GameDecision.Game();
			}
			Assert.False(GameDecision.EndGameCheck());
			Assert.Equal(QuarterType.OverTime, GameDecision.GetQuarterType());

			GameDecision.Game();
			var state = GameStateManager.Instance;
			Assert.True(GameDecision.EndGameCheck());
			// Four regulation quarters plus the overtime quarter.
			Assert.Equal(5, state.MatchDatas.Count);
			// Still tied after overtime: one more play goes to the user, the winning play of clutch time.
			MatchData last = state.MatchDatas[4].Last();
			Assert.Equal(ResultType.User, last.Result);
			Assert.True(last.isClutchTime);
			Assert.Equal(1, GameDecision.GetClutchTimeCount());
			// The clutch play is the only score of the match, so all 2 or 3 of its points sit in
			// quarter index 4.
			Assert.InRange(state.UserScore, 2, 3);
			Assert.Equal(0, state.OpponentScore);
			Assert.Equal(state.UserScore, state.UserQuarterPoint[4]);
		}
	}

	[Fact]
	public void ASubstitutionOnTheTeamScreenBetweenQuartersPlaysTheNextQuarter()
	{
		using (var game = new Game())
		{
			MatchTests.PressStart(ToTheTeamScreen(game));
			game.RunUntil(() => Application.loadedLevelName == "MatchScene");
			TeamScene team = MatchTests.OpenTeamScreen(game);
			Assert.Equal(1, GameStateManager.Instance.CurrentQuaterNumber);

			// Swap the first starter with the first bench player, as a drag on the screen would.
			int starter = TeamUtility._UserTeamData.user_player_id1, bench = TeamUtility._UserTeamData.user_player_id_bench1;
			int starterTime = StatsUtillity.GetStats(starter, OwnerType.User).time, benchTime = StatsUtillity.GetStats(bench, OwnerType.User).time;
			// Slot 0 holds the first starter and slot 5 the first bench player; the two calls swap
			// them.
			TeamUtility.ChangeTeamMember(0, bench);
			TeamUtility.ChangeTeamMember(5, starter);
			MatchTests.PressStart(team);
			game.RunUntil(() => Application.loadedLevelName == "MatchScene");

			Assert.Equal(bench, GameStateManager.Instance.UserTeams.Value[0].user_player_id1);
			// Only the player on court in the second quarter gains its 10 of time, so the benched
			// starter's time stays the same and he scores no user point in MatchDatas[1].
			Assert.Equal(benchTime + 10, StatsUtillity.GetStats(bench, OwnerType.User).time);
			Assert.Equal(starterTime, StatsUtillity.GetStats(starter, OwnerType.User).time);
			Assert.DoesNotContain(GameStateManager.Instance.MatchDatas[1], p => p.Result == ResultType.User && p.pointPlayerId == starter);
		}
	}

	[Fact]
	public void AnExpiredRecoveryItemIsRefusedByTheServerAndDroppedFromTheListWithNoPointsGiven()
	{
		using (var game = new Game())
		{
			// One minute in the past, so the item has already expired when it is offered.
			int expired = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60;
			MatchTests.ShortOfPoints(game, expired);
			game.BootToTop();
			NormalMatchWorldView world = MatchTests.OpenWorldMap(game);
			var popup = MatchTests.WireItemPopup(world);
			world.OnClickNormalMatchStart();
			MatchTests.UseTheOfferedItem(game, popup);

			// ITEM_EXPIRED: the expired-item dialog; its button drops the expired stack.
			game.RunUntil(() => GameObject.Find("SimpleDialogMessage") != null && GameObject.Find("SimpleDialogMessage").activeInHierarchy);
			Assert.Equal("This item has expired.", GameObject.Find("SimpleDialogMessage").GetComponent<UILabel>().text);
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			// The client drops the stack with item_id 2, while match_point stays at 1: the refused
			// item gave no points.
			game.RunUntil(() => !GameStateManager.Instance.UserItemStacks.Value.Any(i => i.item_id == 2));
			Assert.Equal(1, GameStateManager.Instance.User.Value.match_point);
			Engine.RunUntil(() => false, 30);
			Assert.Equal("SpecialMatchScene", Application.loadedLevelName);
			var stack = MatchTests.State(game)["users"]["1"]["user_item_stacks"].AsArray().Single(i => (int)i["item_id"] == 2);
			// The server's saved stack still counts 1, so the refusal did not use it up.
			Assert.Equal(1, (int)stack["cnt"]);
		}
	}

	[Fact]
	public void TheCheatLogReportsAScoreThatDiffersFromItsQuarters()
	{
		using (var game = new Game())
		{
			ToTheTeamScreen(game);
			InitEngine();
			// A match type whose score is checked (GameConstants FRIENDLY_MATCH_CHEAT_SCORE_CHECKING).
			var cheat = GameStateManager.Instance.UserCheat;
			cheat.match_type = Network.CheatLogData.MatchType.FriendlyMatch;
			// Three untouched quarters leave the score equal to the quarter sums, so no log is
			// produced yet.
			for (int quarter = 0; quarter < 3; quarter++)
			{
				GameDecision.Game();
			}
			Assert.Empty(cheat.GetCheatLogDataByEndMatch());

			// The running total changed outside the plays.
			GameDecision.m_UserScore += 10;
			// Plays on until EndGameCheck reports the end, including overtime if the score is
			// tied.
			while (!GameDecision.EndGameCheck())
			{
				GameDecision.Game();
			}
			var log = (IDictionary)Assert.Single(cheat.GetCheatLogDataByEndMatch());
			var report = (IDictionary)MiniJSON.Json.Deserialize((string)log["msg"]);
			// The report's current_score is the final score and its encrypt_score is 10 lower. For
			// example, a final user score of 60 gives current_score 60 and encrypt_score 50.
			Assert.Equal((long)GameStateManager.Instance.UserScore, System.Convert.ToInt64(((IDictionary)report["current_score"])["user_score"]));
			Assert.Equal((long)GameStateManager.Instance.UserScore - 10, System.Convert.ToInt64(((IDictionary)report["encrypt_score"])["user_score"]));
		}
	}
}
