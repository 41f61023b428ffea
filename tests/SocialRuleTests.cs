/*
 * Checks social rules: server refusals that the friend, ranking and trade screens turn into
 * dialogs, and the trade eligibility read from the TradablePlayers and TradableItems tables
 * against a given date. The screen tests boot the game, drive the views and read the saved server
 * state. The trade tests share AcceptedTrade, which plays a whole trade as users 1 and 2 through
 * Send. Send waits for the network to go idle before each message and for the message to finish
 * after it.
 */
using System;
using System.Collections.Generic;
using DataBase;
using Network;
using UnityEngine;
using System.Linq;
using Xunit;
using static SocialTests;
using static Game;

/// <summary>The rules the social features rest on: the server's refusals the screens show, the trade checks.</summary>
[Collection("game")]
public class SocialRuleTests
{
	[Fact]
	public void AProfileOfAnUnknownUserIsAnErrorDialogThatLeadsBackToTheRanking()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			// The top screen's own requests finish first, so the dialog awaited below can only
			// come from the profile request.
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
			var view = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ArenaRankingView"))).GetComponent<ArenaRankingView>();
			// User 99 has no entry in the server state, so the profile request fails.
			view.DispUserTeamInfo(99);
			game.RunUntil(() => DialogMessage() != null);

			Assert.Equal("An error occurred.", DialogMessage());
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			// Once the dialog is closed, the view is back at its top group with no profile shown.
			Assert.True(((GameObject)Get(view, "m_groupTop")).activeSelf);
			Assert.False((bool)Get(view, "m_dispOwnerDetail"));
		}
	}

	[Fact]
	public void DecliningOnAStaleProfileOfSomeoneAlreadyAcceptedShowsTheyAreAFriend()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			// This profile is opened before the request is accepted, so it still offers accept and
			// decline.
			OwnerDetail stale = OpenProfile(game, 2);
			OpenProfile(game, 2).OnCenterClick();
			Answer(game, "Accept this friend request?");
			Answer(game, "Friend request accepted.");

			// The stale view's decline reaches the server after the acceptance and is refused.
			stale.OnLeftClick();
			Answer(game, "Decline this friend request?");
			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal("You are already friends.", DialogMessage());
			// The refusal leaves the friendship accepted on the server.
			Assert.True((bool)Saved(game)["friendships"][0]["accepted"]);
		}
	}

	[Fact]
	public void APlayerIsTradableOnlyWhenATradableRowNamesItAndOneOfItsWindowsIsOpen()
	{
		// Player 1006 has a row with no dates, 1005 has a window that ended in 2020, and 1007 has
		// two rows, one from 2020 and one for all of 2026. Player 1001 has no row.
		ManagerBase.SetupAll(new Dictionary<string, string>
		{
			["TradablePlayers"] = "tradable_player_id,player_id,trade_start_at,trade_end_at\n1,1006,,\n2,1005,2020-01-01 00:00:00,2020-12-31 23:59:59\n3,1007,2020-01-01 00:00:00,2020-12-31 23:59:59\n4,1007,2026-01-01 00:00:00,2026-12-31 23:59:59\n",
		});
		var now = new DateTime(2026, 6, 1);
		var open = new UserPlayerData { player_id = 1006 };
		var ended = new UserPlayerData { player_id = 1005 };
		var reopened = new UserPlayerData { player_id = 1007 };
		var unlisted = new UserPlayerData { player_id = 1001 };

		// The asserted counts match the number of rows naming each player: 0, 1 and 2.
		Assert.Equal(0, UserDataUtility.IsTradePlayerSelect(unlisted));
		Assert.Equal(1, UserDataUtility.IsTradePlayerSelect(open));
		// A row with empty dates counts as open on any date.
		Assert.True(UserDataUtility.TradeDeadLineCheck_OnePlayer(open, now));
		Assert.False(UserDataUtility.TradeDeadLineCheck_OnePlayer(ended, now));
		Assert.False(UserDataUtility.TradeDeadLineCheck_OnePlayer(unlisted, now));
		// Two rows: the first window has ended, the second is open.
		Assert.Equal(2, UserDataUtility.IsTradePlayerSelect(reopened));
		Assert.True(UserDataUtility.TradeDeadLineCheck_MultiPlayers(reopened, now, 2, 1, 0));
		// On 2027-01-01 the 2026 window has closed too, so no row of player 1007 is open.
		Assert.False(UserDataUtility.TradeDeadLineCheck_MultiPlayers(reopened, new DateTime(2027, 1, 1), 2, 1, 0));
	}

	[Fact]
	public void AnItemIsTradableOnlyWhenATradableRowNamesItAndItsWindowIsOpen()
	{
		// Item 1 has no dates, and item 2 opens on 2026-07-01.
		ManagerBase.SetupAll(new Dictionary<string, string>
		{
			["TradableItems"] = "tradable_item_id,item_id,trade_start_at,trade_end_at\n1,1,,\n2,2,2026-07-01 00:00:00,2026-12-31 23:59:59\n",
		});
		var now = new DateTime(2026, 6, 1);

		Assert.Equal(1, UserDataUtility.IsTradeItemSelect(new Network.ItemData { item_id = 1 }));
		Assert.Equal(0, UserDataUtility.IsTradeItemSelect(new Network.ItemData { item_id = 3 }));
		Assert.True(UserDataUtility.TradeDeadLineCheck_OneItem(new Network.ItemData { item_id = 1 }, now));
		// A window that has not started yet fails the check, just as an ended one does.
		Assert.False(UserDataUtility.TradeDeadLineCheck_OneItem(new Network.ItemData { item_id = 2 }, now));
		Assert.True(UserDataUtility.TradeDeadLineCheck_OneItem(new Network.ItemData { item_id = 2 }, new DateTime(2026, 8, 1)));
	}

	[Fact]
	public void AfterTheTradeSystemsEndAFriendsProfileOffersNoTrade()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			SocialTests.BeFriends(game);
			// Moving the end of the trade system into the past is enough for IsTradeClosed to
			// report the trade as closed.
			GameConstants.Get("TRADE_SYSTEM_END_AT").value = "2020-01-01 00:00:00";
			Assert.True(GameStateManager.IsTradeClosed);

			FriendScene scene = OpenFriendScene(game);
			OwnerDetail detail = TapRow(game, scene, 0);
			// The friend's profile hides the trade button but keeps the left button.
			Assert.False(((UIButton)Get(detail, "CenterButton")).gameObject.activeSelf);
			Assert.True(((UIButton)Get(detail, "LeftButton")).gameObject.activeSelf);
		}
	}

	[Fact]
	public void ReceivingPlayersIntoAFullListIsRefusedAndOffersTheTransferScreen()
	{
		using (var game = new Game())
		{
			// User 2 answers with player 17, so accepting the trade would add a player to user 1's
			// list.
			AcceptedTrade(game, new List<int> { 17 }, new List<TradeItemData>());
			// Meanwhile user 1's list has filled up to its level's 30.
			var players = game.Server.State["users"]["1"]["user_players"].AsArray();
			while (players.Count < 30)
			{
				players.Add(players[0].DeepClone());
			}

			GameObject views = OpenTradeScene(game);
			TradeConfirmView confirm = OpenTrade(game, views);
			confirm.OnClickButton1();
			Answer(game, "Receive the traded items?");
			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal("You have no room for more players.", DialogMessage());
			// User 1 is still listed as open on the trade, so nothing was received.
			Assert.Contains(1, Saved(game)["trades"][0]["open"].AsArray().Select(u => (int)u));
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			Assert.Equal(GameScene.Transfer, GameStateManager.Instance.Scene);
		}
	}

	[Fact]
	public void ANewOfferWithoutTheTeamPointsForTheFeeIsNotSent()
	{
		using (var game = new Game())
		{
			SocialTests.SparePlayer(game);
			// The balance is set before boot so that the client loads 99 team points.
			game.Server.State["users"]["1"]["user"]["team_point"] = 99;
			game.BootToTop();
			SocialTests.BeFriends(game);
			FriendScene scene = OpenFriendScene(game);
			GameObject views = TradeViews((GameObject)Get(Get(scene, "m_friendTradeView"), "m_viewParent"));
			ChooseOffer(game, scene, views, 0).OnClickButton2();

			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal("You need more team points to offer a trade.", DialogMessage());
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
			// No trade reached the server, and player 90 stays in user 1's list.
			Assert.Empty(Saved(game)["trades"].AsArray());
			Assert.Contains(GameStateManager.Instance.UserPlayers.Value, p => p.user_player_id == 90);
		}
	}

	[Fact]
	public void ReceivingWithoutTheCtPointsTheOfferCostsLeadsToTheShop()
	{
		using (var game = new Game())
		{
			// User 2 answers with an item, which costs its receiver TRADE_SYSTEM_ITEM_COST (5) CT points; user 1 has 4.
			game.Server.State["users"]["1"]["iap_point"] = 4;
			AcceptedTrade(game, new List<int>(), new List<TradeItemData> { new TradeItemData { item_id = 1, cnt = 1 } });
			GameObject views = OpenTradeScene(game);
			TradeConfirmView confirm = OpenTrade(game, views);
			confirm.OnClickButton1();
			Answer(game, "Receive the traded items? It costs 5 CT points.");
			game.RunUntil(() => DialogMessage() != null);
			Assert.Equal("Not enough CT points. Buy more?", DialogMessage());
			// The server still shows 3 in user 1's first item stack, so the item was not received.
			Assert.Equal(3, (int)Saved(game)["users"]["1"]["user_item_stacks"][0]["cnt"]);

			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			Assert.Equal(GameScene.Shop, GameStateManager.Instance.Scene);
		}
	}

	/// <summary>User 1 offers player 90 to user 2, who answers with these players and items; user 1 accepts; user 1 is signed in.</summary>
	static void AcceptedTrade(Game game, List<int> replyPlayers, List<TradeItemData> replyItems)
	{
		SocialTests.SparePlayer(game);
		game.BootToTop();
		SocialTests.BeFriends(game);
		// User 1 proposes player 90 and 100 team points to user 2.
		Send(game, new MessageTradePropose(m => true) { TargetUserId = 2, TeamPoint = 100, UserPlayerIds = new List<int> { 90 }, Items = new List<TradeItemData>() });
		// The reply has to come from user 2, so the game is booted again as that user.
		BootAs(game, 2);
		Send(game, new MessageTradeReply(m => true) { UserFriendlyTradeId = 1, TargetUserId = 1, TeamPoint = 100, UserPlayerIds = replyPlayers, Items = replyItems, Tenders = new List<TradeDisplayData>() });
		BootAs(game, 1);
		// Trade id 1 is the one the proposal above created, because the trades list starts empty.
		Send(game, new MessageTradeAccept(m => true) { UserFriendlyTradeId = 1, TargetUserId = 2, Displays = new List<TradeDisplayData>(), Tenders = new List<TradeDisplayData>() });
	}

	static void Send(Game game, Message message)
	{
		// Waiting for idle first keeps the message from queuing behind other requests.
		game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);
		message.Send();
		game.RunUntil(() => message.IsDone);
		// A refused step fails the test at that step, before any later message is sent.
		Assert.True(message.IsSuccess);
	}
}
