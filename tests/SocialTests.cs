using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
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

	/// <summary>The profile prefab: its buttons' icons and labels, the sprites' atlas, the model camera.</summary>
	static GameObject ProfilePrefab()
	{
		var prefab = (GameObject)Resources.Load("Prefabs/OwnerDetail");
		OwnerDetail detail = prefab.GetComponent<OwnerDetail>();
		var atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		foreach (string side in new[] { "Left", "Center", "Right" })
		{
			UIButton button = Button(detail, side + "Button");
			new GameObject("Icon").AddComponent<UISprite>().transform.parent = button.transform;
			new GameObject("Label").AddComponent<UILabel>().transform.parent = button.transform;
			((UISprite)Get(detail, side + "Sprite")).atlas = atlas;
		}
		Set(detail, "SubPositionArray", new UISprite[0]);
		Set(detail, "Breakthroughs", new UISprite[0]);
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
