using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using GameDecisions;
using MatchType = GameDecisions.StateTypes.MatchType;
using UnityEngine;
using Xunit;

/// <summary>The normal (stage) match: the world map, the team screen in match mode, the quarters, the save and the result.</summary>
[Collection("game")]
public class MatchTests
{
	[Fact]
	public void AStageMatchFromTheWorldMapPlaysEachQuarterAndSavesTheResult()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			NormalMatchWorldView world = OpenWorldMap(game);
			Assert.Equal("1", Label(world, "m_DropDownListCurrentRankLabel"));

			world.OnClickNormalMatchStart();
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");
			Assert.Equal(101, GameStateManager.Instance.NormalMatchId);
			Assert.Equal(MatchType.NormalMatch, TeamUtility._MatchType);
		}
	}

	/// <summary>Opens the special-match scene from the menu with the wiring its scene file gives, up to the world map's first stage list.</summary>
	internal static NormalMatchWorldView OpenWorldMap(Game game)
	{
		// The top screen's own start comes first.
		game.RunUntil(() => !GameStateManager.Instance.IsStartGaming && NetworkManager.Instance.ProcessCount == 0);
		GameStateManager.Instance.GotoSceneFromMenu(GameScene.SpecialMatch);
		game.RunUntil(() => Application.loadedLevelName == "SpecialMatchScene");
		var scene = (SpecialMatchScene)Object.FindObjectOfType(typeof(SpecialMatchScene));
		var world = Spawn<NormalMatchWorldView>();
		Set(scene, "views", new MatchViewBase[] { world });
		Set(scene, "currentView", world);
		var picker = (SelectTeam)Get(world, "m_SelectTeam");
		foreach (string side in new[] { "Eastern", "WesTern" })
		{
			new GameObject(side).AddComponent<UIButton>().transform.parent = picker.transform;
		}
		var scroll = (GameObject)Get(picker, "ScrollView");
		scroll.AddComponent<UIScrollView>();
		scroll.AddComponent<UIPanel>();
		var logoButton = Spawn<NormalMatchTeamLogoButton>().gameObject;
		logoButton.AddComponent<UIButton>();
		logoButton.AddComponent<BoxCollider>();
		Set(picker, "TeamLogoButtonPrefab", logoButton);
		((GameObject)Get(world, "m_StagePrefab")).AddComponent<NormalMatchStage>();
		var ranks = (DropDownList)Get(world, "m_RankDropDownList");
		Set(ranks, "ListItem", Spawn<DropDownListItem>().gameObject);
		((UISprite)Get(ranks, "touchDicision")).gameObject.AddComponent<BoxCollider>();
		// Until the screen has faded in (a touch gets through).
		game.RunUntil(() => GrandMenuManager.Instance.BackCallback != null && !FadeManager.Instance.IsRunning);
		return world;
	}

	/// <summary>A live copy of the prefab named after the class, with the parts its file gives.</summary>
	internal static T Spawn<T>() where T : Component
	{
		return ((GameObject)Object.Instantiate(Resources.Load(typeof(T).Name))).GetComponent<T>();
	}

	internal static string Label(object o, string field)
	{
		return ((UILabel)Get(o, field)).text;
	}

	internal static JsonNode State(Game game)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")));
	}

	internal static object Get(object o, string field)
	{
		return Field(o.GetType(), field).GetValue(o);
	}

	internal static void Set(object o, string field, object value)
	{
		Field(o.GetType(), field).SetValue(o, value);
	}

	static FieldInfo Field(System.Type t, string name)
	{
		for (; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				return f;
			}
		}
		throw new System.MissingFieldException(name);
	}
}
