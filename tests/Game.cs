using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are process-wide: tests that run the game run one at a time.
[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }

/// <summary>A fresh engine, device folder and server stand-in (on a free loopback port) for one test.</summary>
public sealed class Game : IDisposable
{
	public readonly GameServer.ServerHost Server;
	readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public Game()
	{
		Server = GameServer.ServerHost.Start(0, Path.Combine(dir, "server"));
		Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "*=127.0.0.1:" + Server.Port);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(dir, "device"));
		Engine.Boot();
		// A fresh launch has no app info yet; the last test's would point at its server.
		Network.NetworkDefine.UrlApiServer = null;
	}

	/// <summary>Boots a device that has signed up as the stand-in's user 1: title, login, data, until the top screen has loaded.</summary>
	public void BootToTop()
	{
		NetworkManager.GetInstance().SaveUserId(1);
		Engine.LoadScene("TitleScene");
		RunUntil(() => Application.loadedLevelName == "TopScene" && GameStateManager.Instance.IsFinishSceneLoad && GameStateManager.Instance.User.Value != null);
	}

	/// <summary>Runs frames until done holds; fails after about a minute of game time.</summary>
	public void RunUntil(Func<bool> done)
	{
		Assert.True(Engine.RunUntil(done, 1800), "timed out in scene " + Application.loadedLevelName);
	}

	public void Dispose()
	{
		Engine.Boot();
		Server.Dispose();
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}
}
