// Plays Unity's part for the game: the stand-in's folders, the scenes built in code (the engine's
// scene files are not part of this project), blank placeholders for their serialized references,
// and the buttons a scene file would wire. No game logic lives here.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Video;

public static class GameHost
{
	public const string SPLASH = "00_00_splash_screen";
	public const string MAIN_MENU = "00_01_main_menu";
	public const string CASTLE_MAP = "01_00_castle_map";

	/// <summary>
	/// Points the stand-in's folders under root and gives StreamingAssets a blank file for every
	/// bundle of the given chapters, as a build ships them.
	/// </summary>
	public static void SetUp(string root, params int[] chapters)
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = Path.Combine(root, "PersistentData");
		EngineHost.StreamingAssetsPath = Path.Combine(root, "StreamingAssets");
		EngineHost.WebFolder = Path.Combine(root, "Web");
		Amazon.S3.AmazonS3Client.ServiceFolder = Path.Combine(root, "S3");
		Directory.CreateDirectory(EngineHost.PersistentDataPath);
		Directory.CreateDirectory(Path.Combine(Amazon.S3.AmazonS3Client.ServiceFolder, "hiddeninvestigation"));

		string bundles = Path.Combine(EngineHost.StreamingAssetsPath, "StandaloneWindows");
		Directory.CreateDirectory(bundles);
		foreach (int chapter in chapters)
		{
			foreach (string bundle in ChapterBundles(chapter))
			{
				File.WriteAllBytes(Path.Combine(bundles, bundle), new byte[0]);
			}
		}

		EngineHost.RegisterScene(SPLASH, () => BuildSplash());
		EngineHost.RegisterScene(CASTLE_MAP, () => BuildMap<SceneCastleMap>(CASTLE_MAP, CastleGameplay()));
	}

	public static string[] ChapterBundles(int chapter)
	{
		QnAssetBundleManager manager = TGlobalSingleton<QnGame>.Instance.assetBundleManager;
		return (string[])typeof(QnAssetBundleManager).GetField("chapter" + chapter).GetValue(manager);
	}

	/// <summary>
	/// A component added to an inactive object, its serialized references filled with blank
	/// placeholders, so its Awake sees a finished object once the caller activates it.
	/// </summary>
	public static T AddFilled<T>(GameObject go) where T : Component
	{
		bool active = go.activeSelf;
		go.SetActive(false);
		T component = go.AddComponent<T>();
		EngineHost.FillPlaceholders(component);
		go.SetActive(active);
		return component;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	public static QnElement Element(GameObject parent, string name)
	{
		return AddFilled<QnElement>(Child(parent, name));
	}

	public static void Camera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0f, 0f, -10f);
	}

	/// <summary>
	/// The splash scene: camera, the splash script with its elements and the (inactive) HUD,
	/// the Play button wired to StartGame.
	/// </summary>
	public static SceneSplashScreen BuildSplash()
	{
		Camera();
		GameObject root = new GameObject(SPLASH);
		GameObject hud = Child(root, "hud");
		hud.SetActive(false);
		BuildHud(hud);

		root.SetActive(false);
		SceneSplashScreen splash = root.AddComponent<SceneSplashScreen>();
		splash.hudObject = hud;
		EngineHost.FillPlaceholders(splash);
		splash.btnPlay.gameObject.AddComponent<QnEvent>().PointerUpAction = splash.StartGame;
		// The menu buttons start transparent; the splash fades them in.
		foreach (QnElement button in new[] { splash.btnPlay, splash.btnSettings, splash.btnExit, splash.btnFacebook })
		{
			button.Hide(0f, false);
		}
		root.SetActive(true);
		return splash;
	}

	/// <summary>
	/// The HUD: QnHudController with placeholders, the arrays it indexes given blank entries.
	/// </summary>
	public static QnHudController BuildHud(GameObject hud)
	{
		// Below the HUD's root: the magnet's collider is moved up beside the controller.
		QnHudController controller = Child(hud, "canvas").AddComponent<QnHudController>();
		// The flyaway pool is every child of its holder, so the holder gets no placeholders.
		controller._hoFlyawayHolder = Child(hud, "_hoFlyawayHolder").AddComponent<QnElement>();
		EngineHost.FillPlaceholders(controller);
		controller._hoItems = new TMPro.TextMeshProUGUI[4];
		controller._hoSilItems = new QnElement[4];
		controller._ho = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// A slot animates its item name and silhouette (their parent's animator).
			controller._ho[i] = Child(hud, "ho_" + i);
			controller._ho[i].AddComponent<Animator>();
			controller._ho[i].transform.position = new Vector3(660f + 200f * i, 60f, 0f);
			controller._hoItems[i] = Child(controller._ho[i], "ho_item_" + i).AddComponent<TMPro.TextMeshProUGUI>();
			controller._hoSilItems[i] = Element(controller._ho[i], "ho_sil_item_" + i);
			// A flyaway: its particles, a trail and a burst.
			GameObject flyaway = Child(controller._hoFlyawayHolder.gameObject, "flyaway_" + i);
			flyaway.AddComponent<ParticleSystem>();
			Child(flyaway, "trail").AddComponent<ParticleSystem>();
			Child(flyaway, "burst").AddComponent<ParticleSystem>();
		}
		// The location panel and the score dialog lie deeper than placeholders go.
		QnLocationInfo locationInfo = controller._hoSearch._qnLocationInfo;
		EngineHost.FillPlaceholders(locationInfo);
		locationInfo.stars = new QnElement[QnGlobals.STARS_PER_LOCATION];
		for (int i = 0; i < locationInfo.stars.Length; i++)
		{
			locationInfo.stars[i] = Element(locationInfo.gameObject, "star_" + i);
		}
		locationInfo.playButton.gameObject.AddComponent<QnEvent>();
		EngineHost.FillPlaceholders(controller._hoScoreInfo._qnHoScoreInfo);
		Child(hud, "magnet_hud").AddComponent<QnEvent>();
		// A settings toggle's button changes its setting.
		controller._musicToggle.gameObject.AddComponent<QnEvent>().PointerUpAction = controller.ToggleMusic;
		controller._sfxToggle.gameObject.AddComponent<QnEvent>().PointerUpAction = controller.ToggleSFX;
		controller._cellularDataToggle.gameObject.AddComponent<QnEvent>().PointerUpAction = controller.ToggleCellularData;
		controller._hint.gameObject.AddComponent<QnElement>();
		// Overlays of a round start hidden.
		foreach (QnElement overlay in new[] { controller._scrambleTutorial, controller._hoPausedMenu, controller._hintMarker, controller._hint._hintGlow, controller._tutorialCircles, controller._tutorialArrow, controller._tutorialBox, controller._tutorialBoxLarge, controller._hoMagnetTutorial, controller.skipTutorialButton, controller._hoBarHolder })
		{
			overlay.Hide(0f, true);
		}
		controller._mainMenu = new GameObject[] { Child(hud, "main_menu_0") };
		// The one reward view: the daily reward dialog holds it; the reward window and the shared-chapter reward show it too.
		AddFilled<QnReward>(Child(controller._dailyReward.gameObject, "reward"))._rewards = new Sprite[4];
		controller._objectiveIcons = new Sprite[5];
		controller._spendTypeImages = new Sprite[3];
		controller._outOfHelpImages = new Sprite[2];
		controller._videoClips = new VideoClip[20];
		for (int i = 0; i < controller._videoClips.Length; i++)
		{
			controller._videoClips[i] = new VideoClip("ep" + (i + 1), EngineHost.ClipLength);
		}
		controller._videoPlayer.gameObject.AddComponent<UnityEngine.UI.RawImage>();
		controller._objectives.objectives = new QnElement[3];
		for (int i = 0; i < 3; i++)
		{
			// A slot is its own button and objective, as QnObjective.Start expects.
			QnElement slot = Element(controller._objectives.gameObject, "objective_" + i);
			slot.gameObject.AddComponent<QnEvent>();
			slot._qnObjective = AddFilled<QnObjective>(slot.gameObject);
			controller._objectives.objectives[i] = slot;
		}
		return controller;
	}

	/// <summary>
	/// A map scene: its root object named like the scene, the scene script with its gameplay and
	/// one location marker per location of the chapter.
	/// </summary>
	public static T BuildMap<T>(string sceneName, QnGameplay gameplay) where T : TSceneCode
	{
		Camera();
		GameObject root = new GameObject(sceneName);
		root.SetActive(false);
		T script = root.AddComponent<T>();
		script.sceneType = TSceneCode.SceneType.MAP;
		script.gameplay = gameplay;
		script.chapterDialogs = new QnDialog[] { new QnDialog { name = "intro", lines = new[] { "chapter_01" } } };
		int chapter = int.Parse(sceneName.Substring(0, 2));
		foreach (string location in ChapterBundles(chapter))
		{
			if (location.StartsWith(sceneName.Substring(0, 3)) && location != sceneName)
			{
				QnElement marker = Element(root, "location_" + location);
				QnLocation qnLocation = marker.gameObject.AddComponent<QnLocation>();
				qnLocation.locationName = location;
				qnLocation.actualLocationName = location;
				qnLocation.energyCost = 10;
			}
		}
		root.SetActive(true);
		return script;
	}

	/// <summary>
	/// Chapter 1's script: a dialog, then its first location unlocks, then a clue to find there.
	/// </summary>
	public static QnGameplay CastleGameplay()
	{
		QnGameplay gameplay = new QnGameplay();
		gameplay.actions = new List<QnGameAction>
		{
			Action(QnGameAction.QnGameActionType.DIALOG, "intro", "1"),
			Action(QnGameAction.QnGameActionType.LOCATION_UNLOCK, "01_01_front_of_the_house", "2"),
			Action(QnGameAction.QnGameActionType.OBJECTIVE, "find_key", "3"),
			Action(QnGameAction.QnGameActionType.CHAPTER_END, "end", "4"),
		};
		gameplay.objectives = new ObjectivesData();
		gameplay.objectives.objectives = new List<Objective>
		{
			new Objective { name = "find_key", type = Objective.ObjectiveType.CLUE, location = "01_01_front_of_the_house", item = "key", starCount = 1 },
		};
		gameplay.nextChapterTime = 3600;
		gameplay.nextChapterCost = 50;
		return gameplay;
	}

	private static QnGameAction Action(QnGameAction.QnGameActionType type, string name, string id)
	{
		QnGameAction action = new QnGameAction(type, name);
		action.id = id;
		return action;
	}
}
