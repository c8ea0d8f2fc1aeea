/*
 * Hidden-object tests build a round of scene HO with RegisterHo, walk into it through the castle
 * map, then play it in simulated time with clicks, pointer moves, scroll and touches. Find, Finish
 * and Press are the shared steps. A round ends after ten finds in all, so each test hands Finish
 * the number of finds still missing. Active lists the searchable items sorted by name, which keeps
 * Active[0], and comparisons with the HUD's sorted slot texts, independent of scene order.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HoTests : GameTest
{
	private const string HO = "01_01_front_of_the_house";

	private static QnHoItem[] Active => UnityEngine.Object.FindObjectsOfType<QnHoItem>().Where(i => i.state == QnHoItem.HoItemState.ACTIVE).OrderBy(i => i.name).ToArray();

	/// <summary>
	/// Null when the element has no Animator; the clue-state test then leaves the animation out of
	/// its text.
	/// </summary>
	private static string Anim(QnElement element) => element.GetComponent<Animator>()?.currentStateName;

	private static string[] Listed => Hud._hoItems.Select(t => t.text).OrderBy(t => t).ToArray();

	private static Vector3 OnScreen(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);

	private static void Find(QnHoItem item)
	{
		EngineHost.Click(item.gameObject);
		Assert.True(EngineHost.RunUntil(() => item.state == QnHoItem.HoItemState.FOUND, 5f), item.name + " found");
		EngineHost.RunFor(0.3f);
	}

	/// <summary>
	/// finds has to equal the finds still missing in the round, or the wait for the score dialog's
	/// anim_01 state fails.
	/// </summary>
	private static void Finish(int finds)
	{
		for (int i = 0; i < finds; i++)
		{
			Find(Active[0]);
		}
		Assert.True(EngineHost.RunUntil(() => Anim(Hud._hoScoreInfo) == "anim_01", 5f), "score dialog");
	}

	private static void Press(GameObject button)
	{
		EngineHost.Click(button);
		EngineHost.Frame();
	}

	[Fact]
	public void LocationPanelSpendsEnergyAndOpensTheRound()
	{
		RegisterHo(HO, typeof(SceneFrontOfTheHouse), 16);
		// The appended entry gives the panel a display name for HO. It goes into this test's copy
		// of Resources, so the game's own folder stays as it is.
		File.AppendAllText(Path.Combine(CopyResources(), "Localization", "English.txt"), "\n" + HO + "=Front of the house\n");
		QnLocation marker = TapLocation(HO);
		// The saved progress is read when the marker is tapped again, which reopens the panel with
		// it.
		Globals.SaveLocation(new QnGlobals.QnLocationInfo { name = HO, starCount = 2, highscore = 260000, score = 250000 });
		EngineHost.Click(marker.gameObject);

		QnLocationInfo panel = Hud._hoSearch._qnLocationInfo;
		Assert.Equal("anim_01", Anim(Hud._hoSearch));
		Assert.Equal("Front of the house", panel.locationNameText.text);
		Assert.Equal("10", panel.energyCostText.text);
		Assert.Equal("260000", panel.highscoreText.text);
		Assert.Equal("300000", panel.nextStarScoreText.text);
		// Two saved stars light the first two of the five star icons.
		Assert.Equal(new[] { true, true, false, false, false }, panel.stars.Select(s => s.IsVisible()));

		// 9 is one short of the cost of 10, so the press is refused with the energy dialog and the
		// map stays open.
		Hud.Energy = 9;
		Press(panel.playButton.gameObject);
		EngineHost.RunFor(1f);
		Assert.Equal("anim_05", Anim(Hud._outOfStuff));
		Assert.Equal(9, Hud.Energy);
		Assert.Equal(GameHost.CASTLE_MAP, ActiveScene);

		Hud.Energy = 30;
		Press(panel.playButton.gameObject);
		// 30 minus the cost of 10.
		Assert.Equal(20, Hud.Energy);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == HO, 10f));
		Assert.Equal(HO, Globals.selectedLocation.name);
	}

	[Fact]
	public void RoundScoresFindsAndEndsWithTheScoreDialog()
	{
		RegisterHo(HO, typeof(SceneFrontOfTheHouse), 16, "key");
		EnterHo(HO);
		QnHoItem key = Resources.FindObjectsOfTypeAll<QnHoItem>().First(i => i.name == "key");
		// The save file is read before playing, so the end of the round can be shown to have
		// rewritten it.
		string save = Path.Combine(Application.persistentDataPath, "Player", "GAMEGLOBALS.bgs");
		byte[] saved = File.ReadAllBytes(save);
		Assert.Equal(QnGlobals.HoType.DEFAULT, Globals.selectedLocation.type);
		Assert.True(Hud._hoDefault.IsVisible());
		// Four items are searchable at a time, each with a HUD slot reading ":ho_" plus its name.
		Assert.Equal(4, Active.Length);
		Assert.Equal(Active.Select(i => ":ho_" + i.name), Listed);

		QnHoItem first = Active[0];
		// The first item's slot is kept to check two things: the found item flies there, and
		// another active item refills the slot, keeping four.
		int slot = Array.FindIndex(Hud._hoItems, t => t.text == ":ho_" + first.name);
		Find(first);
		Assert.Equal(20000, Hud.HoScore());
		// The item has to end within 0.6 of the slot's screen position taken into world space, one
		// unit up.
		Vector3 target = Camera.main.ScreenToWorldPoint(Hud._hoItems[slot].transform.position) + new Vector3(0f, 1f, 0f);
		Assert.True(Vector2.Distance(first.transform.position, target) < 0.6f, "flew to its slot");
		Assert.Contains(Active, i => Hud._hoItems[slot].text == ":ho_" + i.name);
		Assert.Equal(4, Active.Length);
		Find(Active[0]);
		// A find soon after the first adds 30000 instead of 20000. After a 3.5 s wait, the next
		// find adds 20000 again.
		Assert.Equal(50000, Hud.HoScore());
		EngineHost.RunFor(3.5f);
		Find(Active[0]);
		Assert.Equal(70000, Hud.HoScore());
		// A click on the scene itself is a miss. With this one miss the accuracy part below is
		// 40000, while the clue test's six misses give 0.
		EngineHost.Click(GameObject.Find("scene_holder"));

		// Three finds so far plus seven make the ten that end a round.
		Finish(7);
		QnHoScoreInfo info = Hud._hoScoreInfo._qnHoScoreInfo;
		int baseScore = int.Parse(info.baseScoreText.text);
		int timeScore = int.Parse(info.timeScoreText.text);
		Assert.Equal("40000", info.accuracyScoreText.text);
		Assert.InRange(timeScore, 70000, 99000);
		// The final score is base plus accuracy plus time. It is also saved as score and
		// highscore, with star count score / STAR_SCORE_STEP.
		Assert.Equal(baseScore + 40000 + timeScore, Hud.HoScore());
		QnGlobals.QnLocationInfo location = Globals.GetSavedLocation(HO);
		Assert.Equal(2, location.hoPlays);
		Assert.Equal(Hud.HoScore(), location.score);
		Assert.Equal(location.score, location.highscore);
		Assert.Equal(location.score / QnGlobals.STAR_SCORE_STEP, location.starCount);
		Assert.Equal(location.starCount, Hud.Stars);
		Assert.NotEqual(saved, File.ReadAllBytes(save));
		// No clue objective was started here, and the key ends the round disabled and hidden.
		Assert.Equal(QnHoItem.HoItemState.DISABLED, key.state);
		Assert.False(key.gameObject.activeSelf);

		// Five energy is not enough for a replay, so the energy dialog appears.
		Hud.Energy = 5;
		Hud.ReplayHO();
		EngineHost.RunFor(1f);
		Assert.Equal("anim_05", Anim(Hud._outOfStuff));
		Hud.Energy = 30;
		Hud.ReplayHO();
		// After this first round hoPlays is 2, and the replay opens the SILOUETTE variant,
		// matching the play-count mapping in the next test.
		Assert.True(EngineHost.RunUntil(() => ActiveScene == HO && Globals.selectedLocation.type == QnGlobals.HoType.SILOUETTE, 10f));
		Assert.Equal("anim_02", Anim(Hud._hoScoreInfo));
		// The second round opens as the scene lays it out and ends too.
		EngineHost.RunFor(0.5f);
		Assert.Equal(4, Active.Length);
		// The second round also ends after ten finds.
		Finish(10);
	}

	[Theory]
	[InlineData(1, QnGlobals.HoType.DEFAULT)]
	[InlineData(2, QnGlobals.HoType.SILOUETTE)]
	[InlineData(3, QnGlobals.HoType.COLLECTION)]
	[InlineData(4, QnGlobals.HoType.SCRAMBLED)]
	public void PlaysPickTheVariant(int plays, QnGlobals.HoType type)
	{
		RegisterHo(HO, typeof(SceneFrontOfTheHouse), 16);
		QnLocation marker = TapLocation(HO);
		// Saved before the second tap, so the panel and the round start with this play count.
		Globals.SaveLocation(new QnGlobals.QnLocationInfo { name = HO, hoPlays = plays });
		EngineHost.Click(marker.gameObject);
		Press(Hud._hoSearch._qnLocationInfo.playButton.gameObject);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == HO && Hud._ho[0].activeSelf, 10f));
		EngineHost.RunFor(0.5f);

		Assert.Equal(type, Globals.selectedLocation.type);
		Assert.Equal(type == QnGlobals.HoType.SILOUETTE, Hud._hoSilouette.IsVisible());
		Assert.Equal(type == QnGlobals.HoType.COLLECTION, Hud._hoCollectionFrame.IsVisible());
		// A collection round lists no searchable items, only the count, so the item checks below
		// do not apply to it.
		if (type == QnGlobals.HoType.COLLECTION)
		{
			Assert.Equal("12", Hud._hoCollectionCountText._textMeshProUgui.text);
			Assert.Empty(Active);
			return;
		}
		Assert.Equal(Active.Select(i => ":ho_" + i.name), Hud._hoItems.Select(t => t.name).OrderBy(n => n));
		// Slot names always carry ":ho_" plus the item name. Only the scrambled variant changes
		// every slot's visible text away from its name.
		Assert.Equal(type == QnGlobals.HoType.SCRAMBLED, Hud._hoItems.All(t => t.text != t.name));
		Assert.Equal(type == QnGlobals.HoType.SCRAMBLED, Hud._scrambleTutorial.IsVisible());
	}

	[Fact]
	public void ClueItemOpensTheClueWindowAndSolvesItsObjective()
	{
		RegisterHo(HO, typeof(SceneFrontOfTheHouse), 16, "key");
		EnterHo(HO, "key");
		QnHoItem key = UnityEngine.Object.FindObjectsOfType<QnHoItem>().First(i => i.name == "key");
		int finds = 0;
		// Other items are found until the key becomes searchable; finds counts them for the total
		// at the end.
		for (; key.state != QnHoItem.HoItemState.ACTIVE; finds++)
		{
			Find(Active.First(i => i != key));
		}
		// Six misses bring accuracy down to 0 at the end of the round.
		for (int i = 0; i < 6; i++)
		{
			EngineHost.Click(GameObject.Find("scene_holder"));
		}

		// Tapping the clue pauses the round and shows the clue_found text. About 1.5 s later the
		// clue window opens, titled with the key's slot text.
		EngineHost.Click(key.gameObject);
		EngineHost.RunFor(0.2f);
		Assert.Equal(Game.GetLocalText("clue_found"), Hud._hoScoreText._textMeshProUgui.text);
		Assert.True(Hud.IsHoPaused());
		EngineHost.RunFor(1.5f);
		Assert.Equal("anim_01", Anim(Hud._hoClueWindow));
		Assert.Equal(":ho_key", Hud._hoClueWindowTitle._textMeshProUgui.text);

		// The key counts as FOUND, and the round resumes, only once the clue window is closed.
		Hud.HideHoClueWindow();
		Assert.True(EngineHost.RunUntil(() => key.state == QnHoItem.HoItemState.FOUND, 5f));
		Assert.False(Hud.IsHoPaused());
		EngineHost.RunFor(0.3f);
		// Ten finds per round, less those already made and the key.
		Finish(10 - finds - 1);
		Assert.Equal("0", Hud._hoScoreInfo._qnHoScoreInfo.accuracyScoreText.text);
		// Finding the key completes find_key, so it leaves the objective list.
		Assert.DoesNotContain(Globals.GetObjectives(), o => o.name == "find_key");
	}

	[Theory]
	[InlineData(0, 1, true)]
	[InlineData(3, 3, false)]
	[InlineData(6, 6, false)]
	public void CompletedChapterRoundsGivePhotoPieces(int before, int after, bool offered)
	{
		RegisterHo(HO, typeof(SceneFrontOfTheHouse), 16);
		EnterHo(HO);
		Globals.SetNewChapterCountdown(3600, 50);
		// Pieces held before the round: from 0, the round adds one and offers reward 0. With 3 or
		// 6 held, nothing is added or offered.
		Hud.PhotoPiece = before;
		Finish(10);
		Assert.Equal(after, Hud.PhotoPiece);
		Assert.Equal(offered, Hud._hoScoreInfo._qnHoScoreInfo.HasReward(0));
	}

	[Fact]
	public void HintAndMagnetHelpThenCoolDown()
	{
		RegisterHo(HO, typeof(SceneFrontOfTheHouse), 16);
		EnterHo(HO);
		QnHint hint = Hud._hint;
		// Right after the round opens the hint is recharging, so the press only shows the
		// notification and no marker.
		Press(hint.gameObject);
		Assert.Equal(Game.GetLocalText("hint_recharging"), Hud._blackNotificationText.text);
		Assert.False(Hud._hintMarker.IsVisible());
		EngineHost.RunFor(12f);
		// 12 s in, the fill is about half, and 13 s later the cooldown is over, about 25 s in all.
		Assert.InRange(hint._hintImage._image.fillAmount, 0.45f, 0.55f);
		EngineHost.RunFor(13f);
		Assert.False(hint.IsOnCooldown());
		// Left unused, the hint starts to glow within 5.5 s.
		Assert.True(EngineHost.RunUntil(() => hint._hintGlow.IsVisible(), 5.5f), "hint wobbles when idle");

		Press(hint.gameObject);
		EngineHost.RunFor(0.4f);
		Assert.True(Hud._hintMarker.IsVisible());
		// The marker sits on the screen position of one of the searchable items.
		Assert.Contains(Active, i => Vector2.Distance(Hud._hintMarker.transform.position, OnScreen(i)) < 1f);
		Assert.True(hint.IsOnCooldown());
		// Using the hint empties the fill and starts the cooldown again.
		Assert.InRange(hint._hintImage._image.fillAmount, 0f, 0.05f);

		Press(GameObject.Find("magnet_hud"));
		Assert.True(Hud.magnetActive);
		// The magnet lasts 25 s. After 5 s it shows 20 and follows the pointer's world x.
		Assert.Equal("25", Hud._magnetCountdownText.text);
		Input.SetMousePosition(new Vector3(300f, 200f, 0f));
		EngineHost.RunFor(5f);
		Assert.Equal(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Hud._magnet._qnFingerFollow.transform.position.x, 3);
		Assert.Equal("20", Hud._magnetCountdownText.text);

		Find(Active[0]);
		Assert.False(Hud._hoBarHolder.IsVisible());
		Find(Active[0]);
		Assert.True(Hud._hoBarHolder.IsVisible());
		EngineHost.RunFor(3f);
		Assert.False(Hud._hoBarHolder.IsVisible());

		QnHoItem under = Active[0];
		// Moving the pointer over an item is enough for the magnet to find it; no click is needed.
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(under.transform.position));
		Assert.True(EngineHost.RunUntil(() => under.state == QnHoItem.HoItemState.FOUND, 2f), "the magnet finds what it is moved over");
		// Well past the 25 s, the magnet is off and its countdown hidden.
		EngineHost.RunFor(17f);
		Assert.False(Hud.magnetActive);
		Assert.False(Hud._magnetCountdownText.gameObject.activeSelf);
	}

	[Fact]
	public void PinchAndWheelZoomAroundThePointer()
	{
		RegisterHo(HO, typeof(SceneFrontOfTheHouse), 16);
		EnterHo(HO, tutorial: true);
		Hud.StopTutorial();
		Transform scaler = GameObject.Find("scaler").transform;
		QnHoItem pivot = Active[0];
		QnHoItem other = Active[1];
		Vector3 at = pivot.transform.position;
		Vector3 off = other.transform.position;

		Input.SetMousePosition(OnScreen(pivot));
		// Scroll zooms about the pointer. 5 units give a scale of 1.25, the item under the pointer
		// stays put, and the other item's distance from it grows by the same 1.25.
		Input.SetScrollDelta(new Vector2(0f, 5f));
		EngineHost.Frame();
		Assert.Equal(1.25f, scaler.localScale.x, 3);
		Assert.Equal(at.x, pivot.transform.position.x, 3);
		Assert.Equal(at.x + 1.25f * (off.x - at.x), other.transform.position.x, 3);
		// 30 more units would go past 2, where the scale stops; -50 then stops it at 1.
		Input.SetScrollDelta(new Vector2(0f, 30f));
		EngineHost.Frame();
		Assert.Equal(2f, scaler.localScale.x, 3);
		Input.SetScrollDelta(new Vector2(0f, -50f));
		EngineHost.Frame();
		Assert.Equal(Vector3.one, scaler.localScale);

		Vector2 a = new Vector2(800f, 500f);
		Vector2 b = new Vector2(1000f, 500f);
		// Two touches, one of them beginning, centre the scaler on their midpoint, (900, 500) on
		// screen.
		Input.SetTouches(new Touch(a, Vector2.zero, TouchPhase.Stationary), new Touch(b, Vector2.zero, TouchPhase.Began));
		EngineHost.Frame();
		Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(900f, 500f, 0f)).x, scaler.position.x, 3);
		// Each finger moves 20 px outward, so their distance goes from 200 to 240 and the scale to
		// 240 / 200 = 1.2. The release frame keeps that scale.
		Input.SetTouches(new Touch(a - new Vector2(20f, 0f), new Vector2(-20f, 0f), TouchPhase.Moved), new Touch(b + new Vector2(20f, 0f), new Vector2(20f, 0f), TouchPhase.Moved));
		EngineHost.Frame();
		Input.SetTouches();
		EngineHost.Frame();
		Assert.Equal(1.2f, scaler.localScale.x, 3);
	}

	[Fact]
	public void FirstRoundTutorialWalksItsStepsAndEndsWithTheRound()
	{
		// The shuffle puts the hidden key first, the saw in the last HUD slot and the toolbox later.
		RegisterHo(HO, typeof(SceneFrontOfTheHouse), 16, "key");
		TapLocation(HO, tutorial: true);
		UnityEngine.Random.InitState(545);
		PlayHo(HO);
		QnHoItem saw = Active.First(i => i.name == "saw");
		QnHoItem toolbox = Active.First(i => i.name == "toolbox");
		Assert.Equal(Active.Select(i => ":ho_" + i.name), Listed);
		Assert.Contains(":ho_saw", Listed);
		Assert.Contains(":ho_toolbox", Listed);
		Assert.True(Hud.skipTutorialButton.IsVisible());
		// The tutorial first asks for the saw and puts its circles over it.
		Assert.Equal("saw", Globals.tutorialEvent);
		Assert.Equal(OnScreen(saw).x, Hud._tutorialCircles.transform.position.x, 2);

		// Tapping the toolbox out of turn and tapping the scene score nothing while the saw step
		// is on.
		EngineHost.Click(toolbox.gameObject);
		EngineHost.Click(GameObject.Find("scene_holder"));
		EngineHost.RunFor(1f);
		Assert.Equal(0, Hud.HoScore());
		Find(saw);
		Assert.Equal("toolbox", Globals.tutorialEvent);
		Assert.Equal(OnScreen(toolbox).x, Hud._tutorialCircles.transform.position.x, 2);
		Find(toolbox);
		Assert.False(Hud._tutorialCircles.IsVisible());
		Assert.Equal("hint", Globals.tutorialEvent);
		Assert.Equal(Game.GetLocalText("hint_tutorial"), Hud._tutorialBoxText._textMeshProUgui.text);

		Press(Hud._hint.gameObject);
		Assert.True(EngineHost.RunUntil(() => Hud._hintMarker.IsVisible(), 1f));
		// Using the hint ends the hint step.
		Assert.Equal("", Globals.tutorialEvent);
		Find(Active[0]);
		// The next find brings up the large box with the missclick text and pauses the round.
		Assert.Equal(Game.GetLocalText("missclick_tutorial"), Hud._tutorialBoxLargeText._textMeshProUgui.text);
		Assert.True(Hud.IsHoPaused());
		// Each later step is passed with a mouse press after 1.1 s; its text may show in either
		// box.
		foreach (string step in new[] { "itemspeed_tutorial", "magnet_tutorial" })
		{
			EngineHost.RunFor(1.1f);
			Input.SetMouseButtonDown(0);
			EngineHost.Frame();
			Assert.Contains(Game.GetLocalText(step), new[] { Hud._tutorialBoxLargeText._textMeshProUgui.text, Hud._tutorialBoxText._textMeshProUgui.text });
		}
		Assert.Equal("magnet_hud", Globals.tutorialEvent);
		Assert.False(Hud.IsHoPaused());

		Press(GameObject.Find("magnet_hud"));
		Assert.True(Hud.magnetActive);
		Assert.True(Hud._hoMagnetTutorial.IsVisible());
		// Closing the magnet tutorial does not complete the tutorial; only the end of the round
		// does.
		Hud.BlackBackClick();
		Assert.False(Globals.hoTutorialCompleted);
		// The saw, the toolbox and one more find make three; seven more make ten.
		Finish(7);
		// The taps during the tutorial left accuracy at 50000, unlike the single miss in the
		// scoring test.
		Assert.Equal("50000", Hud._hoScoreInfo._qnHoScoreInfo.accuracyScoreText.text);
		Assert.True(Globals.hoTutorialCompleted);
		Assert.False(Hud.skipTutorialButton.IsVisible());
	}

	[Fact]
	public void SkippedTutorialNoLongerGuidesTheRound()
	{
		RegisterHo(HO, typeof(SceneFrontOfTheHouse), 16);
		EnterHo(HO, tutorial: true);
		// Stopping the tutorial marks it completed at once and removes its circles and skip
		// button.
		Hud.StopTutorial();
		Assert.True(Globals.hoTutorialCompleted);
		Assert.False(Hud._tutorialCircles.IsVisible());
		Assert.False(Hud.skipTutorialButton.IsVisible());
		// The first find avoids the saw, which the tutorial asked for first, so the order is shown
		// to no longer matter.
		Find(Active.First(i => i.name != "saw"));
		Find(Active[0]);
		Find(Active[0]);
		Assert.False(Hud._tutorialBoxLarge.IsVisible());
		Assert.False(Hud.IsHoPaused());
		// With no tutorial box open, Escape opens the pause menu.
		Input.SetKeyUp(KeyCode.Escape);
		EngineHost.Frame();
		Assert.True(Hud._hoPausedMenu.IsVisible());
	}

	[Fact]
	public void PauseStopsTheRoundsClocksUntilClosedAndExitLeaves()
	{
		RegisterHo(HO, typeof(SceneFrontOfTheHouse), 16);
		EnterHo(HO);
		Press(GameObject.Find("magnet_hud"));
		UnityEngine.UI.Image fill = Hud._hint._hintImage._image;
		// Escape, pausing the application and losing focus are tried in turn, and each must open
		// the pause menu.
		Action[] pauses =
		{
			() => Input.SetKeyUp(KeyCode.Escape),
			() => Game.CurrentSceneScript.SendMessage("OnApplicationPause", true),
			() => Game.CurrentSceneScript.SendMessage("OnApplicationFocus", false),
		};
		foreach (Action pause in pauses)
		{
			pause();
			EngineHost.Frame();
			Assert.True(Hud._hoPausedMenu.IsVisible());
			Assert.True(Hud.IsHoPaused());
			float filled = fill.fillAmount;
			string left = Hud._magnetCountdownText.text;
			// While paused, three seconds change neither the hint's fill nor the magnet countdown.
			EngineHost.RunFor(3f);
			Assert.Equal(filled, fill.fillAmount);
			Assert.Equal(left, Hud._magnetCountdownText.text);
			// Once the menu is closed and 1.1 s have passed, both clocks have moved again.
			Hud.HidePauseMenu();
			EngineHost.RunFor(1.1f);
			Assert.False(Hud._hoPausedMenu.IsVisible());
			Assert.True(fill.fillAmount > filled);
			Assert.NotEqual(left, Hud._magnetCountdownText.text);
		}

		Input.SetKeyUp(KeyCode.Escape);
		EngineHost.Frame();
		// The destination is read before leaving; the test waits for the active scene to become
		// it.
		string portal = Hud._backPortal._destination;
		Hud.ExitHO();
		// Leaving switches off the magnet and its collider and clears the selected location.
		Assert.False(Hud.magnetActive);
		Assert.False(Hud._magnetCollider.GetComponent<Collider2D>().enabled);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == portal, 10f));
		Assert.Null(Globals.selectedLocation);
	}

	[Theory]
	[InlineData(typeof(SceneBasement), "door", null, "hidden door_closed")]
	[InlineData(typeof(SceneBasement), "door", "clue_item_gun", "hidden mickey_running sound")]
	[InlineData(typeof(SceneOperatingRoom), "journalist", "clue_item_cd", "shown")]
	[InlineData(typeof(SceneOperatingRoom), "journalist", "clue_item_gun", "hidden")]
	[InlineData(typeof(SceneHospitalRoom), "broken_window", "clue_bullet_2", "shown")]
	[InlineData(typeof(SceneHospitalRoom), "broken_window", null, "hidden")]
	[InlineData(typeof(SceneReportersLivingRoom), "clue_item_eyelash_second", "clue_item_photographs", "shown inert")]
	[InlineData(typeof(SceneReportersLivingRoom), "clue_item_eyelash_second", "clue_item_gun", "hidden")]
	[InlineData(typeof(SceneHospitalStorage), "clue_item_airvent", "clue_item_airvent", "shown")]
	[InlineData(typeof(SceneHospitalStorage), "clue_item_airvent", "clue_item_gun", "shown inert")]
	public void ScenesSetUpTheirElementForTheClue(Type scene, string element, string clue, string state)
	{
		// When the element is the clue item itself, it is not added again as a separate element.
		RegisterHo(HO, scene, 16, clue, element == clue ? new string[0] : new[] { element });
		EnterHo(HO, clue);
		QnElement e = ((TSceneCode)UnityEngine.Object.FindObjectOfType(scene)).Element(element);
		// The state text joins four parts: shown or hidden; " inert" when the collider is off; the
		// animator state, if any; and " sound" when an AudioSource under the element's parent is
		// playing.
		string actual = (e.IsVisible() ? "shown" : "hidden")
			+ (e.GetComponent<Collider2D>().enabled ? "" : " inert")
			+ (Anim(e) == null ? "" : " " + Anim(e))
			+ (e.transform.parent.GetComponentsInChildren<AudioSource>().Any(a => a.isPlaying) ? " sound" : "");
		Assert.Equal(state, actual);
	}
}
