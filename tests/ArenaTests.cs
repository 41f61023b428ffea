using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using ArenaMatch;
using UnityEngine;
using Xunit;

[Collection("game")]
public class ArenaTests
{
	[Fact]
	public void TheArenaSceneShowsTheRunningEventWithTheUsersRecord()
	{
		using (var game = new Game())
		{
			ArenaScene scene = OpenArena(game);
			ArenaTop top = View<ArenaTop>();

			Assert.Equal(1, scene.CurrentEventData.arena_group_id);
			Assert.True(scene.ArenaOpenFlag);
			Assert.True(scene.GachaOpenFlag);
			// User 1 has 120 points, behind user 20's 300.
			Assert.Equal("2", Label(top, "CurrentRankLabel").Split(' ', 'C')[0].Trim());
			Assert.Equal("120", Label(top, "CurrentArenaPointsLabel"));
			Assert.StartsWith("3", Label(top, "WinLabel"));
		}
	}

	[Fact]
	public void MatchingListsTheOtherArenaUsersAndPicksOneForATeamMatch()
	{
		using (var game = new Game())
		{
			ArenaScene scene = OpenArena(game);
			View<ArenaTop>().OnClickMatch();
			game.RunUntil(() => View<ArenaMatch.ArenaMatch>() != null && ((CListPoolCreator)Get(View<ArenaMatch.ArenaMatch>(), "MatchOpponentList")).ListCount > 0);
			ArenaMatch.ArenaMatch match = View<ArenaMatch.ArenaMatch>();

			// The row of user 20, as the list shows it; its match button is pressed and released.
			ArenaMatchListItem row = Engine.AllObjects.Select(o => o.GetComponent<ArenaMatchListItem>()).First(r => r != null && r.gameObject.activeInHierarchy);
			Assert.Equal("Canal Herons", ((UILabel)Get(row, "m_baseLabel")).text);
			// The shortcut menu is closed, as its prefab holds it.
			((GameObject)Get(Singleton<GrandMenuManager>.Instance, "m_Menu")).SetActive(false);
			row.OnMatchButtonClickMoment();
			EventDelegate.Execute(((TweenButtonCustom)Get(row, "MatchButtonCustomUI")).onFinish);
			game.RunUntil(() => Application.loadedLevelName == "TeamScene");

			Assert.Equal(GameDecisions.StateTypes.MatchType.ArenaMatch, TeamUtility._MatchType);
			Assert.Equal(20, GameStateManager.Instance.OpponentUser.user_id);
			Assert.Equal(7, GameStateManager.Instance.OpponentPlayers.Count);
			Assert.Equal(1, GameStateManager.Instance.ArenaGroupId);
		}
	}

	/// <summary>Boots to the top screen and opens the arena as the menu does, with the wiring of its scene file; waits for its top view.</summary>
	internal static ArenaScene OpenArena(Game game)
	{
		game.BootToTop();
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
		GameStateManager.Instance.GotoSceneFromMenu(GameScene.Arena);
		game.RunUntil(() => Application.loadedLevelName == "ArenaScene");
		ArenaScene scene = (ArenaScene)UnityEngine.Object.FindObjectOfType(typeof(ArenaScene));
		scene.gameObject.AddComponent<UIRoot>();
		ArenaTop top = Prefab<ArenaTop>();
		foreach (string button in new[] { "GachaButton", "MatchButton" })
		{
			((GameObject)Get(top, button)).AddComponent<UIButton>();
		}
		GameObject slot = (GameObject)Resources.Load("InventorySlot");
		((Component)Get(slot.GetComponent<InventorySlot>(), "BackGroundUI")).gameObject.AddComponent<UIButtonScale>();
		Set(top, "InventorySlot", slot);
		foreach (GameObject glint in ((GameObject[])Get(top, "Kirari0")).Concat((GameObject[])Get(top, "Kirari1")))
		{
			glint.AddComponent<TweenAlpha>();
			glint.AddComponent<TweenPosition>();
		}
		ArenaMatch.ArenaMatch match = Prefab<ArenaMatch.ArenaMatch>();
		GameObject row = (GameObject)Resources.Load("ArenaMatchListItem");
		row.AddComponent<BoxCollider>();
		Set(Get(match, "MatchOpponentList"), "m_itemPrefab", row);
		Set(scene, "Views", new ArenaViewBase[] { top, match });
		game.RunUntil(() => View<ArenaTop>() != null);
		return scene;
	}

	/// <summary>A view prefab as its file would hold it: the panel, and each serialized array of widgets filled with one object an element.</summary>
	internal static T Prefab<T>() where T : ArenaViewBase
	{
		T view = ((GameObject)Resources.Load(typeof(T).Name)).GetComponent<T>();
		view.gameObject.AddComponent<UIPanel>();
		Wire(view);
		return view;
	}

	/// <summary>Fills each serialized array field of widgets (or objects) that is empty or holds nulls, three elements when empty.</summary>
	internal static void Wire(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			Type t = f.FieldType.GetElementType();
			Array a = f.GetValue(c) as Array;
			if (t == null || a == null || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) || t.IsAbstract)
			{
				continue;
			}
			if (a.Length == 0)
			{
				a = Array.CreateInstance(t, 3);
			}
			for (int i = 0; i < a.Length; i++)
			{
				if (a.GetValue(i) == null)
				{
					GameObject go = new GameObject(f.Name + i);
					go.transform.parent = c.transform;
					a.SetValue(t == typeof(GameObject) ? go : (object)go.AddComponent(t), i);
				}
			}
			f.SetValue(c, a);
		}
	}

	internal static T View<T>() where T : ArenaViewBase
	{
		return Engine.AllObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(v => v != null && v.scene != null);
	}

	internal static string Label(Component c, string field)
	{
		return ((UILabel)Get(c, field)).text;
	}

	internal static JsonNode State(Game game)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")));
	}

	static FieldInfo Field(object o, string field)
	{
		for (Type t = o.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				return f;
			}
		}
	}

	internal static object Get(object o, string field)
	{
		return Field(o, field).GetValue(o);
	}

	internal static void Set(object o, string field, object value)
	{
		Field(o, field).SetValue(o, value);
	}
}
