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
		QnGlobals.NextScene = null;
		GameHost.SetUp(Root, 1);
		EngineHost.RegisterScene(GameHost.MAIN_MENU, BuildMainMenu);
		SceneMainMenu.completedChapters.Clear();
		EngineHost.Logged += Log.Add;
		UTNotifications.Manager.Instance.Scheduled.Clear();
		Store.FullGameStore.Reset();
	}

	public void Dispose()
	{
		EngineHost.Logged -= Log.Add;
		EngineHost.Reset();
		EngineHost.ResourcesPath = null;
		EngineHost.Platform = RuntimePlatform.WindowsEditor;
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

	/// <summary>A fresh world on the same folders, as when the game is started again.</summary>
	protected void Restart()
	{
		GameHost.SetUp(Root, 1);
		EngineHost.RegisterScene(GameHost.MAIN_MENU, BuildMainMenu);
		SceneMainMenu.completedChapters.Clear();
		UTNotifications.Manager.Instance.Scheduled.Clear();
	}

	/// <summary>
	/// The case map: cases 1-20 on a draggable 40 x 30 holder (case N at (-2N, N)), the hatching
	/// overlays, the popup with its texts and a play button wired to GoToCase.
	/// </summary>
	protected static void BuildMainMenu()
	{
		GameHost.Camera();
		GameObject root = new GameObject(GameHost.MAIN_MENU);
		root.SetActive(false);
		SceneMainMenu menu = root.AddComponent<SceneMainMenu>();
		menu.sceneType = TSceneCode.SceneType.MAIN;
		menu.tracks = GameHost.Child(root, "tracks").AddComponent<QnElement>();
		GameHost.Element(menu.tracks.gameObject, "track_01");
		EngineHost.FillPlaceholders(menu);
		GameObject holder = menu.holder.gameObject;
		holder.GetComponent<BoxCollider2D>().size = new Vector2(40f, 30f);
		holder.AddComponent<QnEvent>();
		holder.AddComponent<QnElement>();
		for (int i = 1; i <= 20; i++)
		{
			GameObject item = GameHost.Child(holder, "case_" + i.ToString("D2"));
			item.transform.localPosition = new Vector3(-2f * i, i, 0f);
			GameHost.AddFilled<QnCase>(item);
			item.AddComponent<QnEvent>();
			item.AddComponent<Animator>();
			item.AddComponent<QnElement>();
		}
		for (int i = 1; i <= 5; i++)
		{
			GameHost.Element(root, "hatching_0" + i);
		}
		GameHost.Element(menu.popup.gameObject, "play").gameObject.AddComponent<QnEvent>().PointerUpAction = menu.GoToCase;
		menu.popup.gameObject.SetActive(false);
		root.SetActive(true);
	}

	/// <summary>A blank image at Resources/path, in a copy of the game's Resources folder.</summary>
	protected void AddImageResource(string path)
	{
		string image = Path.Combine(CopyResources(), path + ".png");
		Directory.CreateDirectory(Path.GetDirectoryName(image));
		File.WriteAllBytes(image, new byte[0]);
	}

	/// <summary>The game's Resources folder copied for this test, on first use.</summary>
	protected string CopyResources()
	{
		string folder = Path.Combine(Root, "Resources");
		if (EngineHost.ResourcesPath != folder)
		{
			foreach (string file in Directory.GetFiles(EngineHost.ResourcesPath, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(folder, Path.GetRelativePath(EngineHost.ResourcesPath, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			EngineHost.ResourcesPath = folder;
		}
		return folder;
	}

	/// <summary>
	/// An HO scene: its root named like the scene with the script (sceneType HO), its own elements
	/// (hidden, with a collider and an animator), items "saw", "toolbox", "item_2".. and the clue
	/// item last, each a QnHoItem with a QnElement and a BoxCollider2D, in rows; its sounds get clips.
	/// </summary>
	protected static void RegisterHo(string scene, Type script, int items, string clue = null, params string[] elements)
	{
		EngineHost.RegisterScene(scene, () =>
		{
			GameHost.Camera();
			GameObject root = new GameObject(scene);
			root.SetActive(false);
			foreach (string name in elements)
			{
				GameObject element = GameHost.Element(root, name).gameObject;
				element.AddComponent<BoxCollider2D>();
				element.AddComponent<Animator>();
				element.SetActive(false);
			}
			List<string> names = new List<string> { "saw", "toolbox" };
			for (int i = 2; i < items; i++)
			{
				names.Add("item_" + i);
			}
			if (clue != null)
			{
				names.Add(clue);
			}
			for (int i = 0; i < names.Count; i++)
			{
				QnElement item = GameHost.Element(root, names[i]);
				item.gameObject.AddComponent<BoxCollider2D>();
				item.gameObject.AddComponent<QnHoItem>().isClueItem = names[i] == clue;
				item.transform.position = new Vector3(i % 8 * 2f - 7f, i / 8 * 2f - 3f, 0f);
			}
			TSceneCode code = (TSceneCode)root.AddComponent(script);
			code.sceneType = TSceneCode.SceneType.HO;
			EngineHost.FillPlaceholders(code);
			foreach (AudioSource sound in root.GetComponentsInChildren<AudioSource>(true))
			{
				sound.clip = new AudioClip(sound.name, 0f);
			}
			root.SetActive(true);
		});
	}

	/// <summary>
	/// Plays into the castle map past its cutscene, starts a clue objective for the scene when a
	/// clue is given, unlocks the scene's marker and taps it: the location panel is open.
	/// </summary>
	protected QnLocation TapLocation(string scene, string clue = null, bool tutorial = false)
	{
		PlayInto(GameHost.CASTLE_MAP);
		EngineHost.RunFor(EngineHost.ClipLength);
		Globals.hoTutorialCompleted = !tutorial;
		if (clue != null)
		{
			Globals.AddObjectiveInvestigation("find_" + clue, scene, clue, -1);
			Globals.StartObjective("find_" + clue);
		}
		QnLocation marker = Array.Find(UnityEngine.Object.FindObjectsOfType<QnLocation>(), l => l.locationName == scene);
		marker.Enable();
		EngineHost.Click(marker.gameObject);
		return marker;
	}

	/// <summary>Taps the scene's marker and the panel's play button; runs until the round runs.</summary>
	protected void EnterHo(string scene, string clue = null, bool tutorial = false)
	{
		TapLocation(scene, clue, tutorial);
		PlayHo(scene);
	}

	/// <summary>Presses the location panel's play button; runs until the round runs.</summary>
	protected void PlayHo(string scene)
	{
		EngineHost.Click(Hud._hoSearch._qnLocationInfo.playButton.gameObject);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == scene, 10f), scene + " opened");
		EngineHost.RunFor(0.5f);
	}

	protected bool Logged(string text)
	{
		return Log.Exists(line => line.Contains(text));
	}
}
