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
		GameObject slot = (GameObject)Resources.Load("InventorySlot");
		((Component)Get(slot.GetComponent<InventorySlot>(), "BackGroundUI")).gameObject.AddComponent<UIButtonScale>();
		Set(top, "InventorySlot", slot);
		foreach (GameObject glint in ((GameObject[])Get(top, "Kirari0")).Concat((GameObject[])Get(top, "Kirari1")))
		{
			glint.AddComponent<TweenAlpha>();
			glint.AddComponent<TweenPosition>();
		}
		Set(scene, "Views", new ArenaViewBase[] { top });
		game.RunUntil(() => View<ArenaTop>() != null);
		return scene;
	}

	/// <summary>A view prefab as its file would hold it: the panel, and each serialized array of widgets filled with one object an element.</summary>
	internal static T Prefab<T>() where T : ArenaViewBase
	{
		T view = ((GameObject)Resources.Load(typeof(T).Name)).GetComponent<T>();
		view.gameObject.AddComponent<UIPanel>();
		Wire(view);
		foreach (string button in new[] { "GachaButton", "MatchButton" })
		{
			(Get(view, button) as GameObject)?.AddComponent<UIButton>();
		}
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

	internal static object Get(object o, string field)
	{
		return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	internal static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
	}
}
