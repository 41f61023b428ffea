using System;
using UnityEngine;
using Xunit;
using static AccountTests;

/// <summary>The rules the account jobs rest on: what the code checks before it sends and the server's error codes it handles.</summary>
[Collection("game")]
public class AccountRuleTests
{
	[Fact]
	public void ANicknameWithAnNgWordIsRefusedAndTheChangeStartsAgainAtTheNameView()
	{
		using (var game = new Game())
		{
			BootToTop(game);
			GameObject[] views = null;
			Engine.Wiring = root => { if (root.GetComponent<SignUpScene>() != null) views = SignUpViews(root.GetComponent<SignUpScene>()); };
			GameStateManager.Instance.GotoScene(GameScene.NameChange);
			game.RunUntil(() => views != null && views[0].activeSelf);
			var input = new GameObject("NameInput").AddComponent<UIInput>();
			input.value = "Darn Owls";
			Scene<SignUpScene>().OnUserNameInputtedButton(input.gameObject);
			Scene<SignUpScene>().OnSignUpExit();
			game.RunUntil(() => DialogMessage() != null);

			Assert.Equal("This name contains a word that cannot be used.", DialogMessage());
			GameObject.Find("SimpleDialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => DialogMessage() == null);
			Assert.True(views[0].activeSelf);
			Assert.False(views[2].activeSelf);
			Assert.Equal("SignUpScene", Application.loadedLevelName);
			Assert.Equal("Harbour Owls", GameStateManager.Instance.User.Value.nickname);
			Assert.Equal("Harbour Owls", (string)State(game)["users"]["1"]["user"]["nickname"]);
		}
	}

	[Fact]
	public void ALinkedDeviceWhoseAccountMovedAwayIsToldSoAndSentBackToTheTitle()
	{
		using (var game = new Game())
		{
			NewDevice(game, "device-new");
			game.BootToTop();
			string newUuid = NetworkManager.Instance.Uiid;

			NewDevice(game, "device-old");
			SaveDataManager.Data.mispSaved = true;
			SaveDataManager.Instance.Save();
			NetworkManager.GetInstance().SaveUserId(1);
			Engine.LoadScene("TitleScene");
			game.RunUntil(() => DialogMessage() != null);

			Assert.Equal("This data has already been moved to another device.", DialogMessage());
			Assert.False(NetworkManager.Instance.IsSession);
			var title = Scene<TitleScene>();
			Click("SimpleDialogRightButton");
			game.RunUntil(() => Scene<TitleScene>() != null && Scene<TitleScene>() != title);
			Assert.Equal(GameScene.Title, GameStateManager.Instance.Scene);
			Assert.Equal(newUuid, (string)State(game)["users"]["1"]["uuid"]);
		}
	}
}
