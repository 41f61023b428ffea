using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>The special match, the raid and its ranking, friendly and unfriendly matches.</summary>
[Collection("game")]
public class MatchModesTests
{
	[Fact]
	public void ASpecialMatchIsPickedFromItsGroupPaidForAndPlayedFromTheTeamScene()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			var scene = OpenSpecialMatch(game, out var groups, out var detail);

			// The group list shows the state's special match group; a touch opens its matches.
			MatchGroup row = Get<System.Collections.Generic.List<MatchGroup>>(groups, "groupItems")[0];
			Assert.IsType<Network.SpecialMatchGroupData>(row.GroupData);
			row.OnSelectGroup();
			game.RunUntil(() => Settled(scene) && detail.gameObject.activeSelf);
			MatchItem item = Get<System.Collections.Generic.List<MatchItem>>(detail, "matchItems")[0];
			Assert.Equal(101, Get<DataBase.SpecialMatchData>(item, "data").special_match_id);

			// The match costs 3 of the 10 match points: the opponent is the master's team and the team scene opens.
			item.OnSelectItem();
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
			var state = GameStateManager.Instance;
			Assert.Equal(101, state.SpecialMatchId);
			Assert.Equal(GameDecisions.StateTypes.MatchType.SpecialMatch, TeamUtility._MatchType);
			Assert.Equal(new[] { 1006, 1002, 1003, 1004, 1005 }, state.OpponentPlayers.Select(p => p.player_id));
			Assert.Equal(2, state.OpponentUser.original_team_id);
		}
	}

	/// <summary>Opens the special match scene from the top as the menu does, with the group list and match detail views wired.</summary>
	internal static SpecialMatchScene OpenSpecialMatch(Game game, out MatchGroupView groups, out MatchDetailView detail)
	{
		GotoScene(game, GameScene.SpecialMatch);
		game.RunUntil(() => Application.loadedLevelName == "SpecialMatchScene");
		var scene = (SpecialMatchScene)Object.FindObjectOfType(typeof(SpecialMatchScene));
		groups = Part<MatchGroupView>();
		detail = Part<MatchDetailView>();
		Set(groups, "groupPrefab", Resources.Load("MatchGroup"));
		Set(detail, "matchItemPrefab", Resources.Load("MatchItem"));
		Set(scene, "views", new MatchViewBase[] { groups, detail });
		Set(scene, "currentView", groups);
		var list = groups;
		// The scene is ready once its first view is set up and its fade in is over.
		game.RunUntil(() => list.gameObject.activeSelf && GrandMenuManager.Instance.BackCallback != null && Settled(scene));
		return scene;
	}

	/// <summary>No view slides and no fade runs: the screen takes touches.</summary>
	internal static bool Settled(SpecialMatchScene scene)
	{
		return !Get<bool>(scene, "isMove") && !Singleton<FadeManager>.Instance.IsRunning;
	}

	/// <summary>Goes to a scene as the menu does, once the top screen's start has finished.</summary>
	internal static void GotoScene(Game game, GameScene scene)
	{
		game.RunUntil(() => !GameStateManager.Instance.IsStartGaming && NetworkManager.Instance.ProcessCount == 0);
		GameStateManager.Instance.GotoSceneFromMenu(scene);
	}

	/// <summary>A live copy of the prefab that a component class names, with its serialized parts.</summary>
	internal static T Part<T>() where T : Component
	{
		return ((GameObject)Object.Instantiate(Resources.Load(typeof(T).Name))).GetComponent<T>();
	}

	internal static JsonObject SavedUser(Game game, int id = 1)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")))["users"][id.ToString()].AsObject();
	}

	internal static T Get<T>(object o, string field)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				return (T)f.GetValue(o);
			}
		}
		throw new MissingFieldException(field);
	}

	internal static void Set(object o, string field, object value)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				f.SetValue(o, value);
				return;
			}
		}
		throw new MissingFieldException(field);
	}
}
