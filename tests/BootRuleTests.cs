using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using DataBase;
using Network;
using UnityEngine;
using Xunit;

/// <summary>The rules the boot rests on: the reply checks of Network.Message, the master-data hash, the CSV loader.</summary>
[Collection("game")]
public class BootRuleTests
{
	/// <summary>The text of the open error dialog, or null when none is open.</summary>
	static string DialogMessage()
	{
		GameObject label = GameObject.Find("DialogMessage");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	[Fact]
	public void ALoginAnsweredWithAnErrorCodeLogsNobodyInAndShowsTheCode()
	{
		using (var game = new Game())
		{
			MasterDataManager.Instance.LoadLocalAll(loaded => { });
			NetworkManager manager = NetworkManager.GetInstance();
			// The program's own switch that signs the login with a wrong hash: the server answers INVALID_REQUEST_HASH.
			manager.debugForceErrorServer = true;
			manager.debugForceErrorLimitIdnt = "MessageUserLogin";
			manager.SaveUserId(1);
			Engine.LoadScene("TitleScene");
			game.RunUntil(() => DialogMessage() != null);

			Assert.Equal("Communication error 103 (user 1 / session -).", DialogMessage());
			Assert.False(manager.IsSession);
			Assert.False(GameStateManager.Instance.IsInGame);
			Engine.RunUntil(() => false, 60);
			Assert.Equal("TitleScene", Application.loadedLevelName);
		}
	}

	[Fact]
	public void AServerClockThatFallsBehindBeyondTheGapIsAnErrorThatLeadsToTheTitle()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			// One request at a time: the top screen's own requests come first.
			game.RunUntil(() => NetworkManager.Instance.ProcessCount == 0);

			// Within the two minutes allowed since login: answered as usual.
			game.Server.ClockOffset = TimeSpan.FromMinutes(-1);
			var near = new MessageUserGet(m => true);
			near.Send();
			game.RunUntil(() => near.IsDone);
			Assert.True(near.IsSuccess);
			Assert.Null(DialogMessage());

			game.Server.ClockOffset = TimeSpan.FromMinutes(-3);
			var far = new MessageUserGet(m => true);
			far.Send();
			game.RunUntil(() => far.IsDone);
			Assert.False(far.IsSuccess);
			Assert.Equal(ErrorType.Etc, far.ErrorType);
			Assert.Equal("The device clock differs from the server clock.", DialogMessage());

			GameObject.Find("DialogRightButton").SendMessage("OnClick");
			game.RunUntil(() => Application.loadedLevelName == "TitleScene");
		}
	}

	[Fact]
	public void TheMasterZipIsDownloadedAgainOnlyWhenItsHashDiffersFromTheServers()
	{
		using (var game = new Game())
		{
			game.BootToTop();
			string path = NetworkManager.Instance.MasterDataPath;
			string serverHash = GameStateManager.Instance.MasterDataHash;
			Assert.Equal(serverHash, Network.Utility.GetFileHash(path));

			// Restart with the same zip: it is read from the device, not fetched.
			Engine.Boot();
			File.SetLastWriteTimeUtc(path, new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc));
			ManagerBase.Setup("Players.csv", "player_id,name\n");
			game.BootToTop();
			Assert.Equal(path, NetworkManager.Instance.MasterDataPath);
			Assert.Equal(2001, File.GetLastWriteTimeUtc(path).Year);
			Assert.NotNull(Players.Get(1001));

			// Restart with a zip of other contents: it is replaced by the server's.
			Engine.Boot();
			File.Delete(path);
			using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
			using (StreamWriter w = new StreamWriter(zip.CreateEntry("Players.csv").Open()))
			{
				w.Write("player_id,name\n1001,Stale Name\n");
			}
			game.BootToTop();
			Assert.Equal(serverHash, Network.Utility.GetFileHash(NetworkManager.Instance.MasterDataPath));
			Assert.Equal("Lee Ka Ho", Players.Get(1001).name);
		}
	}

	[Fact]
	public void QuotedCsvFieldsKeepTheirCommasQuotesAndLineBreaks()
	{
		ManagerBase.SetupAll(new Dictionary<string, string>
		{
			["TextResources"] = "key,text\r\nCOMMA,\"one, two\"\r\nQUOTE,\"say \"\"hi\"\"\"\r\nLINES,\"first\r\nsecond\"\r\nAFTER,plain\r\n",
		});

		Assert.Equal("one, two", TextResources.Change("COMMA"));
		Assert.Equal("say \"hi\"", TextResources.Change("QUOTE"));
		Assert.Equal("first\r\nsecond", TextResources.Change("LINES"));
		Assert.Equal("plain", TextResources.Change("AFTER"));
		Assert.Equal(4, TextResources.Count);
	}

	[Fact]
	public void ACsvRowWithTheWrongFieldCountIsSkippedAndTheOthersLoad()
	{
		ManagerBase.SetupAll(new Dictionary<string, string>
		{
			["Players"] = "player_id,name,sell_price\n1001,Good,10\n1002,Short\n1003,Too,many,30\n1004,\"Quoted, comma\",40\n1005,Bad cell,abc\n",
		});

		Assert.Equal(10, Players.Get(1001).sell_price);
		Assert.Null(Players.Get(1002));
		Assert.Null(Players.Get(1003));
		Assert.Equal("Quoted, comma", Players.Get(1004).name);
		// A cell that does not convert leaves its member at the default; the row stays.
		Assert.Equal(0, Players.Get(1005).sell_price);
		Assert.Equal(3, Players.Count);
	}
}
