/*
 * Covers the tangram photo minigame, chapter asset bundle preloading, cloud saves and the splash
 * logo, the buy screen, the camera letterbox, and small helpers such as the debug logger, area
 * info and event attributes. Bucket contents are written as files under the S3 client's service
 * folder. Scenes are built by hand: BuildTangram and BuildBuyScreen assemble objects from Part,
 * and Outlines builds the photo prefab that the tangram takes its layout from. OpenTangram boots,
 * registers scenes and calls StartTangram, which either schedules a MINIGAME action or starts the
 * chapter's photo puzzle objective, then waits until the first piece has a sprite.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PuzzleServiceTests : GameTest
{
	private const string MG = "00_02_mg_tangram";
	private const string BUY = "00_00_ui_buy_screen";
	private const string MARINA = "02_00_marina_map";

	/// <summary>
	/// Each part gets a SpriteRenderer, a QnEvent and a QnElement on a new child at the given world
	/// position.
	/// </summary>
	private static QnElement Part(GameObject parent, string name, float x, float y)
	{
		GameObject go = GameHost.Child(parent, name);
		go.transform.position = new Vector3(x, y, 0f);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<QnEvent>();
		return go.AddComponent<QnElement>();
	}

	private static void BuildTangram()
	{
		GameHost.Camera();
		GameObject root = new GameObject(MG);
		// Kept inactive until the pieces and targets are assigned, so the scene script wakes up
		// with the arrays already filled.
		root.SetActive(false);
		SceneMgTangram mg = root.AddComponent<SceneMgTangram>();
		mg.sceneType = TSceneCode.SceneType.MG;
		foreach (string name in new[] { "photo_holder", "bg", "bg_phonebook", "skip_button", "ps_holder" })
		{
			Part(root, name, 0f, 0f);
		}
		mg.pieces = new QnElement[6];
		mg.targets = new QnElement[6];
		// Six pieces line up at x = -5, -3, -1, 1, 3, 5 below the middle, each with a collider
		// child that holds TangramPhoto; the six targets start stacked at (0, 4), tagged p01 to
		// p06, and are expected to take their real places from the outlines.
		for (int i = 0; i < 6; i++)
		{
			string n = (i + 1).ToString("D2");
			mg.pieces[i] = Part(root, "photo_" + n, 2f * i - 5f, -2.5f);
			GameObject hit = GameHost.Child(mg.pieces[i].gameObject, "hit");
			hit.transform.position = mg.pieces[i].transform.position;
			hit.AddComponent<BoxCollider2D>();
			hit.AddComponent<TangramPhoto>();
			mg.targets[i] = Part(root, "target_" + n, 0f, 4f);
			mg.targets[i].gameObject.tag = "p" + n;
			mg.targets[i].gameObject.AddComponent<BoxCollider2D>();
		}
		root.SetActive(true);
	}

	// The photo's prefab: one outline a piece, each with its own sprite and place, after a frame
	// that is no element.
	private static GameObject Outlines(string photo)
	{
		GameObject prefab = new GameObject("t_" + photo);
		GameHost.Child(prefab, "frame").AddComponent<SpriteRenderer>();
		// Outline i sits at x = 1.5i - 5.5, which puts the first at -4 and the sixth at 3.5, all
		// at y 1.5.
		for (int i = 1; i <= 6; i++)
		{
			QnElement outline = Part(prefab, photo + "_" + i.ToString("D2"), 1.5f * i - 5.5f, 1.5f);
			outline.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
		}
		return prefab;
	}

	/// <summary>Boots into chapter 1 and opens the puzzle: from a MINIGAME action with its
	/// parameters, or, without any, as the finished chapter's photo puzzle objective.</summary>
	private SceneMgTangram OpenTangram(params string[] parameters)
	{
		Boot();
		Globals.CurrentChapter = 1;
		// The main menu is a bare camera scene, because the finished photo puzzle is expected to
		// go there.
		EngineHost.RegisterScene(MG, BuildTangram);
		EngineHost.RegisterScene(GameHost.MAIN_MENU, GameHost.Camera);
		return StartTangram(parameters);
	}

	private static SceneMgTangram StartTangram(params string[] parameters)
	{
		// Without parameters the photo defaults to ch1.
		string photo = parameters.Length > 0 ? parameters[0] : "ch1";
		EngineHost.RegisterPrefab("t_" + photo, () => Outlines(photo));
		if (parameters.Length > 0)
		{
			// The action is scheduled on the castle map with id 1, so finishing the minigame
			// should send that map on to its next action.
			QnGameAction action = new QnGameAction(QnGameAction.QnGameActionType.MINIGAME, MG);
			action.id = "1";
			action.parameters.AddRange(parameters);
			Globals.ScheduleAction(GameHost.CASTLE_MAP, action);
			Game.SwitchScene(MG);
		}
		else
		{
			// Starting the photo_puzzle objective is what opens the puzzle here, with no scene
			// switch from the test.
			Globals.AddObjective("photo_puzzle", 6, 0, 0, Objective.ObjectiveType.PHOTO_PUZZLE, -1);
			Globals.SetNewChapterCountdown(3600, 50);
			Globals.StartObjective("photo_puzzle");
		}
		SceneMgTangram mg = null;
		// The assignment inside the condition keeps the found scene; setup counts as done once
		// piece 0 has a sprite copied from an outline.
		Assert.True(EngineHost.RunUntil(() => (mg = Object.FindObjectOfType<SceneMgTangram>()) != null
			&& mg.pieces[0]._spriteRenderer.sprite != null, 10f), "puzzle set up");
		return mg;
	}

	private static void Drag(QnElement piece, float x, float y)
	{
		// The event data carries no position; the drag target goes in through the mouse position,
		// converted from world to screen by the main camera, before the drag event fires.
		PointerEventData e = new PointerEventData();
		ExecuteEvents.Execute(piece.gameObject, e, ExecuteEvents.pointerDownHandler);
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f)));
		ExecuteEvents.Execute(piece.gameObject, e, ExecuteEvents.dragHandler);
		EngineHost.RunFor(0.3f);
		ExecuteEvents.Execute(piece.gameObject, e, ExecuteEvents.pointerUpHandler);
		EngineHost.RunFor(0.3f);
	}

	private static void DropOnTarget(SceneMgTangram mg, int piece, int target)
	{
		// Drops 0.2 to the right of and 0.2 below the target's centre, so a snap to the exact
		// target position can be seen.
		Vector3 place = mg.targets[target].transform.position;
		Drag(mg.pieces[piece], place.x + 0.2f, place.y - 0.2f);
	}

	[Fact]
	public void TangramPlacesPiecesSnapsDropsAndSignalsTheCaseMap()
	{
		// Photo ch1 with 2 pieces: pieces and targets 1 and 2 take the sprites of outlines 1 and
		// 2, the targets also take their places, and the other four stay inactive.
		SceneMgTangram mg = OpenTangram("ch1", "2");

		for (int i = 0; i < 2; i++)
		{
			QnElement outline = mg.Element("ch1_0" + (i + 1));
			Assert.Same(outline._spriteRenderer.sprite, mg.pieces[i]._spriteRenderer.sprite);
			Assert.Same(outline._spriteRenderer.sprite, mg.targets[i]._spriteRenderer.sprite);
			Assert.Equal(outline.transform.position.x, mg.targets[i].transform.position.x, 3);
			Assert.Equal(outline.transform.position.y, mg.targets[i].transform.position.y, 3);
		}
		Assert.All(mg.pieces.Skip(2).Concat(mg.targets.Skip(2)), p => Assert.False(p.gameObject.activeSelf));

		// A drop away from every target, at (-8, 4.5), is expected to leave piece 0 at (-5, 3)
		// with its target still shown.
		Drag(mg.pieces[0], -8f, 4.5f);
		Assert.Equal(-5f, mg.pieces[0].transform.position.x, 3);
		Assert.Equal(3f, mg.pieces[0].transform.position.y, 3);
		Assert.True(mg.targets[0].gameObject.activeSelf);

		// On its own target the piece snaps to the target's position and the target hides.
		DropOnTarget(mg, 0, 0);
		Assert.Equal(mg.targets[0].transform.position.x, mg.pieces[0].transform.position.x, 3);
		Assert.Equal(mg.targets[0].transform.position.y, mg.pieces[0].transform.position.y, 3);
		Assert.False(mg.targets[0].gameObject.activeSelf);

		// Placing the second of the two pieces ends the minigame: the castle map returns and one
		// minigame counts as completed.
		DropOnTarget(mg, 1, 1);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.CASTLE_MAP, 10f));
		EngineHost.RunFor(0.5f);
		Assert.Equal(1, Globals.mgsCompleted);
		// The case map got OnActionComplete and went on with the action after the minigame.
		Assert.Equal("01_01_front_of_the_house", Globals.pendingActions[GameHost.CASTLE_MAP].name);

		// Another photo in the same scene opens as the scene lays it out.
		File.WriteAllBytes(Path.Combine(EngineHost.StreamingAssetsPath, "StandaloneWindows", "mg_tangram_ch2"), new byte[0]);
		mg = StartTangram("ch2", "3");
		// With 3 pieces the first three pieces and targets are active, and target 3 sits at
		// outline ch2_03.
		Assert.All(mg.pieces.Take(3).Concat(mg.targets.Take(3)), p => Assert.True(p.gameObject.activeSelf));
		Assert.Equal(mg.Element("ch2_03").transform.position.x, mg.targets[2].transform.position.x, 3);
	}

	[Fact]
	public void FinishedChapterPuzzleIsMarkedCompleteAndGoesToTheMenu()
	{
		SceneMgTangram mg = OpenTangram();
		// The photo puzzle objective hides the skip button, so all six pieces must be placed.
		Assert.False(mg.Element("skip_button").gameObject.activeSelf);

		for (int i = 0; i < 6; i++)
		{
			DropOnTarget(mg, i, i);
		}

		// Completion is recorded for chapter 1 and the menu follows, while mgsCompleted stays 0,
		// unlike on the MINIGAME route.
		Assert.True(Globals.photoPuzzleComplete[1]);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.MAIN_MENU, 10f));
		Assert.Equal(0, Globals.mgsCompleted);
	}

	[Fact]
	public void WrongTargetDoesNotCountAndSkipAsksFirst()
	{
		SceneMgTangram mg = OpenTangram("ch1", "2");

		// Piece 0 on target 1 leaves that target shown; piece 1 then fills it, yet with one of the
		// two pieces unplaced the scene is still open 4 s later.
		DropOnTarget(mg, 0, 1);
		Assert.True(mg.targets[1].gameObject.activeSelf);
		DropOnTarget(mg, 1, 1);
		EngineHost.RunFor(4f);
		Assert.Equal(MG, ActiveScene);

		// Skip asks first: No closes the question and stays, and Yes leaves for the castle map.
		EngineHost.Click(mg.Element("skip_button").gameObject);
		Assert.True(Hud._questionDialog.IsVisible());
		EngineHost.Click(Hud._questionDialogNo._event.gameObject);
		EngineHost.RunFor(1f);
		Assert.False(Hud._questionDialog.IsVisible());
		Assert.Equal(MG, ActiveScene);

		EngineHost.Click(mg.Element("skip_button").gameObject);
		EngineHost.Click(Hud._questionDialogYes._event.gameObject);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.CASTLE_MAP, 10f));
	}

	[Theory]
	[InlineData("ch1", "bg")]
	[InlineData("ch4_loc5_mayor", "bg_phonebook")]
	public void PhotoPicksItsBackground(string photo, string shown)
	{
		// An empty bundle file named for the photo is shipped first; exactly one background shows,
		// and only ch4_loc5_mayor is expected to get the phonebook one.
		File.WriteAllBytes(Path.Combine(EngineHost.StreamingAssetsPath, "StandaloneWindows", "mg_tangram_" + photo), new byte[0]);
		SceneMgTangram mg = OpenTangram(photo, "1");

		Assert.Equal(new[] { shown }, new[] { "bg", "bg_phonebook" }.Where(n => mg.Element(n).gameObject.activeSelf));
	}

	private static string MarinaBundle(int i)
	{
		// Path of the i-th chapter 2 bundle under the Windows streaming assets folder.
		return Path.Combine(EngineHost.StreamingAssetsPath, "StandaloneWindows", GameHost.ChapterBundles(2)[i]);
	}

	/// <summary>
	/// Ships every chapter 2 bundle as an empty file except the one at index missing (-1 skips
	/// none), clears the log so only this switch's loads appear, and starts the switch.
	/// </summary>
	private string[] ShipMarina(int missing = -1)
	{
		Boot();
		string[] bundles = GameHost.ChapterBundles(2);
		for (int i = 0; i < bundles.Length; i++)
		{
			if (i != missing)
			{
				File.WriteAllBytes(MarinaBundle(i), new byte[0]);
			}
		}
		EngineHost.RegisterScene(MARINA, GameHost.Camera);
		Log.Clear();
		Game.SwitchScene(MARINA);
		return bundles;
	}

	[Fact]
	public void ChapterSwitchPreloadsEveryUncachedBundleAndStepsTheBarOnceMore()
	{
		// The Windows player looks its cache up under the path it caches from, too.
		EngineHost.Platform = RuntimePlatform.WindowsPlayer;
		string[] bundles = ShipMarina();

		Assert.True(EngineHost.RunUntil(() => ActiveScene == MARINA, 20f));
		Assert.True(Game.ChapterPreloadOk);
		// Bundles that chapter 1 shares stay cached from the boot.
		Assert.Equal(bundles.Except(GameHost.ChapterBundles(1)), Log.Where(l => l.StartsWith("www.assetBundle: ")).Select(l => l.Split(' ')[1]));
		// Stepped bundles.Length + 1 times out of bundles.Length + 1.
		Assert.Equal(1f, Hud._loadingBarFill._image.fillAmount, 3);
	}

	[Fact]
	public void MissingBundleFlagsTheInterruptionAndRetryLoadsTheChapter()
	{
		// Bundle 3 is left out, so after 3 s loading is flagged as interrupted, the scene has not
		// switched, and a Retry dialog is up.
		ShipMarina(3);
		EngineHost.RunFor(3f);

		Assert.True(Globals.assetLoadingInterrupted);
		Assert.False(Game.ChapterPreloadOk);
		Assert.NotEqual(MARINA, ActiveScene);
		Assert.True(Hud._notifyDialog.IsVisible());
		Assert.Equal("Retry", Hud._notifyDialogButtonText._textMeshProUgui.text);

		// Once the bundle is shipped, Retry restarts the bar at 0 and fills it on the second
		// attempt, clearing the interrupted flag.
		File.WriteAllBytes(MarinaBundle(3), new byte[0]);
		EngineHost.Click(Hud._notifyDialogButton._event.gameObject);
		Assert.Equal(0f, Hud._loadingBarFill._image.fillAmount);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == MARINA, 20f));
		Assert.Equal(1f, Hud._loadingBarFill._image.fillAmount, 3);
		Assert.True(Game.ChapterPreloadOk);
		Assert.False(Globals.assetLoadingInterrupted);
	}

	private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 64, 0, 0, 0, 32 };

	/// <summary>
	/// Creates the folder for a key under the bucket in the S3 client's service folder and returns
	/// its path.
	/// </summary>
	private static string Bucket(params string[] key)
	{
		string folder = Path.Combine(Amazon.S3.AmazonS3Client.ServiceFolder, "hiddeninvestigation", Path.Combine(key));
		Directory.CreateDirectory(folder);
		return folder;
	}

	/// <summary>
	/// Runs the logo coroutine on the controller and waits up to 5 s for its callback; the result
	/// is whatever texture, or null, the callback got.
	/// </summary>
	private static Texture2D RetrieveLogo()
	{
		Texture2D logo = null;
		bool done = false;
		AmazonS3Controller s3 = AmazonS3Controller.Instance;
		s3.StartCoroutine(s3._RetrieveLogo(t => { logo = t; done = true; }));
		Assert.True(EngineHost.RunUntil(() => done, 5f));
		return logo;
	}

	[Fact]
	public void CloudSavesAreListedDownloadedUploadedDeletedButThePurchaseAndTheSplashFetched()
	{
		Boot();
		// The cloud profile folder and the local save folder for the same profile name.
		string cloud = Bucket("FacebookSaves", "HI1", "Player");
		string local = Path.Combine(EngineHost.PersistentDataPath, "Player");
		File.WriteAllBytes(Path.Combine(cloud, "GAMEGLOBALS.bgs"), new byte[] { 1, 2, 3 });
		File.WriteAllBytes(Path.Combine(cloud, "purchasedFullGame.bgs"), new byte[] { 9 });
		// Another profile whose name starts with this one's is left alone.
		string other = Path.Combine(Bucket("FacebookSaves", "HI1", "Player2"), "01_00_castle_map.bgs");
		File.WriteAllBytes(other, new byte[] { 5 });
		AmazonS3Controller s3 = AmazonS3Controller.Instance;

		// Listing downloads GAMEGLOBALS into the local profile but not the purchase file, so
		// fullGamePurchased stays false, and marks the splash screen's save check as done.
		s3.ListAllSaves();
		EngineHost.RunFor(0.5f);
		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(local, "GAMEGLOBALS.bgs")));
		Assert.False(File.Exists(Path.Combine(local, "purchasedFullGame.bgs")));
		Assert.False(Globals.fullGamePurchased);
		Assert.True(SceneSplashScreen.amazonCheckedForSaves);

		// A listed save that is gone by the time it is fetched is skipped.
		File.WriteAllBytes(Path.Combine(cloud, "APPGLOBALS.bgs"), new byte[] { 6 });
		// The file is deleted after the listing but before the half second in which it would be
		// fetched.
		s3.ListAllSaves();
		File.Delete(Path.Combine(cloud, "APPGLOBALS.bgs"));
		EngineHost.RunFor(0.5f);
		Assert.False(Logged("Exception"));

		string upload = Path.Combine(Root, "APPGLOBALS.bgs");
		File.WriteAllBytes(upload, new byte[] { 7 });
		// Upload copies the local file to the profile's key under the same name.
		s3.UploadSave("Player", upload, "APPGLOBALS.bgs");
		EngineHost.RunFor(0.5f);
		Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(Path.Combine(cloud, "APPGLOBALS.bgs")));

		// Deleting clears the profile's cloud saves except purchasedFullGame.bgs.
		s3.DeleteAmazonSaves();
		EngineHost.RunFor(0.5f);
		Assert.Equal(new[] { "purchasedFullGame.bgs" }, Directory.GetFiles(cloud).Select(Path.GetFileName));
		Assert.True(File.Exists(other));

		// The image goes into both the bucket and the web folder, and the logo comes back 64 by
		// 32.
		File.WriteAllBytes(Path.Combine(Bucket("SplashScreen", "HI1"), "SplashImage.png"), Png);
		string web = Path.Combine(EngineHost.WebFolder, "assets.example", "SplashScreen", "HI1");
		Directory.CreateDirectory(web);
		File.WriteAllBytes(Path.Combine(web, "SplashImage.png"), Png);
		Texture2D logo = RetrieveLogo();
		Assert.Equal(64, logo.width);
		Assert.Equal(32, logo.height);
	}

	[Fact]
	public void SplashImageMissingFromTheCloudGivesNoTexture()
	{
		// Here only the web folder has the image, and without the bucket object no texture comes
		// back.
		Boot();
		string web = Path.Combine(EngineHost.WebFolder, "assets.example", "SplashScreen", "HI1");
		Directory.CreateDirectory(web);
		File.WriteAllBytes(Path.Combine(web, "SplashImage.png"), Png);

		Assert.Null(RetrieveLogo());
	}

	private static void BuildBuyScreen()
	{
		GameHost.Camera();
		GameObject root = new GameObject(BUY);
		// Kept inactive while the images and button actions are wired, so the screen starts with
		// them set.
		root.SetActive(false);
		SceneUiBuyScreen buy = root.AddComponent<SceneUiBuyScreen>();
		buy.game1Image = Part(root, "game1_image", 0f, 0f);
		buy.game2Image = Part(root, "game2_image", 0f, 0f);
		buy.game3Image = Part(root, "game3_image", 0f, 0f);
		// Button releases call UnlockGame and ReturnToMainScreen directly.
		Part(root, "unlock_button", 0f, -3f).GetComponent<QnEvent>().PointerUpAction = buy.UnlockGame;
		Part(root, "back_button", -6f, 4f).GetComponent<QnEvent>().PointerUpAction = buy.ReturnToMainScreen;
		root.SetActive(true);
	}

	[Fact]
	public void BuyScreenShowsTheCoverAndOnlyAPaidPurchaseUnlocks()
	{
		Boot();
		EngineHost.RegisterScene(BUY, BuildBuyScreen);
		EngineHost.RegisterScene(GameHost.MAIN_MENU, GameHost.Camera);
		// The purchase button is shown before buying.
		Assert.True(Hud.purchaseFullGameButton.IsVisible());

		Hud.ShowPurchaseFullGameScreen();
		Assert.True(EngineHost.RunUntil(() => ActiveScene == BUY, 5f));
		EngineHost.RunFor(0.5f);
		SceneUiBuyScreen buy = Object.FindObjectOfType<SceneUiBuyScreen>();
		// A game 1 boot shows only the first cover.
		Assert.True(buy.game1Image.IsVisible());
		Assert.False(buy.game2Image.IsVisible() || buy.game3Image.IsVisible());

		GameObject unlock = GameObject.Find("unlock_button");
		// An unlock with no paid answer from the store buys nothing; after AnswerPaidForTest the
		// same tap sets fullGamePurchased and hides the purchase button.
		EngineHost.Click(unlock);
		Assert.False(Globals.fullGamePurchased);
		Assert.True(Hud.purchaseFullGameButton.IsVisible());

		Store.FullGameStore.AnswerPaidForTest();
		EngineHost.Click(unlock);
		Assert.True(Globals.fullGamePurchased);
		Assert.False(Hud.purchaseFullGameButton.IsVisible());

		EngineHost.Click(GameObject.Find("back_button"));
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.MAIN_MENU, 5f));
	}

	[Theory]
	[InlineData(1024, 768, 0.125f, 0.75f)]
	[InlineData(1920, 1080, 0f, 1f)]
	public void NarrowWindowsGetALetterboxFor16To9(int width, int height, float y, float h)
	{
		// A 1024x768 window is 4:3; a 16:9 view at full width is 576 px tall, 0.75 of 768, centred
		// with 0.125 above and below. A 1920x1080 window is already 16:9 and keeps the full rect.
		EngineHost.ScreenWidth = width;
		EngineHost.ScreenHeight = height;
		try
		{
			GameHost.Camera();
			Rect rect = Camera.main.gameObject.AddComponent<ResizeCameraResolution>().GetComponent<Camera>().rect;
			Assert.Equal(new[] { 0f, y, 1f, h }, new[] { rect.x, rect.y, rect.width, rect.height }, new Near());
		}
		finally
		{
			// Restores the default size so later tests see 1920x1080.
			EngineHost.ScreenWidth = 1920;
			EngineHost.ScreenHeight = 1080;
		}
	}

	/// <summary>
	/// Floats count as equal within 1e-4; GetHashCode returns one value for all floats, because a
	/// tolerance compare is not transitive and any other hash could separate values it calls equal.
	/// </summary>
	private class Near : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals(float a, float b) => System.Math.Abs(a - b) < 1e-4f;
		public int GetHashCode(float f) => 0;
	}

	/// <summary>
	/// Empty method that only carries the attributes the logger test reads back by reflection.
	/// </summary>
	[OnKeyEvent(KeyCode.A)]
	[OnKeyEvent(KeyCode.Escape)]
	[OnVideoCompleted("intro")]
	[OnVideoCompleted("outro")]
	private void Tagged()
	{
	}

	[Fact]
	public void LoggerKeepsRecentLinesAreaInfoNamesAnimationsAndTagsKeepTheirValues()
	{
		GameObject go = new GameObject("log");
		TMPro.TextMeshProUGUI text = go.AddComponent<TMPro.TextMeshProUGUI>();
		go.AddComponent<DebugLogger>();
		// Six lines are shown, each after a newline; the seventh is expected to start the text
		// over, so only l7 and l8 remain.
		for (int i = 1; i <= 6; i++)
		{
			DebugLogger.Instance.Log("l" + i);
		}
		Assert.Equal("\nl1\nl2\nl3\nl4\nl5\nl6", text.text);
		DebugLogger.Instance.Log("l7");
		DebugLogger.Instance.Log("l8");
		Assert.Equal("\nl7\nl8", text.text);

		// The first area info is destroyed and a frame is run so the destroy takes effect; the new
		// one must then be Instance.
		Object.Destroy(new GameObject("area").AddComponent<QnAreaInfo>().gameObject);
		EngineHost.Frame();
		QnAreaInfo area = new GameObject("area").AddComponent<QnAreaInfo>();
		Assert.Same(area, QnAreaInfo.Instance);
		// The defaults are ed_walk forward and backward, ed_idle and ed_turn; with no turn
		// animations left, the turn name is null.
		Assert.Equal(new[] { "ed_walk", "ed_walk", "ed_idle", "ed_turn" },
			new[] { area.GetForwardAnimation(), area.GetBackwardAnimation(), area.GetIdleAnimation(), area.GetTurnAnimation() });
		area.TurnAnimations.Clear();
		Assert.Null(area.GetTurnAnimation());

		MethodInfo tagged = typeof(PuzzleServiceTests).GetMethod(nameof(Tagged), BindingFlags.NonPublic | BindingFlags.Instance);
		// Reflection returns attributes in no fixed order, so both lists are sorted; in KeyCode,
		// Escape (27) sorts before A (97).
		Assert.Equal(new[] { KeyCode.Escape, KeyCode.A }, tagged.GetCustomAttributes<OnKeyEventAttribute>().Select(a => a.GetKeyCode()).OrderBy(k => k));
		Assert.Equal(new[] { "intro", "outro" }, tagged.GetCustomAttributes<OnVideoCompleted>().Select(a => a.GetVideoObjectName()).OrderBy(n => n));
	}
}
