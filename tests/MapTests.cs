/*
 * Drives the case map (the main menu) and the castle chapter map through a hosted engine loop, and
 * checks their state after simulated clicks, drags, pinches, key presses and timed waits. Scenes
 * are built by registration callbacks. RegisterCastle puts in a castle map run by a chosen scene
 * script and an edited gameplay, plus a bare minigame scene that EndMinigame finishes by hand.
 * Most tests follow the same order: boot or play into a scene, wait a fixed time or until a
 * condition holds, act, then assert on the shared Globals, Hud and Game state. The waits after
 * each step give animations and scene switches the frames they need before the next assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class MapTests : GameTest
{
	/// <summary>
	/// Scene name shared by the minigame scene that RegisterCastle builds and by the MINIGAME and
	/// objective actions that open it.
	/// </summary>
	private const string MG = "mg_shooting_mike";
	/// <summary>
	/// Scene the end of a game's last chapter is expected to switch to; only the test that needs it
	/// registers it.
	/// </summary>
	private const string ToBeContinued = "00_00_to be continued_screen";

	/// <summary>
	/// Each action gets its integer id as a string, the form that StartAction and Signal take.
	/// </summary>
	private static QnGameAction Act(QnGameAction.QnGameActionType type, string name, int id)
	{
		return new QnGameAction(type, name) { id = id.ToString() };
	}

	/// <summary>
	/// The castle map of script T with the castle's gameplay as changed, a "talk" dialog and the
	/// minigame scene MG.
	/// </summary>
	private static void RegisterCastle<T>(Action<QnGameplay> change) where T : TSceneCode
	{
		// The change is applied before BuildMap, so the map is built from the edited gameplay and
		// not the stock one.
		EngineHost.RegisterScene(GameHost.CASTLE_MAP, () =>
		{
			QnGameplay gameplay = GameHost.CastleGameplay();
			change(gameplay);
			T map = GameHost.BuildMap<T>(GameHost.CASTLE_MAP, gameplay);
			// Keeps the first chapter dialog and adds "talk" as the second; a later test's
			// DIALOGUE objective named "talk" is expected to show this dialog's chapter_02 text.
			map.chapterDialogs = new[] { map.chapterDialogs[0], new QnDialog { name = "talk", lines = new[] { "chapter_02" } } };
		});
		EngineHost.RegisterScene(MG, () =>
		{
			GameHost.Camera();
			GameObject root = new GameObject(MG);
			// Activation is held off until sceneType is set, because Unity runs Awake on an
			// inactive object's components only when the object becomes active; the component
			// therefore starts already marked as a minigame.
			root.SetActive(false);
			root.AddComponent<TSceneCode>().sceneType = TSceneCode.SceneType.MG;
			root.SetActive(true);
		});
	}

	private static void EndMinigame()
	{
		// Waits up to 5 s for the minigame scene, then 0.5 s more so it has started before OnMgEnd
		// is called on it; the second pair of waits does the same for the return to the castle
		// map.
		Assert.True(EngineHost.RunUntil(() => ActiveScene == MG, 5f));
		EngineHost.RunFor(0.5f);
		Object.FindObjectOfType<TSceneCode>().OnMgEnd();
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.CASTLE_MAP, 5f));
		EngineHost.RunFor(0.5f);
	}

	/// <summary>Plays into the castle map until its cutscene has ended and its first dialog is up.</summary>
	private void PlayPastCutscene()
	{
		PlayInto(GameHost.CASTLE_MAP);
		// Waiting one full clip length lets the intro video end on its own, after which the first
		// dialog is expected to be up.
		EngineHost.RunFor(EngineHost.ClipLength);
	}

	private static void CloseDialog()
	{
		// Clicks the notify dialog's button, then gives the click half a second to take effect.
		EngineHost.Click(Hud._notifyDialogButton._event.gameObject);
		EngineHost.RunFor(0.5f);
	}

	private static SceneMainMenu OpenMainMenu()
	{
		// The menu is looked up only after the switch and half a second of frames, so its cases
		// are set up when the tests read them.
		Game.SwitchScene(GameHost.MAIN_MENU);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.MAIN_MENU, 10f));
		EngineHost.RunFor(0.5f);
		return Object.FindObjectOfType<SceneMainMenu>();
	}

	[Fact]
	public void CaseMapUnlocksReachedCasesAndOpensTheTappedOne()
	{
		Boot();
		// Supplies the thumbnail sprite, named "ch1", that the popup is expected to show for
		// chapter 1.
		AddImageResource("_chapter_thumbnails/ch1");
		// Chapter 1 is current and chapter 2 is the last one reached, so case 2 should be unlocked
		// and case 3 locked.
		Globals.CurrentChapter = 1;
		Globals.LastChapter = 2;
		SceneMainMenu menu = OpenMainMenu();
		QnCase first = menu.Element("case_01")._qnCase;

		Assert.Equal(QnCase.CaseState.UNLOCKED, menu.Element("case_02")._qnCase.currentState);
		Assert.Equal(QnCase.CaseState.LOCKED, menu.Element("case_03")._qnCase.currentState);
		// A tap on a locked case must not open the popup.
		EngineHost.Click(menu.Element("case_03").gameObject);
		Assert.False(menu.popup.IsVisible());
		Assert.False(menu.Element("hatching_01").IsVisible());
		Assert.True(menu.Element("hatching_02").IsVisible());
		// The furthest unlocked case sits at a fixed map spot, and the holder must start already
		// inside its clamp.
		Vector3 last = menu.Element("case_02").transform.position;
		Assert.Equal(new Vector2(-11.64f, 7.46f), new Vector2(last.x, last.y));
		Transform holder = menu.holder.transform;
		Assert.Equal(menu.holder.ClampPosition(holder.position), holder.position);
		// Presses at the screen centre and drags 8640 px to the right, far past the map's edge, so
		// the holder should stop at its clamp.
		PointerEventData drag = new PointerEventData { position = new Vector2(960f, 540f) };
		ExecuteEvents.Execute(holder.gameObject, drag, ExecuteEvents.pointerDownHandler);
		drag.position = new Vector2(9600f, 540f);
		ExecuteEvents.Execute(holder.gameObject, drag, ExecuteEvents.dragHandler);
		// A 40-wide map on a 17.8-wide screen moves at most 11.1 either way.
		Assert.Equal(20f - 16f / 9f * 5f, holder.position.x, 3);

		EngineHost.Click(first.gameObject);
		Assert.True(menu.popup.IsVisible());
		// The popup is placed at the tapped case's attach point and filled with chapter 1's name,
		// number and thumbnail; the case's star stays hidden while the popup is open.
		Assert.Equal(first.popupAttacher.transform.position.x, menu.popup.transform.position.x);
		Assert.Equal(Game.GetLocalText("chapter_01"), menu.locationName._textMeshPro.text);
		Assert.Equal(Game.GetLocalText("location") + " 1", menu.locationNumber._textMeshPro.text);
		Assert.Equal("ch1", menu.locationImage._spriteRenderer.sprite.name);
		Assert.False(first.star.IsVisible());

		// Tapping the map away from any case closes the popup and shows the star again.
		EngineHost.Click(holder.gameObject);
		Assert.False(menu.popup.IsVisible());
		Assert.True(first.star.IsVisible());

		EngineHost.Click(first.gameObject);
		// Play from the popup opens the castle map and leaves the current chapter at the tapped
		// case's chapter, 1.
		EngineHost.Click(GameObject.Find("play"));
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.CASTLE_MAP, 10f));
		Assert.Equal(1, Globals.CurrentChapter);
	}

	[Theory]
	[InlineData("GAME_2", 8, 9, "hatching_02", "hatching_01")]
	[InlineData("GAME_3", 15, 16, "hatching_03", "hatching_02")]
	public void LaterGamesUnlockCasesFromTheirFirstChapter(string game, int first, int last, string hidden, string kept)
	{
		// Set before Boot so that the boot already runs as the later game.
		QnGlobals.gameNum = game;
		Boot();
		Globals.CurrentChapter = Globals.LastChapter = last;
		SceneMainMenu menu = OpenMainMenu();
		// Formats the number with two digits, so 8 reads case_08.
		Func<int, QnCase.CaseState> state = i => menu.Element("case_" + i.ToString("D2"))._qnCase.currentState;

		// Game 2's cases start at 8 and game 3's at 15, so the case just before a game's first
		// chapter stays locked even though the reached chapter is higher; the hatching numbered
		// for this game is hidden while the previous one stays.
		Assert.Equal(QnCase.CaseState.LOCKED, state(first - 1));
		Assert.Equal(QnCase.CaseState.UNLOCKED, state(first));
		Assert.Equal(QnCase.CaseState.UNLOCKED, state(last));
		Assert.False(menu.Element(hidden).IsVisible());
		Assert.True(menu.Element(kept).IsVisible());
	}

	[Fact]
	public void CompletedCaseOpensNoPopupAndPinchScalesWithinLimits()
	{
		Boot();
		// All three chapter 1 locations at 5 stars, plus a finished chapter 1 photo puzzle, make
		// case 1 count as completed.
		foreach (string location in new[] { "01_01_front_of_the_house", "01_03_old_house", "01_04_basement" })
		{
			Globals.SaveLocation(new QnGlobals.QnLocationInfo { name = location, starCount = 5 });
		}
		Globals.photoPuzzleComplete[1] = true;
		Globals.CurrentChapter = Globals.LastChapter = 2;
		SceneMainMenu menu = OpenMainMenu();

		EngineHost.Click(menu.Element("case_01").gameObject);
		// A completed case plays its anim_01 instead of opening the popup, while case 2 still
		// opens it.
		Assert.Equal("anim_01", menu.Element("case_01").GetComponent<Animator>().currentStateName);
		Assert.False(menu.popup.IsVisible());

		EngineHost.Click(menu.Element("case_02").gameObject);
		Assert.True(menu.popup.IsVisible());
		// The pinch closes the popup; the scale is expected to stop at 1.5 going in and 0.8 going
		// out, however far the fingers move.
		Pinch(240f);
		Assert.False(menu.popup.IsVisible());
		Assert.Equal(1.5f, menu.holder.transform.localScale.x);
		Pinch(-2000f);
		Assert.Equal(0.8f, menu.holder.transform.localScale.y);
	}

	[Fact]
	public void ChapterMapRunsItsScriptAndResumesItWhenReopened()
	{
		// A second location unlocks right after the first.
		RegisterCastle<SceneCastleMap>(gameplay =>
		{
			// The unlock is inserted at index 2, and the ids are then renumbered from 1 so they
			// follow list order again.
			gameplay.actions.Insert(2, Act(QnGameAction.QnGameActionType.LOCATION_UNLOCK, "01_03_old_house", 0));
			for (int i = 0; i < gameplay.actions.Count; i++)
			{
				gameplay.actions[i].id = (i + 1).ToString();
			}
		});
		PlayInto(GameHost.CASTLE_MAP);
		// The intro video is playing, and no action is pending until it ends.
		Assert.True(Hud._videoPlayer.isPlaying);
		Assert.Null(Globals.pendingAction);
		EngineHost.RunFor(EngineHost.ClipLength);
		Assert.Equal(Game.GetLocalText("chapter_01"), Hud._notifyDialogText._textMeshProUgui.text);

		CloseDialog();
		Assert.Equal("anim_01", Hud._unlockLocationDialog.GetComponent<Animator>().currentStateName);
		// Escape on the map returns to the main menu; reopening the map must resume at the unlock
		// step, not at the start of the script.
		Input.SetKeyUp(KeyCode.Escape);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.MAIN_MENU, 10f));

		Game.SwitchScene(GameHost.CASTLE_MAP);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.CASTLE_MAP, 10f));
		EngineHost.RunFor(0.5f);
		QnLocation location = Object.FindObjectsOfType<QnLocation>().First(l => l.locationName == "01_01_front_of_the_house");
		// Each BlackBackClick, given 1.5 s to play out, moves the script one step: the first
		// location, then the inserted second one, then the find_key objective.
		Assert.True(location.locked);
		Hud.BlackBackClick();
		EngineHost.RunFor(1.5f);
		Assert.False(location.locked);
		Hud.BlackBackClick();
		EngineHost.RunFor(1.5f);
		Assert.False(Object.FindObjectsOfType<QnLocation>().First(l => l.locationName == "01_03_old_house").locked);
		Assert.Equal("find_key", Globals.GetActiveObjective(0).name);
		Assert.True(Hud._objectives.objectives[0].IsVisible());

		// Completing find_key leads to the photo puzzle objective and a 3600 s new-chapter
		// countdown, with no actions left pending.
		Globals.CompleteObjective("find_key", null);
		EngineHost.RunFor(0.5f);
		Assert.Equal(Objective.ObjectiveType.PHOTO_PUZZLE, Globals.GetActiveObjective(0).type);
		Assert.Equal(3600, Globals.NewChapterActualTime);
		Assert.Empty(Globals.pendingActions);
	}

	/// <summary>
	/// Castle map whose methods serve as CUSTOM action targets; revealed is static so the test can
	/// read it without holding the scene instance, and so it must be reset before each run.
	/// </summary>
	private class ScriptedMap : SceneCastleMap
	{
		public static int revealed;

		private void Reveal()
		{
			// Counts the call, then signals completion so the script goes on to its next action.
			revealed++;
			Signal("OnActionComplete");
		}

		private void OnRevealEnd()
		{
			StartAction("2");
		}
	}

	[Fact]
	public void CustomActionCallsTheScenesMethodAndMinigameLeadsBackToTheNextAction()
	{
		// Reset because the static count outlives each test.
		ScriptedMap.revealed = 0;
		RegisterCastle<ScriptedMap>(gameplay =>
		{
			// Action 1 calls Reveal by name on the scene script, and action 2 opens the minigame.
			gameplay.actions[0] = Act(QnGameAction.QnGameActionType.CUSTOM, "Reveal", 1);
			gameplay.actions[1] = Act(QnGameAction.QnGameActionType.MINIGAME, MG, 2);
		});
		PlayPastCutscene();
		// The count stays 1 after the minigame: coming back goes on past the minigame instead of
		// replaying Reveal, and the next pending action is find_key.
		Assert.Equal(1, ScriptedMap.revealed);
		EndMinigame();
		Assert.Equal(1, ScriptedMap.revealed);
		Assert.Equal("find_key", Globals.pendingAction.name);
		Assert.Equal(1, Globals.mgsCompleted);
	}

	[Fact]
	public void ObjectiveSlotSpendsItsStarsAndTheClueFoundInItsLocationSolvesIt()
	{
		const string ho = "01_01_front_of_the_house";
		// Registers the front of the house as a hidden object scene; the test later looks up an
		// item named "key" in it.
		RegisterHo(ho, typeof(SceneFrontOfTheHouse), 16, "key");
		PlayInto(GameHost.CASTLE_MAP);
		// The thumbnail is put on the gameplay's first objective before the cutscene ends, so the
		// slot shown afterwards is expected to carry that exact sprite.
		Sprite thumbnail = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
		Object.FindObjectOfType<SceneCastleMap>().gameplay.objectives.objectives[0].thumbnail = thumbnail;
		EngineHost.RunFor(EngineHost.ClipLength);
		CloseDialog();
		Hud.BlackBackClick();
		EngineHost.RunFor(1.5f);
		QnElement slot = Hud._objectives.objectives[0];
		QnObjective objective = slot._qnObjective;
		Assert.Same(thumbnail, slot._image.sprite);
		// The slot shows a star cost of 1.
		Assert.Equal("1", objective.starCountText.text);
		Assert.True(objective.star.IsVisible());

		// With no stars the tap shows the out-of-stuff panel (anim_03) and leaves the objective
		// ACTIVE; the 1.1 s wait comes before the next tap.
		EngineHost.Click(slot.gameObject);
		Assert.Equal("anim_03", Hud._outOfStuff.GetComponent<Animator>().currentStateName);
		Assert.Equal(Objective.ObjectiveState.ACTIVE, Globals.GetActiveObjective(0).currentState);
		EngineHost.RunFor(1.1f);
		// With exactly one star the tap spends it, leaving 0, and moves the objective to
		// IN_PROGRESS.
		Hud.Stars = 1;
		EngineHost.Click(slot.gameObject);
		Assert.Equal(0, Hud.Stars);
		Assert.Equal(Objective.ObjectiveState.IN_PROGRESS, Globals.GetActiveObjective(0).currentState);
		Assert.False(objective.star.IsVisible());

		EngineHost.RunFor(1.1f);
		Globals.hoTutorialCompleted = true;
		EngineHost.Click(Object.FindObjectsOfType<QnLocation>().First(l => l.locationName == ho).gameObject);
		EngineHost.Click(Hud._hoSearch._qnLocationInfo.playButton.gameObject);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == ho, 10f));
		EngineHost.RunFor(0.5f);
		QnHoItem[] items = Object.FindObjectsOfType<QnHoItem>();
		QnHoItem key = items.First(i => i.name == "key");
		// Clicks ten items, taking the key whenever it is active and any other active item
		// otherwise; after the key, the clue window gets 2 s and is then hidden so the search can
		// go on.
		for (int found = 0; found < 10; found++)
		{
			QnHoItem item = key.state == QnHoItem.HoItemState.ACTIVE ? key : items.First(i => i != key && i.state == QnHoItem.HoItemState.ACTIVE);
			EngineHost.Click(item.gameObject);
			if (item == key)
			{
				EngineHost.RunFor(2f);
				Hud.HideHoClueWindow();
			}
			Assert.True(EngineHost.RunUntil(() => item.state == QnHoItem.HoItemState.FOUND, 5f));
			EngineHost.RunFor(0.3f);
		}
		EngineHost.RunFor(2f);
		// Finding the key in its location removes find_key from the objectives.
		Assert.DoesNotContain(Globals.GetObjectives(), o => o.name == "find_key");

		Hud.ExitToCaseMap();
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.CASTLE_MAP, 5f));
		EngineHost.RunFor(0.5f);
		Assert.Equal(Objective.ObjectiveType.PHOTO_PUZZLE, Globals.GetActiveObjective(0).type);
	}

	[Fact]
	public void DialogueMinigameAndTimedObjectivesAreSolvedTheirOwnWays()
	{
		RegisterCastle<SceneCastleMap>(gameplay =>
		{
			// Replaces the script with one objective action of each kind, followed by a chapter
			// end with id 5.
			gameplay.actions = new List<QnGameAction>
			{
				Act(QnGameAction.QnGameActionType.OBJECTIVE, "talk", 1),
				Act(QnGameAction.QnGameActionType.OBJECTIVE, MG, 2),
				Act(QnGameAction.QnGameActionType.OBJECTIVE, "wait", 3),
				Act(QnGameAction.QnGameActionType.OBJECTIVE, "pay", 4),
				Act(QnGameAction.QnGameActionType.CHAPTER_END, "end", 5),
			};
			gameplay.objectives.objectives = new List<Objective>
			{
				new Objective { name = "talk", type = Objective.ObjectiveType.DIALOGUE },
				new Objective { name = MG, type = Objective.ObjectiveType.PUZZLE },
				new Objective { name = "wait", type = Objective.ObjectiveType.TIMED, time = 5f },
				new Objective { name = "pay", type = Objective.ObjectiveType.TIMED, time = 1000f, cashCost = 20 },
			};
		});
		// slot stays the first objective slot, which shows whichever objective is active next.
		PlayPastCutscene();
		QnElement slot = Hud._objectives.objectives[0];
		Func<string> shown = () => Globals.GetActiveObjective(0).name;

		// A DIALOGUE objective is solved by its dialog: the tap shows "talk", and closing the
		// dialog moves on to the minigame.
		EngineHost.Click(slot.gameObject);
		Assert.Equal(Game.GetLocalText("chapter_02"), Hud._notifyDialogText._textMeshProUgui.text);
		Assert.Equal("talk", shown());
		CloseDialog();
		Assert.Equal(MG, shown());

		// A PUZZLE objective opens the scene it is named after; ending that scene moves on to
		// "wait".
		EngineHost.Click(slot.gameObject);
		EndMinigame();
		Assert.Equal("wait", shown());
		// The 5 s TIMED objective clears itself once its time has passed.
		EngineHost.RunFor(5f);
		Assert.Equal("pay", shown());

		// For the 1000 s objective with cashCost 20, the first tap shows the pay-or-wait hint and
		// the second pays, leaving 10 coins; the chapter's photo puzzle follows.
		EngineHost.Click(slot.gameObject);
		Assert.True(Hud._payOrWaitInstruction.IsVisible());
		EngineHost.Click(slot.gameObject);
		Assert.Equal(10, Hud.Coins);
		EngineHost.RunFor(0.5f);
		Assert.Equal(Objective.ObjectiveType.PHOTO_PUZZLE, Globals.GetActiveObjective(0).type);
	}

	/// <summary>
	/// Sets the countdown length on the live map's gameplay before signalling completion of action
	/// "3", which these tests use to end the chapter; the extra frame lets the signal be handled.
	/// </summary>
	private void EndChapter(int nextChapterTime)
	{
		PlayPastCutscene();
		Object.FindObjectOfType<SceneCastleMap>().gameplay.nextChapterTime = nextChapterTime;
		Globals.Signal(GameHost.CASTLE_MAP, "OnActionComplete", 0f, "3");
		EngineHost.Frame();
	}

	private static string Text(QnElement element)
	{
		return element._textMeshProUgui.text;
	}

	[Fact]
	public void NewChapterScreenCountsDownAndPayingUnlocksTheChapter()
	{
		// One week, two days and 01:02:03.
		EndChapter(604800 + 2 * 86400 + 3723);
		// The screen splits the 781323 s into weeks, days and hh:mm:ss, and shows a price of 50.
		Assert.Equal("anim_01", Hud._newChapterScreen.GetComponent<Animator>().currentStateName);
		Assert.Equal(new[] { "1", "2", "01:02:03", "50" }, new[] { Text(Hud._newChapterWeeks), Text(Hud._newChapterDays), Text(Hud._newChapterTime), Text(Hud._newChapterPrice) });
		EngineHost.RunFor(2f);
		// Two seconds later the seconds field has gone from 03 to 01.
		Assert.Equal("01:02:01", Text(Hud._newChapterTime));

		// Paying without enough coins shows the out-of-stuff panel (anim_04) and keeps chapter 2
		// locked; with 80 coins the price of 50 leaves 30 and unlocks it.
		Hud.PayForNewChapter();
		EngineHost.Click(Hud._questionDialogYes._event.gameObject);
		Assert.Equal("anim_04", Hud._outOfStuff.GetComponent<Animator>().currentStateName);
		Assert.Equal(1, Globals.LastChapter);
		EngineHost.RunFor(1.1f);
		Hud.Coins = 80;
		Hud.PayForNewChapter();
		EngineHost.Click(Hud._questionDialogYes._event.gameObject);
		Assert.Equal(30, Hud.Coins);
		Assert.Equal(2, Globals.LastChapter);
		Assert.Equal(Game.GetLocalText("chapter_02"), Text(Hud._newChapterTitleText));

		// Going to the last chapter makes chapter 2 current and queues its marina map.
		Hud.GoToLastChapter();
		Assert.Equal(2, Globals.CurrentChapter);
		Assert.Equal("02_00_marina_map", QnGlobals.NextScene);
	}

	[Fact]
	public void NewChapterUnlocksWhenItsTimeRunsOut()
	{
		// With a 5 s countdown the chapter is still locked after 4 s and unlocked after 6 s.
		EndChapter(5);
		EngineHost.RunFor(4f);
		Assert.Equal(1, Globals.LastChapter);
		EngineHost.RunFor(2f);
		Assert.Equal(2, Globals.LastChapter);
		Assert.Equal("anim_01", Hud._newChapterScreenAnim.GetComponent<Animator>().currentStateName);
	}

	[Fact]
	public void SeventhChapterEndShowsToBeContinuedWhichLeadsToTheMenu()
	{
		// Builds a bare to-be-continued scene for the switch to land on.
		EngineHost.RegisterScene(ToBeContinued, () =>
		{
			GameHost.Camera();
			new GameObject(ToBeContinued).AddComponent<SceneToBeContinuedScreen>();
		});
		PlayPastCutscene();
		// Chapter 7 is game 1's last, since game 2 starts at 8, so its end leads to the
		// to-be-continued scene instead of the new-chapter countdown.
		Globals.CurrentChapter = 7;
		Globals.Signal(GameHost.CASTLE_MAP, "OnActionComplete", 0f, "3");
		Assert.True(EngineHost.RunUntil(() => ActiveScene == ToBeContinued, 5f));
		EngineHost.RunFor(1f);
		Assert.True(Hud.toBeContinuedScreen.IsVisible());
		Assert.NotEqual("anim_01", Hud._newChapterScreen.GetComponent<Animator>().currentStateName);

		Hud.CloseToBeContinued();
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.MAIN_MENU, 5f));
		Assert.False(Hud.toBeContinuedScreen.IsVisible());
	}

	[Theory]
	[InlineData(14, true)]
	[InlineData(8, false)]
	public void OnlyAGamesLastChapterEndsInToBeContinued(int chapter, bool toBeContinued)
	{
		Boot();
		Globals.CurrentChapter = chapter;
		// Chapter 14 ends game 2 and leads to the to-be-continued scene, while chapter 8 opens
		// game 2 and gets the new-chapter screen.
		Hud.ShowNewChapterScreen();
		Assert.Equal(toBeContinued, QnGlobals.NextScene == ToBeContinued);
		Assert.Equal(!toBeContinued, Hud._newChapterScreen.GetComponent<Animator>().currentStateName == "anim_01");
	}

	[Fact]
	public void CutsceneLowersTheMusicAndHandsBackToTheScene()
	{
		PlayPastCutscene();
		CloseDialog();
		// The first AudioSource under the audio singleton is taken as the music.
		AudioSource music = TGlobalSingleton<QnAudio>.Instance.GetComponentsInChildren<AudioSource>()[0];
		Assert.Equal(1f, music.volume);

		// While the video plays, the music is muted and input is disabled; Escape skips the video,
		// and 3 s later the map is queued again with volume and input restored.
		Hud.PlayVideo("ep12.mp4");
		EngineHost.RunFor(0.5f);
		Assert.Equal("ep12", Hud._videoPlayer.clip.name);
		Assert.Equal(0f, music.volume);
		Assert.True(Game.disabledInput);
		Input.SetKeyUp(KeyCode.Escape);
		EngineHost.RunFor(3f);
		Assert.Equal(GameHost.CASTLE_MAP, QnGlobals.NextScene);
		Assert.Equal(1f, music.volume);
		Assert.False(Game.disabledInput);
		// OnCutsceneComplete starts the script from its first action again.
		Assert.Equal("intro", Globals.pendingAction.name);
	}

	/// <summary>
	/// The two touches start 320 px apart on the screen's middle row; spread is split evenly
	/// between them in opposite directions, so 240 and -2000 test the two directions.
	/// </summary>
	private static void Pinch(float spread)
	{
		Input.SetTouches(new Touch(new Vector2(800f, 540f), new Vector2(-spread / 2f, 0f), TouchPhase.Moved),
			new Touch(new Vector2(1120f, 540f), new Vector2(spread / 2f, 0f), TouchPhase.Moved));
		EngineHost.Frame();
		// Clearing the touches makes the pinch last a single frame.
		Input.SetTouches();
	}
}
