using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Network;
using UnityEngine;
using Xunit;
using static TeamTests;
using static Game;

/// <summary>The rules the team screen rests on: the same player twice, the rarity limit, the team's total power, a save the server refuses.</summary>
[Collection("game")]
public class TeamRuleTests
{
	/// <summary>The network error dialog's message, or null.</summary>
	static string ErrorDialog()
	{
		GameObject label = GameObject.Find("DialogMessage");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	[Fact]
	public void ALineUpOverTheRarityLimitIsRefusedAndNothingIsSaved()
	{
		using (var game = new Game())
		{
			int twoStars = AddCard(game, 1008, 1);
			TeamScene scene = OpenTeamScene(game);
			var buttons = scene.TeamBase._TeamButtonAccess;
			Assert.Equal(6, ((ParameterIntLabel)Get(buttons, "m_totalRarity")).Value);

			// The three-star player 7 in for the one-star starter 1 (8 stars, level 1's limit), then a two-star player
			// in for the one-star starter 2: 9 stars.
			Swap(game, (TeamOrganization)scene.TeamBase, 1, 7);
			Assert.True(TeamUtility.CheckRarity());
			Swap(game, (TeamOrganization)scene.TeamBase, 2, twoStars);
			game.RunUntil(() => ((ParameterIntLabel)Get(buttons, "m_totalRarity")).Value == 9);
			Assert.False(TeamUtility.CheckRarity());

			scene.SaveChack();
			Assert.Equal("A player's rarity is over the team's limit.", Dialog());
			Click("SimpleDialogRightButton");
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
			Assert.Equal("TeamScene", Application.loadedLevelName);
			Assert.Equal(1, GameStateManager.Instance.UserTeams.Value[0].user_player_id1);
			Assert.Equal(1, (int)State(game)["users"]["1"]["user_teams"][0]["user_player_id1"]);
		}
	}

	[Fact]
	public void TheRecommendationKeepsWithinTheRarityLimitAndTheScreenSavesIt()
	{
		using (var game = new Game())
		{
			// A level-20 card of the two-star player 1008: with the three-star 7 and the two-star 5 the strongest five
			// are 9 stars, over level 1's limit of 8.
			int strong = AddCard(game, 1008, 20);
			TeamScene scene = OpenTeamScene(game);
			var window = ((GameObject)Get(scene, "RecommendWindowObject")).AddComponent<RecommendMemberSetting>();
			scene.OnRecommendationWindowDraw();
			window.OnClickRecommend();
			game.RunUntil(() => !GameStateManager.Instance.IsStartUpdateOrganization);
			int[] starters = TeamUtility.GetTeamMemberArray(UserTeamCategory.StartingMember);
			// The level-20 card and 7 start; the two-star 5 gives way to a one-star player: 8 stars.
			Assert.Contains(strong, starters);
			Assert.Contains(7, starters);
			Assert.DoesNotContain(5, starters);
			Assert.Equal(8, TeamUtility.GetTotalRarity());

			scene.SaveChack();
			Assert.Equal("Save the team before leaving?", Dialog());
			Click("SimpleDialogRightButton");
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad);
			var team = State(game)["users"]["1"]["user_teams"][0];
			Assert.Equal(starters, Enumerable.Range(1, 5).Select(i => (int)team["user_player_id" + i]));
		}
	}

	/// <summary>Gives user 1 a card of the player (a new user player, numbered as the server numbers them); returns its id.</summary>
	static int AddCard(Game game, int playerId, int level)
	{
		var state = (JsonObject)typeof(GameServer.ServerHost).GetField("State", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game.Server);
		var players = state["users"]["1"]["user_players"].AsArray();
		int id = (int)state["next_user_player_id"];
		state["next_user_player_id"] = id + 1;
		var card = players[0].DeepClone();
		card["user_player_id"] = id;
		card["player_id"] = playerId;
		card["level"] = level;
		players.Add(card);
		return id;
	}

	[Fact]
	public void ASecondCardOfAPlayerAlreadyInTheTeamIsRefused()
	{
		using (var game = new Game())
		{
			int second = AddCard(game, 1001, 2);
			TeamScene scene = OpenTeamScene(game);

			// Another card of player 1001, who starts as player 1, in for starter 2.
			Swap(game, (TeamOrganization)scene.TeamBase, 2, second);
			Assert.Equal("The same player is in the team twice.", Dialog());
			Click("SimpleDialogRightButton");

			Assert.Null(Dialog());
			Assert.Equal(TeamScene.eTeamSceneStep.Main, Get(scene, "m_eStep"));
			Assert.Equal(2, TeamUtility._UserTeamData.user_player_id2);
			Assert.DoesNotContain(second, TeamUtility.GetTeamMemberArray(UserTeamCategory.All));
		}
	}

	[Fact]
	public void TheTotalPowerCountsEachStarterAtThePositionHePlays()
	{
		using (var game = new Game())
		{
			TeamScene scene = OpenTeamScene(game);
			var seven = TeamUtility.GetUserPlayerData(7, true);

			// Player 7 is a small forward: at point guard (slot 1) he counts for less than at his own position (slot 3).
			Swap(game, (TeamOrganization)scene.TeamBase, 1, 7);
			int atGuard = ((ParameterIntLabel)Get(scene.TeamBase._TeamButtonAccess, "m_totalPower")).Value;
			Assert.True(TeamUtility.TotalPower(PositionId.PointGuard, seven) < TeamUtility.TotalPower(PositionId.SmallForward, seven));
			Swap(game, (TeamOrganization)scene.TeamBase, 7, 3);
			Swap(game, (TeamOrganization)scene.TeamBase, 3, 1);
			var team = TeamUtility._UserTeamData;
			Assert.Equal(new[] { 1, 2, 7 }, new[] { team.user_player_id1, team.user_player_id2, team.user_player_id3 });
			int atForward = ((ParameterIntLabel)Get(scene.TeamBase._TeamButtonAccess, "m_totalPower")).Value;
			Assert.True(atForward > atGuard);
		}
	}

	[Fact]
	public void ASaveTheServerRefusesShowsTheErrorAndKeepsTheScreen()
	{
		using (var game = new Game())
		{
			TeamScene scene = OpenTeamScene(game);
			Swap(game, (TeamOrganization)scene.TeamBase, 1, 6);
			// The program's own switch that signs the save with a wrong hash: the server answers INVALID_REQUEST_HASH.
			NetworkManager.Instance.debugForceErrorServer = true;
			NetworkManager.Instance.debugForceErrorLimitIdnt = "MessageTeamSaveUserTeam";

			scene.SaveChack();
			Click("SimpleDialogRightButton");
			game.RunUntil(() => ErrorDialog() != null);

			Assert.StartsWith("Communication error 103", ErrorDialog());
			Assert.Equal("TeamScene", Application.loadedLevelName);
			Assert.Equal(1, GameStateManager.Instance.UserTeams.Value[0].user_player_id1);
			Assert.Equal(1, (int)State(game)["users"]["1"]["user_teams"][0]["user_player_id1"]);
		}
	}
}
