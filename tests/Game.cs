using System;
using System.IO;
using System.Reflection;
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

	/// <summary>The field of that name on o's class or a base class, whatever its access: what a scene file sets.</summary>
	static FieldInfo Field(object o, string field)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				return f;
			}
		}
		throw new MissingFieldException(o.GetType().Name, field);
	}

	public static object Get(object o, string field)
	{
		return Field(o, field).GetValue(o);
	}

	public static T Get<T>(object o, string field)
	{
		return (T)Get(o, field);
	}

	/// <summary>A static field of type, whatever its access.</summary>
	public static T Get<T>(Type type, string staticField)
	{
		return (T)type.GetField(staticField, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
	}

	public static void Set(object o, string field, object value)
	{
		Field(o, field).SetValue(o, value);
	}

	public void Dispose()
	{
		Engine.Boot();
		Server.Dispose();
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}
}
