using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static Game;

[Collection("game")]
public class SignUpTests
{
	[Fact]
	public void WithoutAUserIdTheTitleSendsToSignUpWhichRegistersAndOpensTheTopScreen()
	{
		using (var game = new Game())
		{
			Assert.Equal(-1, NetworkManager.GetInstance().UserId);
			Engine.LoadScene("TitleScene");
			game.RunUntil(() => Application.loadedLevelName == "SignUpScene");

			// The wiring the scene file would give: the name, team and confirm views, and the team picker's parts.
			var scene = Engine.AllObjects.Select(o => o.GetComponent<SignUpScene>()).First(s => s != null);
			var views = AccountTests.SignUpViews(scene);
			var picker = (SelectTeam)Get(scene, "selectTeam");

			game.RunUntil(() => views[0].activeSelf);

			// A nickname with an NG word: the sign-up is refused with its dialog, whose button starts again at the name view.
			var input = new GameObject("NameInput").AddComponent<UIInput>();
			input.value = "Darn Ravens";
			scene.OnUserNameInputtedButton(input.gameObject);
			picker.OnNameButton();
			scene.OnSignUpExit();
			game.RunUntil(() => AccountTests.DialogMessage() != null);
			Assert.Equal("This name contains a word that cannot be used.", AccountTests.DialogMessage());
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			Assert.True(views[0].activeSelf);
			Assert.Equal(-1, NetworkManager.Instance.UserId);

			// Type a nickname and confirm it, take the team in the middle of the picker, then confirm the sign-up.
			input.value = "Test Ravens";
			scene.SubmitInputBox(input.gameObject);
			scene.OnUserNameInputtedButton(input.gameObject);
			Assert.True(views[1].activeSelf);
			picker.OnNameButton();
			Assert.True(views[2].activeSelf);
			scene.OnSignUpExit();
			game.RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.User.Value != null);

			var user = GameStateManager.Instance.User.Value;
			Assert.Equal("Test Ravens", user.nickname);
			Assert.Equal(3, user.original_team_id);
			int id = NetworkManager.Instance.UserId;
			NetworkManager.Instance.UpdateUserId();
			Assert.Equal(id, NetworkManager.Instance.UserId);
			var saved = JsonNode.Parse(File.ReadAllText(Path.Combine(game.Server.DataDir, "state.json")))["users"][id.ToString()]["user"];
			Assert.Equal("Test Ravens", (string)saved["nickname"]);
			Assert.Equal(3, (int)saved["original_team_id"]);
		}
	}
}
