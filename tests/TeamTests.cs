using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[Collection("game")]
public class TeamTests
{
	[Fact]
	public void ASwapAndATacticsChangeAreSavedAndTheScreenReturnsToTheTop()
	{
		using (var game = new Game())
		{
			TeamScene scene = OpenTeamScene(game);
			var organization = (TeamOrganization)scene.TeamBase;

			// Starter 1 dropped onto bench player 6, confirmed in the swap popup.
			Swap(game, organization, 1, 6);
			Assert.Equal(6, TeamUtility._UserTeamData.user_player_id1);
			Assert.Equal(1, TeamUtility._UserTeamData.user_player_id_bench1);

			// The tactics window: the second row chosen, then back.
			scene.OnSetupTacticsWindowDraw();
			var tactics = ((GameObject)Get(scene, "TacticsWindowObject")).GetComponent<TacticsSetting>();
			Row(tactics, "m_tacticsList", 1).SendMessage("OnClick");
			Assert.Equal(2, TeamUtility._UserTeamData.tactics_id);
			tactics.OnClickBack();
			game.RunUntil(() => !tactics.gameObject.activeSelf);
			Assert.Equal(TacticsName(2), ((UILabel)Get(organization._TeamButtonAccess, "m_tacticsLabel")).text);

			scene.SaveChack();
			Assert.Equal(TextResources("TEAM_DATA_SAVE_MOVE_MESSAGE"), Dialog());
			Click("SimpleDialogRightButton");
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad);

			Assert.Equal(6, GameStateManager.Instance.UserTeams.Value[0].user_player_id1);
			Assert.Equal(1, GameStateManager.Instance.NewestUserTeam.user_player_id_bench1);
			var team = State(game)["users"]["1"]["user_teams"][0];
			Assert.Equal(6, (int)team["user_player_id1"]);
			Assert.Equal(1, (int)team["user_player_id_bench1"]);
			Assert.Equal(2, (int)team["tactics_id"]);
		}
	}

	[Fact]
	public void ATeamSlotIsSavedLoadedOverAChangedLineUpAndDeleted()
	{
		using (var game = new Game())
		{
			TeamScene scene = OpenTeamScene(game);
			var organization = (TeamOrganization)scene.TeamBase;
			var slots = (System.Collections.Generic.List<TeamDataAccess>)Get(scene, "TeamDataAccessArray");

			// The first slot (team 2) takes the line-up as it is.
			scene.OnTeamSaveLoadDraw();
			slots[0].OnSave();
			Click("SimpleDialogRightButton");
			game.RunUntil(() => GameStateManager.Instance.UserTeams.Value.Any(t => t.team_no == 2));
			var saved = State(game)["users"]["1"]["user_teams"].AsArray().Single(t => (int)t["team_no"] == 2);
			Assert.Equal(1, (int)saved["user_player_id1"]);
			Assert.Equal(6, (int)saved["user_player_id_bench1"]);
			scene.BackStep();
			game.RunUntil(() => !((GameObject)Get(scene, "TeamSaveLoadGroup")).activeSelf);

			// Changed, then loaded back from the slot: only the line-up on the screen changes.
			Swap(game, organization, 1, 6);
			Assert.Equal(6, TeamUtility._UserTeamData.user_player_id1);
			scene.OnTeamSaveLoadDraw();
			slots[0].OnLoad();
			Click("SimpleDialogRightButton");
			game.RunUntil(() => TeamUtility._UserTeamData.user_player_id1 == 1);
			Assert.Equal(6, TeamUtility._UserTeamData.user_player_id_bench1);
			Assert.Equal(1, GameStateManager.Instance.UserTeams.Value[0].user_player_id1);

			// Deleted: gone from the client's teams and the server's.
			scene.OnTeamSaveLoadDraw();
			slots[0].OnDelete();
			Click("SimpleDialogRightButton");
			game.RunUntil(() => !GameStateManager.Instance.UserTeams.Value.Any(t => t.team_no == 2));
			Assert.DoesNotContain(State(game)["users"]["1"]["user_teams"].AsArray(), t => (int)t["team_no"] == 2);
		}
	}

	/// <summary>What a drop of one player's model onto another's and a touch on the popup's OK do.</summary>
	static void Swap(Game game, TeamOrganization organization, int before, int after)
	{
		var setting = organization.TeamPlayerSetting;
		foreach (int id in new[] { before, after }.Where(id => setting.GetModel(id, true) == null))
		{
			var player = TeamUtility.GetUserPlayerData(id, true);
			setting.StartCoroutine(setting.CreatePlayer(id, player.player_id, "0", 1, 0, Vector3.zero, Vector3.zero, Vector3.one, 0));
		}
		game.RunUntil(() => setting.GetModel(before, true) != null && setting.GetModel(after, true) != null);
		var popup = (PopUpGroupAccess)Get(organization, "PopUpGroup");
		popup.gameObject.SetActive(true);
		popup.SetPlayer(before, setting.GetModel(before, true), after, setting.GetModel(after, true));
		EventDelegate.Execute(popup.Ok_Button.GetComponentInChildren<TweenButtonCustom>().onFinish);
	}

	/// <summary>The list row showing the data at index, of the list in the named field.</summary>
	static GameObject Row(object owner, string list, int index)
	{
		return ((CListPoolCreator)Get(owner, list)).ItemPool.Single(t => t.name == "Item_" + index).gameObject;
	}

	static string TacticsName(int id)
	{
		return DataBase.TacticsNames.Change(id);
	}

	static string TextResources(string key)
	{
		return DataBase.TextDataManagerBase<DataBase.TextResources>.Change(key);
	}

	/// <summary>The open dialog's message, or null.</summary>
	internal static string Dialog()
	{
		GameObject label = GameObject.Find("SimpleDialogMessage");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	internal static void Click(string name)
	{
		GameObject.Find(name).SendMessage("OnClick");
	}

	internal static JsonNode State(Game game)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")));
	}

	/// <summary>Boots to the top screen, opens the team screen from the menu and gives it the wiring its scene file would.</summary>
	internal static TeamScene OpenTeamScene(Game game)
	{
		game.BootToTop();
		// The top screen's start-up first: a second one would finish this scene's set-up twice.
		game.RunUntil(() => GameStateManager.Instance.IsInGame);
		GameStateManager.Instance.GotoSceneFromMenu(GameScene.Team);
		game.RunUntil(() => Application.loadedLevelName == "TeamScene");
		Debug.Log("=== TEAM SCENE ===");
		var scene = Engine.AllObjects.Select(o => o.GetComponent<TeamScene>()).First(s => s != null);
		// The bottom buttons each sit in a group of their own, which the scene shows and hides.
		foreach (string button in new[] { "RightButton", "CenterButton", "LeftButton" })
		{
			var group = new GameObject(button + "Group");
			group.transform.parent = scene.transform;
			((Component)Get(scene, button)).transform.parent = group.transform;
		}
		var organization = (TeamOrganization)Get(scene, "m_teamOrganization");
		Child<UILabel>(Get(organization, "RightButton"));
		var popup = (PopUpGroupAccess)Get(organization, "PopUpGroup");
		Child<TweenButtonCustom>(popup.Ok_Button);
		Child<UILabel>(popup.Ok_Button);
		// The prefab of the data shown over each player.
		var drawData = Prefab<PlayerDrawData>();
		((Component)Get(drawData.GetComponent<PlayerDrawData>(), "TacticsIcon")).gameObject.AddComponent<TweenAlpha>();
		Set(organization.TeamPlayerSetting, "m_dataObjPrefab", drawData);
		// The effects over the five court positions, and the windows the scene opens.
		Set(scene, "mKillerPlayerEffects", Enumerable.Range(0, 5).Select(i => Under(new GameObject("KillerEffect" + i), scene.transform)).ToArray());
		Set(scene, "mComboEffects", Enumerable.Range(0, 5).Select(i => Under(new GameObject("ComboEffect" + i), scene.transform)).ToArray());
		var tactics = Under((GameObject)UnityEngine.Object.Instantiate(Prefab<TacticsSetting>()), scene.transform);
		Set(Get(tactics.GetComponent<TacticsSetting>(), "m_tacticsList"), "m_itemPrefab", RowPrefab<TacticsListItem>());
		Set(scene, "TacticsWindowObject", tactics);
		Set(scene, "SearchWindowObject", Under((GameObject)UnityEngine.Object.Instantiate(Prefab<SearchPopupGroup>()), Child<UIPanel>(scene).transform));
		Child<TweenButtonCustom>(popup.Cancel_Button);
		game.RunUntil(() => (bool)Get(scene, "m_isRunEnd"));
		return scene;
	}

	/// <summary>A prefab holding a T, its parts built as the prefab file would give them.</summary>
	internal static GameObject Prefab<T>() where T : Component
	{
		return (GameObject)Resources.Load("Prefabs/" + typeof(T).Name);
	}

	static GameObject Under(GameObject go, Transform parent)
	{
		go.transform.parent = parent;
		return go;
	}

	/// <summary>A list row's prefab: a T with the collider that gives the row its height.</summary>
	internal static GameObject RowPrefab<T>() where T : Component
	{
		var prefab = Prefab<T>();
		if (prefab.GetComponent<BoxCollider>() == null)
		{
			prefab.AddComponent<BoxCollider>();
		}
		return prefab;
	}

	/// <summary>A new child object of the given component's object, holding a T.</summary>
	internal static T Child<T>(object parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.parent = ((Component)parent).transform;
		return go.AddComponent<T>();
	}

	internal static object Get(object o, string field)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				return f.GetValue(o);
			}
		}
		throw new MissingFieldException(o.GetType().Name, field);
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
		throw new MissingFieldException(o.GetType().Name, field);
	}
}
