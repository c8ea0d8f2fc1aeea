// The start: plays Unity's part (folders, scenes, frames, the Play press) and prints the game's log.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the game with no engine: sets up a fresh run folder for chapter 1, loads the splash, waits
/// up to 30 seconds for Play to fade fully in, clicks it, then waits up to 30 seconds for the
/// castle map to become the active scene, returning 1 if either wait fails.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string root = Path.Combine(Directory.GetCurrentDirectory(), "example", "run");
		// Deleting the earlier run's folder means no files left by a previous run are present at
		// start.
		if (Directory.Exists(root))
		{
			Directory.Delete(root, true);
		}
		GameHost.SetUp(root, 1);

		Console.WriteLine("== Splash");
		UnityEngine.SceneManagement.SceneManager.LoadScene(GameHost.SPLASH);
		SceneSplashScreen splash = UnityEngine.Object.FindObjectOfType<SceneSplashScreen>();
		// IsVisible is already true once alpha passes 0, so also waiting for alpha 1 lets the fade
		// finish before the click.
		if (!EngineHost.RunUntil(() => splash.btnPlay.IsVisible() && splash.btnPlay.GetAlpha() >= 1f, 30f))
		{
			Console.WriteLine("The menu buttons did not fade in.");
			return 1;
		}

		Console.WriteLine("== Menu is in: pressing Play");
		EngineHost.Click(splash.btnPlay.gameObject);
		if (!EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == GameHost.CASTLE_MAP, 30f))
		{
			Console.WriteLine("The first map did not open.");
			return 1;
		}
		EngineHost.RunFor(1f);
		Console.WriteLine("== Map open: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		return 0;
	}
}
