using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static Game;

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
			Assert.Equal("Run and gun", ((UILabel)Get(organization._TeamButtonAccess, "m_tacticsLabel")).text);

			scene.SaveChack();
			Assert.Equal("Save the team before leaving?", Dialog());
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
	public void TheRecommendedLineUpIsPutOnTheCourt()
	{
		using (var game = new Game())
		{
			TeamScene scene = OpenTeamScene(game);
			var window = ((GameObject)Get(scene, "RecommendWindowObject")).AddComponent<RecommendMemberSetting>();

			scene.OnRecommendationWindowDraw();
			window.OnClickRecommend();
			game.RunUntil(() => !GameStateManager.Instance.IsStartUpdateOrganization);

			// The strongest player (7, on the bench before) starts, the next ones sit on the bench, no player twice;
			// the court shows the new starters.
			var team = TeamUtility._UserTeamData;
			int[] starters = TeamUtility.GetTeamMemberArray(team, UserTeamCategory.StartingMember);
			int[] members = TeamUtility.GetTeamMemberArray(team, UserTeamCategory.All).Where(id => id > 0).ToArray();
			Assert.Contains(7, starters);
			Assert.Equal(members.Length, members.Select(id => TeamUtility.GetUserPlayerData(id, true).player_id).Distinct().Count());
			Assert.Equal(GameStateManager.Instance.UserPlayers.Value.Select(p => p.player_id).Distinct().Count(), members.Length);
			var setting = scene.TeamBase.TeamPlayerSetting;
			Assert.All(starters, id => Assert.True(setting.GetModel(id, true).activeSelf));
		}
	}

	[Fact]
	public void APlayersDetailButtonOpensHisDetailAndBackClosesIt()
	{
		using (var game = new Game())
		{
			TeamScene scene = OpenTeamScene(game);

			Click("button_7");
			PlayerDetail detail = null;
			game.RunUntil(() => (detail = Engine.AllObjects.Select(o => o.GetComponent<PlayerDetail>()).FirstOrDefault(d => d != null && d.IsCreateEnd)) != null);
			Assert.Equal("Cheung Yat Long", ((UILabel)Get(Get(detail, "NameGroup"), "PlayerNameLabel")).text);
			var status = (UILabel[])Get(Get(detail, "ParamGroup"), "StatusValueLabelArray");
			Assert.All(status, label => Assert.NotEqual("", label.text));
			Assert.Equal(3 * 21, ((UISprite)Get(Get(detail, "NameGroup"), "RaritySprite")).width);
			Assert.False(((GameObject)Get(scene, "TeamMemberGroup")).activeSelf);

			scene.BackStep();
			Assert.False(detail.gameObject.activeSelf);
			Assert.True(((GameObject)Get(scene, "TeamMemberGroup")).activeSelf);
		}
	}

	[Fact]
	public void ShoesArePutOnAPlayerFromHisDetailAndTakenOffAgain()
	{
		using (var game = new Game())
		{
			TeamScene scene = OpenTeamScene(game);
			Click("button_1");
			PlayerDetail detail = null;
			game.RunUntil(() => (detail = Engine.AllObjects.Select(o => o.GetComponent<PlayerDetail>()).FirstOrDefault(d => d != null && d.IsCreateEnd)) != null);
			var accessories = (PlayerDetailAccessoryGroup)Get(detail, "AccessoryGroup");
			WireAccessorySet(accessories);

			// The shoes frame's touch opens the list of the user's shoes; the first pair is chosen and put on.
			accessories.OnShoesIconClicked();
			PlayerAccessorySet set = null;
			game.RunUntil(() => (set = Engine.AllObjects.Select(o => o.GetComponent<PlayerAccessorySet>()).FirstOrDefault(a => a != null)) != null
				&& ((CListPoolCreator)Get(set, "AccessoryListCreator")).ItemPool.Count > 0);
			var row = ((CListPoolCreator)Get(set, "AccessoryListCreator")).ItemPool[0];
			row.Find("Table/Item_0").GetComponent<InventorySlot>().OnButtonClick();
			var equip = Engine.AllObjects.Select(o => o.GetComponent<Inventory.PlayerAccessory>()).First(a => a != null);
			equip.OnClickEquipButton();
			game.RunUntil(() => PlayerDataUtility.GetUserPlayerData(1).shoes_data != null && set == null);

			Assert.Equal("1", PlayerDataUtility.GetUserPlayerData(1).shoes_data.user_shoes_id);
			var user = State(game)["users"]["1"];
			Assert.Equal(1, (int)user["user_shoes"][0]["equip_player_id"]);
			Assert.Equal(1, (int)user["user_players"][0]["user_shoes"]["shoes_id"]);
			Assert.NotNull(Get(accessories, "InventorySlotShoes"));

			// Opened again, the remove button takes them off.
			accessories.OnShoesIconClicked();
			game.RunUntil(() => (set = Engine.AllObjects.Select(o => o.GetComponent<PlayerAccessorySet>()).FirstOrDefault(a => a != null)) != null
				&& NetworkManager.Instance.ProcessCount == 0);
			set.OnClickAccessoryRemove();
			game.RunUntil(() => PlayerDataUtility.GetUserPlayerData(1).shoes_data == null && set == null);
			user = State(game)["users"]["1"];
			Assert.Equal(0, (int)user["user_shoes"][0]["equip_player_id"]);
			Assert.Null(user["user_players"][0]["user_shoes"]);
		}
	}

	/// <summary>The shoes list screen's prefab as the player detail's accessory group holds it.</summary>
	static void WireAccessorySet(PlayerDetailAccessoryGroup accessories)
	{
		Set(accessories, "InventorySlotPrefab", InventoryTests.Wire(Prefab<InventorySlot>().GetComponent<InventorySlot>()).gameObject);
		var prefab = Prefab<PlayerAccessorySet>();
		var set = prefab.GetComponent<PlayerAccessorySet>();
		new GameObject("UI Root").transform.parent = prefab.transform;
		((Component)Get(set, "TagWindow")).gameObject.AddComponent<TweenPosition>();
		Set(set, "InventoryWindows", new[] { Under(new GameObject("AccessoryWindow"), prefab.transform) });
		var row = RowPrefab<PlayerAccessoryList>();
		Set(row.GetComponent<PlayerAccessoryList>(), "InventoryIcon", InventoryTests.Wire(Prefab<InventorySlot>().GetComponent<InventorySlot>()).gameObject);
		Set(Get(set, "AccessoryListCreator"), "m_itemPrefab", row);
		var detail = Prefab<Inventory.PlayerAccessory>();
		var equip = detail.GetComponent<Inventory.PlayerAccessory>();
		InventoryTests.Wire((InventorySlot)Get(equip, "AccessorySlot"));
		Set(equip, "MedalSlotPrefab", Prefab<Inventory.MedalSlot>());
		Set(equip, "PositionIconGroup", Children<UISprite>(equip, 5));
		Set(set, "AccessoryDetailWindow", detail);
		Set(accessories, "PlayerAccessorySetPrefab", prefab);
	}

	[Fact]
	public void TheSortWindowNarrowsTheListToAPosition()
	{
		using (var game = new Game())
		{
			TeamScene scene = OpenTeamScene(game);
			var search = scene.SearchWindowComponent;
			// The window's toggles, named by the value they stand for; the position ones call the window on a change.
			var positions = Toggles(search, "Position", 5);
			foreach (var toggle in positions)
			{
				toggle.onChange.Add(new EventDelegate(search, "OnTogglePositionPush"));
			}
			Set(search, "PositionToggleArray", positions);
			Set(search, "RarityToggleArray", Toggles(search, "Rarity", 8));
			Set(search, "ConditionToggleArray", Toggles(search, "Condition", 5));
			Set(search, "RarityLabel", Children<UILabel>(search, 8));

			scene.OnSetupMemberSortWindowDraw();
			game.RunUntil(() => !search.IsTweenRunning && (bool)Get(search, "m_isRun"));
			positions[2].value = true;
			search.OnSearchCheck();
			game.RunUntil(() => !search.gameObject.activeSelf);

			// Only the small forwards (players 3 and 7) are left in the list.
			var rows = scene.MemberList.ItemPool.Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<MemberListItem>().UserPlayerID);
			Assert.Equal(new[] { 3, 7 }, rows.OrderBy(id => id));
		}
	}

	static UIToggle[] Toggles(Component parent, string name, int count)
	{
		var toggles = Children<UIToggle>(parent, count);
		for (int i = 0; i < count; i++)
		{
			toggles[i].name = name + "_" + (i + 1);
		}
		return toggles;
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
	internal static void Swap(Game game, TeamOrganization organization, int before, int after)
	{
		var setting = organization.TeamPlayerSetting;
		foreach (int id in new[] { before, after }.Where(id => setting.GetModel(id, true) == null))
		{
			var player = TeamUtility.GetUserPlayerData(id, true);
			setting.StartCoroutine(setting.CreatePlayer(id, player.player_id, "0", 1, 0, Vector3.zero, Vector3.zero, Vector3.one, 0));
		}
		game.RunUntil(() => setting.GetModel(before, true) != null && setting.GetModel(after, true) != null);
		var popup = (PopUpGroupAccess)Get(organization, "PopUpGroup");
		organization.StepChange(TeamScene.eTeamSceneStep.ChangePlayer);
		popup.gameObject.SetActive(true);
		popup.SetPlayer(before, setting.GetModel(before, true), after, setting.GetModel(after, true));
		EventDelegate.Execute(popup.Ok_Button.GetComponentInChildren<TweenButtonCustom>().onFinish);
	}

	/// <summary>The list row showing the data at index, of the list in the named field.</summary>
	static GameObject Row(object owner, string list, int index)
	{
		return ((CListPoolCreator)Get(owner, list)).ItemPool.Single(t => t.name == "Item_" + index).gameObject;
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
		// The member list's rows, each with its detail button bound as in the row prefab; the detail view's prefab.
		var row = RowPrefab<MemberListItem>();
		var pushButton = (UIButton)Get(row.GetComponent<MemberListItem>(), "PushButton");
		pushButton.onClick.Add(new EventDelegate(row.GetComponent<MemberListItem>(), "OnPush"));
		Set(Get(scene, "m_memberList"), "m_itemPrefab", row);
		Set(organization, "PlayerDetailsPrefab", DetailPrefab());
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

	/// <summary>The player detail view's prefab, with the rows of icons and labels its groups fill.</summary>
	internal static GameObject DetailPrefab()
	{
		var prefab = Prefab<PlayerDetail>();
		var detail = prefab.GetComponent<PlayerDetail>();
		var names = Get(detail, "NameGroup");
		Set(names, "SubPositionIconArray", Children<UISprite>(names, 4));
		Set(Get(detail, "ParamGroup"), "StatusValueLabelArray", Children<UILabel>(Get(detail, "ParamGroup"), 10));
		// The combo button sits in a group of its own, which the view hides without the combo system.
		var comboGroup = new GameObject("ComboGroup");
		comboGroup.transform.parent = prefab.transform;
		((Component)Get(detail, "comboButton")).transform.parent = comboGroup.transform;
		return prefab;
	}

	static T[] Children<T>(object parent, int count) where T : Component
	{
		return Enumerable.Range(0, count).Select(i => Child<T>(parent)).ToArray();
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
}
