using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared set-up: a fresh stand-in world in a folder of its own, booted the way the example boots
/// the game, and the game's singletons.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string Root;
	protected readonly List<string> Log = new List<string>();

	protected GameTest()
	{
		Root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		QnGlobals.gameNum = "GAME_1";
		GameHost.SetUp(Root, 1);
		EngineHost.Logged += Log.Add;
		UTNotifications.Manager.Instance.Scheduled.Clear();
		Store.FullGameStore.Reset();
	}

	public void Dispose()
	{
		EngineHost.Logged -= Log.Add;
		EngineHost.Reset();
		if (Directory.Exists(Root))
		{
			Directory.Delete(Root, true);
		}
	}

	protected static QnGame Game => TGlobalSingleton<QnGame>.Instance;
	protected static QnGlobals Globals => TGlobalSingleton<QnGlobals>.Instance;
	protected static QnHudController Hud => TPlainSingleton<QnHudController>.Instance;
	protected static string ActiveScene => SceneManager.GetActiveScene().name;

	/// <summary>Loads the splash and runs it until the menu buttons have faded in.</summary>
	protected SceneSplashScreen Boot()
	{
		SceneManager.LoadScene(GameHost.SPLASH);
		SceneSplashScreen splash = UnityEngine.Object.FindObjectOfType<SceneSplashScreen>();
		Assert.True(EngineHost.RunUntil(() => splash.btnPlay.GetAlpha() >= 1f, 30f), "menu buttons faded in");
		return splash;
	}

	/// <summary>Boots, presses Play and runs until the scene has opened and a second has passed.</summary>
	protected void PlayInto(string scene)
	{
		SceneSplashScreen splash = Boot();
		EngineHost.Click(splash.btnPlay.gameObject);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == scene, 30f), scene + " opened");
		EngineHost.RunFor(1f);
	}

	protected bool Logged(string text)
	{
		return Log.Exists(line => line.Contains(text));
	}
}
