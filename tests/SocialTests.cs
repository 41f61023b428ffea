using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using DataBase;
using Network;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The social features: another user's profile, friends and greetings, trade.</summary>
[Collection("game")]
public class SocialTests
{
	[Fact]
	public void ARankedUsersProfileShowsTheirTeamKeyPlayerAndTheButtonsOfTheFriendship()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			// User 2 has asked user 1 to be friends: decline on the left, accept in the centre, greet on the right.
			OwnerDetail detail = OpenProfile(game, 2);

			Assert.Equal("River Foxes", Label(detail, "OwnerName").text);
			Assert.EndsWith("000,000,002", Label(detail, "OwnerId").text);
			Assert.EndsWith("Ng Siu Ming", Label(detail, "KeymanName").text);
			Assert.Contains("5 / ", Label(detail, "KeymanLevel").text);
			Assert.EndsWith("0/22", Label(detail, "Friends").text);
			Assert.True(Button(detail, "LeftButton").gameObject.activeSelf);
			Assert.True(Button(detail, "CenterButton").gameObject.activeSelf);
			Assert.Equal("icon_check", ((UISprite)Get(detail, "CenterSprite")).spriteName);
			Assert.True(Button(detail, "RightButton").gameObject.activeSelf);
			Assert.Equal(2, detail.TargetUserId);
		}
	}

	[Fact]
	public void TheFriendScreenListsWhoAskedAcceptingMakesThemAFriendAndDeletingEndsIt()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			FriendScene scene = OpenFriendScene(game);
			FriendListGroup tabs = (FriendListGroup)Get(scene, "m_listGroup");
			CListPoolCreator list = (CListPoolCreator)Get(scene, "m_list");
			Assert.Equal(0, list.ListCount);
			Assert.True(((GameObject)Get(scene, "m_noFriend")).activeSelf);
			Assert.Equal("1", Label(tabs, "IconLabel").text);

			// The "asked you" tab, its one row, and accept on the profile it opens.
			ChooseTab(tabs, FriendListGroup.EFriendList.Proposed);
			Assert.Equal(1, list.ListCount);
			OwnerDetail detail = TapRow(game, scene, 0);
			detail.OnCenterClick();
			Answer(game, "Accept this friend request?");
			Answer(game, "Friend request accepted.");
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0 && list.ListCount == 0);
			JsonNode saved = Saved(game);
			Assert.True((bool)saved["friendships"][0]["accepted"]);
			Assert.Equal(1, (int)saved["users"]["1"]["friend_cnt"]);
			Assert.Equal(1, (int)saved["users"]["2"]["friend_cnt"]);

			// A friend's profile offers delete on the left and trade in the centre.
			ChooseTab(tabs, FriendListGroup.EFriendList.Friends);
			Assert.Equal(1, list.ListCount);
			detail = TapRow(game, scene, 0);
			Assert.Equal("Remove friend", ((UIButton)Get(detail, "LeftButton")).GetComponentInChildren<UILabel>().text);
			Assert.Equal("icon_trade", ((UISprite)Get(detail, "CenterSprite")).spriteName);
			detail.OnLeftClick();
			Answer(game, "Remove this friend?");
			Answer(game, "Friend removed.");
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0 && list.ListCount == 0);
			saved = Saved(game);
			Assert.Empty(saved["friendships"].AsArray());
			Assert.Equal(0, (int)saved["users"]["2"]["friend_cnt"]);
		}
	}

	[Fact]
	public void TheProfilesLeftButtonDeclinesAsksAndWithdraws()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			OpenProfile(game, 2).OnLeftClick();
			Answer(game, "Decline this friend request?");
			Answer(game, "Friend request declined.");
			Assert.Empty(Saved(game)["friendships"].AsArray());

			// No friendship now: the left button asks.
			OwnerDetail detail = OpenProfile(game, 2);
			Assert.False(((UIButton)Get(detail, "CenterButton")).gameObject.activeSelf);
			detail.OnLeftClick();
			Answer(game, "Send a friend request?");
			Answer(game, "Friend request sent.");
			JsonNode asked = Saved(game)["friendships"][0];
			Assert.Equal(1, (int)asked["user_id"]);
			Assert.Equal(2, (int)asked["target_user_id"]);
			Assert.False((bool)asked["accepted"]);

			OpenProfile(game, 2).OnLeftClick();
			Answer(game, "Withdraw your friend request?");
			Answer(game, "Friend request withdrawn.");
			Assert.Empty(Saved(game)["friendships"].AsArray());
		}
	}

	[Fact]
	public void AGreetingChosenFromTheListIsSentToTheProfilesUser()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			OwnerDetail detail = OpenProfile(game, 2);
			detail.OnRightClick();
			GreetingController greeting = detail.GetComponentInChildren<GreetingController>();
			Assert.Equal("Hello!", Label(greeting, "PopupListLabel").text);

			// Open the list of stock greetings, take the second, send it.
			greeting.OnClickButton();
			greeting.OnTweenScaleFinish();
			((CListPoolCreator)Get(greeting, "GreetingList")).itemClicked(1);
			Assert.Equal("Good game!", Label(greeting, "PopupListLabel").text);
			EventDelegate.Execute(((TweenButtonCustom)Get(greeting, "SendTween")).onFinish);
			Answer(game, "Greeting sent.");

			JsonNode sent = Saved(game)["greetings"][0];
			Assert.Equal(1, (int)sent["user_id"]);
			Assert.Equal(2, (int)sent["target_user_id"]);
			Assert.Equal(2, (int)sent["greeting_message_id"]);
			// A greeting leaves the profile open.
			Assert.NotNull(detail);
			Assert.Null(detail.GetComponentInChildren<GreetingController>());
		}
	}

	[Fact]
	public void ANewTradeOfferToAFriendPutsInThePlayerAndItemChosenAndTakesTheFee()
	{
		using (var game = new Game())
		{
			SparePlayer(game);
			game.BootToTop();
			BeFriends(game);
			FriendScene scene = OpenFriendScene(game);
			FriendTradeView trade = (FriendTradeView)Get(scene, "m_friendTradeView");
			GameObject views = TradeViews((GameObject)Get(trade, "m_viewParent"));

			TradeConfirmView confirm = ChooseOffer(game, scene, views, 2);
			Assert.Equal("River Foxes", Label(confirm, "m_friendOwnerName").text);
			confirm.OnClickButton2();
			Answer(game, "Offer this trade?");
			game.RunUntil(() => !trade.gameObject.activeSelf && NetworkManager.Instance.ProcessCount == 0);

			Assert.Equal(900, GameStateManager.Instance.User.Value.team_point);
			Assert.DoesNotContain(GameStateManager.Instance.UserPlayers.Value, p => p.user_player_id == 90);
			Assert.Equal(1, GameStateManager.Instance.UserItemStacks.Value.Single(i => i.item_id == 1).cnt);
			JsonNode saved = Saved(game);
			JsonNode offer = saved["trades"][0];
			Assert.Equal("proposed", (string)offer["stage"]);
			Assert.Equal(2, (int)offer["target_user_id"]);
			Assert.Equal(90, (int)offer["offers"]["1"]["players"][0]["user_player_id"]);
			Assert.Equal(2, (int)offer["offers"]["1"]["items"][0]["cnt"]);
			Assert.Equal(900, (int)saved["users"]["1"]["user"]["team_point"]);
			Assert.DoesNotContain(saved["users"]["1"]["user_players"].AsArray(), p => (int)p["user_player_id"] == 90);
		}
	}

	[Fact]
	public void TheFriendAnswersAnOfferWithACounterOfferWhichIsAcceptedAndBothSidesReceiveAndSeeItInTheHistory()
	{
		using (var game = new Game())
		{
			// User 1 offers its player 90 (Ng Siu Ming) to user 2.
			SparePlayer(game);
			game.BootToTop();
			BeFriends(game);
			Propose(game);

			// User 2 sees it first on the trade screen, opens it and replies with player 17 (Cheung Yat Long) and one item.
			BootAs(game, 2);
			GameObject views = OpenTradeScene(game);
			TradeConfirmView confirm = OpenTrade(game, views);
			Assert.Equal("River Foxes", Label(confirm, "m_myOwnerName").text);
			Assert.Equal("Harbour Owls", Label(confirm, "m_friendOwnerName").text);
			confirm.OnClickButton2();
			var players = View<TradePlayerSelectView>(views);
			CListPoolCreator playerList = (CListPoolCreator)Get(players, "m_PlayerListPool");
			game.RunUntil(() => players.gameObject.activeSelf && !players.IsBusy && playerList.ListCount > 0);
			// Of the two outside the team, only the tradable one (1007; 1003 is in no tradable row).
			Assert.Equal(1, playerList.ListCount);
			playerList.ItemPool[0].gameObject.SendMessage("OnClick");
			players.OnClickDecide();
			var items = View<TradeItemSelectView>(views);
			game.RunUntil(() => items.gameObject.activeSelf && !items.IsBusy);
			((CListPoolCreator)Get(items, "m_ItemListPool")).ItemPool[0].gameObject.SendMessage("OnClick");
			items.OnClickDecide();
			game.RunUntil(() => confirm.gameObject.activeSelf && !confirm.IsBusy);
			confirm.OnClickButton2();
			Answer(game, "Send this reply?");
			var top = View<TradeTopView>(views);
			game.RunUntil(() => top.gameObject.activeSelf && !top.IsBusy);
			Assert.Equal(1, GameStateManager.Instance.UserItemStacks.Value.Single(i => i.item_id == 1).cnt);
			Assert.Equal("replied", (string)Saved(game)["trades"][0]["stage"]);

			// User 1 accepts the answer and receives player 17's copy and the item, paying the item's CT points.
			game.Server.State["users"]["1"]["iap_point"] = 10;
			BootAs(game, 1);
			views = OpenTradeScene(game);
			confirm = OpenTrade(game, views);
			confirm.OnClickButton2();
			Answer(game, "Accept this trade? It costs 5 CT points.");
			game.RunUntil(() => confirm.gameObject.activeSelf && !confirm.IsBusy && Label(confirm, "m_footer1_ButtonLabel").text == "Receive");
			confirm.OnClickButton1();
			Answer(game, "Receive the traded items? It costs 5 CT points.");
			Assert.Contains(GameStateManager.Instance.UserPlayers.Value, p => p.player_id == 1007 && p.user_player_id >= 19);
			Assert.Equal(5, (int)Saved(game)["users"]["1"]["iap_point"]);
			Assert.Equal(4, (int)GameStateManager.Instance.UserItemStacks.Value.Single(i => i.item_id == 1).cnt);

			// User 2 receives user 1's player, then finds the trade in its history.
			BootAs(game, 2);
			views = OpenTradeScene(game);
			confirm = OpenTrade(game, views);
			confirm.OnClickButton1();
			Answer(game, "Receive the traded items?");
			Assert.Contains(GameStateManager.Instance.UserPlayers.Value, p => p.player_id == 1006 && p.level == 2);
			JsonNode saved = Saved(game);
			Assert.Empty(saved["trades"][0]["open"].AsArray());
			Assert.Contains(saved["users"]["1"]["user_players"].AsArray(), p => (int)p["player_id"] == 1007 && (int)p["level"] == 4);
			Assert.DoesNotContain(saved["users"]["2"]["user_players"].AsArray(), p => (int)p["user_player_id"] == 17);

			top = View<TradeTopView>(views);
			game.RunUntil(() => top.gameObject.activeSelf && !top.IsBusy);
			top.OnClickHistoryButton();
			var history = View<TradeHistoryView>(views);
			CListPoolCreator historyList = (CListPoolCreator)Get(history, "m_historyListPool");
			game.RunUntil(() => history.gameObject.activeSelf && !history.IsBusy && historyList.ListCount == 1);
			historyList.ItemPool[0].GetComponent<TradeHistoryListItem>().OnClickConfirmButton();
			game.RunUntil(() => confirm.gameObject.activeSelf && !confirm.IsBusy && Label(confirm, "m_friendOwnerName").text != "");
			Assert.Equal("Harbour Owls", Label(confirm, "m_friendOwnerName").text);
			Assert.Equal(2, ((CListPoolCreator)Get(confirm, "m_myExhibitListPool")).ListCount);
			Assert.Equal(1, ((CListPoolCreator)Get(confirm, "m_friendExhibitListPool")).ListCount);
		}
	}

	/// <summary>The trade view of that type under the views' parent, shown or not.</summary>
	internal static T View<T>(GameObject views)
	{
		return views.GetComponentsInChildren<T>(true)[0];
	}

	[Fact]
	public void ADeclinedOfferAndAWithdrawnOneGiveTheOfferedPlayerBack()
	{
		using (var game = new Game())
		{
			SparePlayer(game);
			game.BootToTop();
			BeFriends(game);
			Propose(game);

			// User 2 declines the offer.
			BootAs(game, 2);
			GameObject views = OpenTradeScene(game);
			OpenTrade(game, views).OnClickButton1();
			Answer(game, "Decline this trade offer?");
			Assert.Equal("declined", (string)Saved(game)["trades"][0]["stage"]);

			// User 1 receives its player back; the trade top is then empty.
			BootAs(game, 1);
			views = OpenTradeScene(game);
			TradeConfirmView confirm = OpenTrade(game, views);
			Assert.Equal("The trade was cancelled.", Label(confirm, "m_footer1_DescLabel").text);
			confirm.OnClickButton1();
			Answer(game, "Take back your offered items?");
			var top = View<TradeTopView>(views);
			game.RunUntil(() => top.gameObject.activeSelf && !top.IsBusy && NetworkManager.Instance.ProcessCount == 0);
			Assert.True(((GameObject)Get(top, "m_NoTradesGroup")).activeSelf);
			UserPlayerData back = GameStateManager.Instance.UserPlayers.Value.Single(p => p.player_id == 1006 && p.level == 2);

			// A new offer of it, withdrawn by user 1 before user 2 answers: it comes back at once.
			Propose(game, back.user_player_id);
			top.Back();
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && NetworkManager.Instance.ProcessCount == 0);
			views = OpenTradeScene(game);
			OpenTrade(game, views).OnClickButton1();
			Answer(game, "Withdraw this trade offer?");
			Assert.Contains(GameStateManager.Instance.UserPlayers.Value, p => p.player_id == 1006 && p.level == 2);
			JsonNode saved = Saved(game);
			Assert.Equal("withdrawn", (string)saved["trades"][1]["stage"]);
			Assert.Empty(saved["trades"][1]["open"].AsArray());
			Assert.Contains(saved["users"]["1"]["user_players"].AsArray(), p => (int)p["player_id"] == 1006 && (int)p["level"] == 2);
		}
	}

	/// <summary>User 1 offers user 2 one of its players, as the new-offer screens would send it.</summary>
	internal static void Propose(Game game, int userPlayerId = 90)
	{
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
		var offer = new MessageTradePropose(m => true) { TargetUserId = 2, TeamPoint = 100, UserPlayerIds = new List<int> { userPlayerId }, Items = new List<TradeItemData>() };
		offer.Send();
		game.RunUntil(() => offer.IsDone);
		Assert.True(offer.IsSuccess);
	}

	/// <summary>A fresh start of the app signed up as user id, to the top screen.</summary>
	internal static void BootAs(Game game, int id)
	{
		Engine.Boot();
		NetworkManager.GetInstance().SaveUserId(id);
		Engine.LoadScene("TitleScene");
		game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad && GameStateManager.Instance.User.Value != null);
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
	}

	/// <summary>The trade screen as the menu opens it, with its views; returns their parent once the top view is up.</summary>
	internal static GameObject OpenTradeScene(Game game)
	{
		GameStateManager.Instance.GotoScene(GameScene.Trade);
		game.RunUntil(() => Application.loadedLevelName == "TradeScene");
		var scene = (TradeScene)Object.FindObjectOfType(typeof(TradeScene));
		GameObject views = TradeViews((GameObject)Get(scene, "m_viewParent"), "TradeTopView", "TradeHistoryView");
		var top = View<TradeTopView>(views);
		game.RunUntil(() => Get(top, "m_callbackOnDecide") != null && !top.IsBusy);
		return views;
	}

	/// <summary>A touch on the first row's button on the trade top: the trade's confirm view once it is set up.</summary>
	internal static TradeConfirmView OpenTrade(Game game, GameObject views)
	{
		var top = View<TradeTopView>(views);
		((CListPoolCreator)Get(top, "m_friendListPool")).ItemPool[0].GetComponent<TradeFriendListItem>().OnClickTradeButton();
		var confirm = View<TradeConfirmView>(views);
		game.RunUntil(() => confirm.gameObject.activeSelf && !confirm.IsBusy && Label(confirm, "m_myOwnerName").text != "");
		return confirm;
	}

	/// <summary>
	/// From the friend list's first row: the profile's trade button, the one player outside the team,
	/// taps on the one item stack, to the new offer's confirm view.
	/// </summary>
	internal static TradeConfirmView ChooseOffer(Game game, FriendScene scene, GameObject views, int itemTaps)
	{
		TapRow(game, scene, 0).OnCenterClick();
		var players = View<TradePlayerSelectView>(views);
		CListPoolCreator playerList = (CListPoolCreator)Get(players, "m_PlayerListPool");
		game.RunUntil(() => players.gameObject.activeSelf && !players.IsBusy && playerList.ListCount > 0);
		Assert.Equal(1, playerList.ListCount);
		playerList.ItemPool[0].gameObject.SendMessage("OnClick");
		players.OnClickDecide();

		var items = View<TradeItemSelectView>(views);
		game.RunUntil(() => items.gameObject.activeSelf && !items.IsBusy);
		CListPoolCreator itemList = (CListPoolCreator)Get(items, "m_ItemListPool");
		Assert.Equal(1, itemList.ListCount);
		for (int i = 0; i < itemTaps; i++)
		{
			itemList.ItemPool[0].gameObject.SendMessage("OnClick");
		}
		items.OnClickDecide();

		var confirm = View<TradeConfirmView>(views);
		game.RunUntil(() => confirm.gameObject.activeSelf && !confirm.IsBusy);
		return confirm;
	}

	/// <summary>User 1's player 90 (Ng Siu Ming, level 2), outside the team and so free to trade; the state is given it before the app starts.</summary>
	internal static void SparePlayer(Game game)
	{
		game.Server.State["users"]["1"]["user_players"].AsArray().Add(JsonNode.Parse(
			"{\"user_player_id\": 90, \"player_id\": 1006, \"level\": 2, \"exp\": 0, \"exp_total\": 0, \"rarity_id\": 11, \"tiredness\": 0, \"skill_id1\": 0, \"skill_id2\": 0, \"skill_id3\": 0, \"created_date\": \"2025-01-01 00:00:00\", \"updated_date\": \"2025-01-01 00:00:00\"}"));
	}

	/// <summary>User 1 accepts user 2's friendship, as its profile's accept would.</summary>
	internal static void BeFriends(Game game)
	{
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
		var accept = new MessageFriendAccept(m => true) { TargetUserId = 2 };
		accept.Send();
		game.RunUntil(() => accept.IsDone);
	}

	/// <summary>The trade screens under parent, as the scene file holds them, with the rows their lists make.</summary>
	internal static GameObject TradeViews(GameObject parent, params string[] more)
	{
		foreach (string view in new[] { "TradePlayerSelectView", "TradeItemSelectView", "TradeConfirmView", "TradePlayerDetailView" }.Concat(more))
		{
			var go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/" + view));
			go.transform.parent = parent.transform;
		}
		var itemView = parent.GetComponentInChildren<TradeItemSelectView>();
		foreach (var (view, list, row) in new[] { ((TradeView)parent.GetComponentInChildren<TradePlayerSelectView>(), "m_PlayerListPool", "TradePlayerListItem"), (itemView, "m_ItemListPool", "TradeItemListItem"),
			(parent.GetComponentInChildren<TradeTopView>(), "m_friendListPool", "TradeFriendListItem"), (parent.GetComponentInChildren<TradeHistoryView>(), "m_historyListPool", "TradeHistoryListItem") })
		{
			if (view == null)
			{
				continue;
			}
			var prefab = (GameObject)Resources.Load("Prefabs/" + row);
			prefab.AddComponent<BoxCollider>();
			Set(Get(view, list), "m_itemPrefab", prefab);
		}
		var historyView = parent.GetComponentInChildren<TradeHistoryView>();
		foreach (string button in historyView == null ? new string[0] : new[] { "m_toNextButton", "m_toPreviousButton", "m_toLastButton", "m_toFirstButton" })
		{
			new GameObject("Label").AddComponent<UILabel>().transform.parent = ((UIButton)Get(historyView, button)).transform;
		}
		new GameObject("Label").AddComponent<UILabel>().transform.parent = ((UIButton)Get(itemView, "doneButton")).transform;
		object categories = Get(itemView, "dropDownlist");
		Set(categories, "ListItem", Resources.Load("Prefabs/DropDownListItem"));
		((UISprite)Get(categories, "touchDicision")).gameObject.AddComponent<BoxCollider>();
		// The search popup's tap area fits the panel it sits in.
		parent.GetComponentInChildren<TradePlayerSelectView>().gameObject.AddComponent<UIPanel>();
		return parent;
	}

	/// <summary>The friend screen as the menu opens it, with the wiring of its tabs and of the profile it opens.</summary>
	internal static FriendScene OpenFriendScene(Game game)
	{
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
		GameStateManager.Instance.GotoScene(GameScene.Friend);
		game.RunUntil(() => Application.loadedLevelName == "FriendScene");
		FriendScene scene = (FriendScene)Object.FindObjectOfType(typeof(FriendScene));
		FriendListGroup tabs = (FriendListGroup)Get(scene, "m_listGroup");
		Set(tabs, "ToggleList", Enumerable.Range(0, 3).Select(i =>
		{
			var toggle = new GameObject("Tab_" + i).AddComponent<UIToggle>();
			new GameObject("Label").AddComponent<UILabel>().transform.parent = toggle.transform;
			return toggle;
		}).ToArray());
		((GameObject)Get(scene, "m_ownerDetailParent")).AddComponent<UIRoot>();
		Set(scene, "m_ownerDetailPrefab", ProfilePrefab());
		game.RunUntil(() => Get(scene, "m_friends") != null && NetworkManager.Instance.ProcessCount == 0);
		return scene;
	}

	/// <summary>A touch on a tab (its toggle turning on).</summary>
	internal static void ChooseTab(FriendListGroup tabs, FriendListGroup.EFriendList tab)
	{
		UIToggle.current = ((UIToggle[])Get(tabs, "ToggleList"))[(int)tab];
		UIToggle.current.value = true;
		tabs.OnPushToggle();
	}

	/// <summary>A touch on a row of the friend list: the profile it opens, once its model is placed.</summary>
	internal static OwnerDetail TapRow(Game game, FriendScene scene, int row)
	{
		((CListPoolCreator)Get(scene, "m_list")).itemClicked(row);
		OwnerDetail detail = null;
		game.RunUntil(() => (detail = (OwnerDetail)Object.FindObjectOfType(typeof(OwnerDetail))) != null && Get(detail, "m_playerModel") != null);
		return detail;
	}

	/// <summary>The dialog's text, or null when none is open.</summary>
	internal static string DialogMessage()
	{
		GameObject label = GameObject.Find("SimpleDialogMessage");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	/// <summary>Waits for the dialog with this text and presses its right (OK) button; then runs until the replies are in.</summary>
	internal static void Answer(Game game, string message)
	{
		game.RunUntil(() => DialogMessage() != null);
		Assert.Equal(message, DialogMessage());
		GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
		Engine.RunUntil(() => false, 10);
	}

	/// <summary>
	/// Opens user id's profile as the arena ranking does (ArenaRankingView.DispUserTeamInfo → user/get_other →
	/// OwnerDetail.Init), with the wiring of the view and of the profile prefab; runs until its model is placed.
	/// </summary>
	internal static OwnerDetail OpenProfile(Game game, int id)
	{
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
		var view = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/ArenaRankingView"))).GetComponent<ArenaRankingView>();
		GameObject parent = (GameObject)Get(view, "m_ownerDetailParent");
		parent.AddComponent<UIRoot>();
		Set(view, "m_ownerDetailPrefab", ProfilePrefab());
		view.DispUserTeamInfo(id);
		OwnerDetail detail = null;
		game.RunUntil(() => (detail = parent.GetComponentInChildren<OwnerDetail>()) != null && Get(detail, "m_playerModel") != null);
		return detail;
	}

	/// <summary>The profile prefab: its buttons' icons and labels, no rarity lamps or sub-positions, the greeting picker.</summary>
	internal static GameObject ProfilePrefab()
	{
		var prefab = (GameObject)Resources.Load("Prefabs/OwnerDetail");
		OwnerDetail detail = prefab.GetComponent<OwnerDetail>();
		if (Button(detail, "LeftButton").transform.FindChild("Icon") != null)
		{
			return prefab;
		}
		foreach (string side in new[] { "Left", "Center", "Right" })
		{
			UIButton button = Button(detail, side + "Button");
			new GameObject("Icon").AddComponent<UISprite>().transform.parent = button.transform;
			new GameObject("Label").AddComponent<UILabel>().transform.parent = button.transform;
		}
		Set(detail, "SubPositionArray", new UISprite[0]);
		Set(detail, "Breakthroughs", new UISprite[0]);
		Set(detail, "GreetingPatternPrefab", Resources.Load("Prefabs/GreetingController"));
		return prefab;
	}

	internal static UILabel Label(object o, string field)
	{
		return (UILabel)Get(o, field);
	}

	static UIButton Button(object o, string field)
	{
		return (UIButton)Get(o, field);
	}

	internal static JsonNode Saved(Game game)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")));
	}
}
