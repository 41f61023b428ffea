using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using DataBase;
using Network;
using UnityEngine;
using Xunit;

/// <summary>The social jobs: another user's profile, friends and greetings, trade.</summary>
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
			Answer(game, TextDataManagerBase<TextResources>.Change("FRIEND_CONNECTION_ASSENT_MESSAGE"));
			Answer(game, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_ASSENT_RESULT_MESSAGE", "承認しました No TextResoource"));
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0 && list.ListCount == 0);
			JsonNode saved = Saved(game);
			Assert.True((bool)saved["friendships"][0]["accepted"]);
			Assert.Equal(1, (int)saved["users"]["1"]["friend_cnt"]);
			Assert.Equal(1, (int)saved["users"]["2"]["friend_cnt"]);

			// A friend's profile offers delete on the left and trade in the centre.
			ChooseTab(tabs, FriendListGroup.EFriendList.Friends);
			Assert.Equal(1, list.ListCount);
			detail = TapRow(game, scene, 0);
			Assert.Equal(TextDataManagerBase<TextResources>.Change("FRIEND_BUTTON_DELETION"), ((UIButton)Get(detail, "LeftButton")).GetComponentInChildren<UILabel>().text);
			Assert.Equal("icon_trade", ((UISprite)Get(detail, "CenterSprite")).spriteName);
			detail.OnLeftClick();
			Answer(game, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_DELETION_MESSAGE", "フレンド削除してもよろしいですか？ No TextResoource"));
			Answer(game, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_DELETION_RESULT_MESSAGE", "削除しました No TextResoource"));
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
			Answer(game, TextDataManagerBase<TextResources>.Change("FRIEND_CONNECTION_NEGATIVE_MESSAGE"));
			Answer(game, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_NEGATIVE_RESULT_MESSAGE", "拒否しました No TextResoource"));
			Assert.Empty(Saved(game)["friendships"].AsArray());

			// No friendship now: the left button asks.
			OwnerDetail detail = OpenProfile(game, 2);
			Assert.False(((UIButton)Get(detail, "CenterButton")).gameObject.activeSelf);
			detail.OnLeftClick();
			Answer(game, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_COMMUNICATION_INVITE_MESSAGE", "申請しますか？NoTextResource"));
			Answer(game, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_COMMUNICATION_INVITE_RESULT_MESSAGE", "フレンド申請しました。 No TextResoource"));
			JsonNode asked = Saved(game)["friendships"][0];
			Assert.Equal(1, (int)asked["user_id"]);
			Assert.Equal(2, (int)asked["target_user_id"]);
			Assert.False((bool)asked["accepted"]);

			OpenProfile(game, 2).OnLeftClick();
			Answer(game, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_CANCEL_MESSAGE", "申請を取り消しますか？ No TextResoource"));
			Answer(game, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_CANCEL_RESULT_MESSAGE", "申請を取り消しました No TextResoource"));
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
			Answer(game, TextRecouceCheckKey.CheckTextResourcesKey("FRIEND_CONNECTION_GREETING_MESSAGE_SEND_RESULT_MESSAGE", "挨拶を送信しました No TextResoource"));

			JsonNode sent = Saved(game)["greetings"][0];
			Assert.Equal(1, (int)sent["user_id"]);
			Assert.Equal(2, (int)sent["target_user_id"]);
			Assert.Equal(2, (int)sent["greeting_message_id"]);
			// A greeting leaves the profile open.
			Assert.NotNull(detail);
			Assert.Null(detail.GetComponentInChildren<GreetingController>());
		}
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

	internal static object Get(object o, string field)
	{
		return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	internal static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
	}
}
