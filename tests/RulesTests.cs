/*
 * Exercises game rules through the test engine host. OpenProbe registers a throwaway scene with
 * three clickable elements, boots, switches to it and returns its ProbeScene, so save-state and
 * pointer-routing tests run against a known hierarchy. The other tests cover localization
 * fallback, element fades and tweens, delayed signals, location star scoring and chapter bundle
 * data. State is shared through the GameTest members Game, Globals and Hud.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Records each pointer-up it receives; the tests expect a click on "case_07" to arrive here as
/// index 7.
/// </summary>
public class ProbeScene : TSceneCode
{
	public readonly List<string> Got = new List<string>();

	void OnCasePointerUp(int index) { Got.Add("case " + index); }
}

public class RulesTests : GameTest
{
	/// <summary>
	/// Serves as both the registered scene name and the name of the scene's root object.
	/// </summary>
	const string PROBE = "00_09_probe";

	ProbeScene OpenProbe()
	{
		// The root stays inactive until every child and ProbeScene are attached, so Unity defers
		// their Awake calls until the whole hierarchy exists.
		EngineHost.RegisterScene(PROBE, () =>
		{
			GameHost.Camera();
			GameObject root = new GameObject(PROBE);
			root.SetActive(false);
			// These three names are the ones the tests later look up with Find or click.
			foreach (string name in new[] { "help_button", "case_07", "tutorial_holder" })
			{
				GameHost.Child(root, name).AddComponent<QnElement>().gameObject.AddComponent<QnEvent>();
			}
			root.AddComponent<ProbeScene>();
			root.SetActive(true);
		});
		Boot();
		Game.SwitchScene(PROBE);
		// The switch can take several frames; RunUntil fails the test if the probe is not active
		// within 5 seconds, and one more frame runs before the probe is fetched.
		Assert.True(EngineHost.RunUntil(() => ActiveScene == PROBE, 5f));
		EngineHost.Frame();
		return UnityEngine.Object.FindObjectOfType<ProbeScene>();
	}

	static QnElement Find(string name) => GameObject.Find(name).GetComponent<QnElement>();

	[Fact]
	public void SaveStateRoundTripsASceneWithItsVersion()
	{
		ProbeScene probe = OpenProbe();
		QnElement help = Find("help_button"), note = Find("tutorial_holder");
		note.Show(0.25f);
		help.Hide(0f, true);
		probe.playMusicOnOpen = false;
		// Changing every saved value before Load means each assertion proves a restored value,
		// including the partial alpha 0.25 and a plain field on the scene component.
		QnScene scene = Game.RegisterScene(PROBE);
		scene.saveState.Save("p", PROBE);
		// The saved buffer starts with the save version as a 32-bit integer at offset 0.
		Assert.Equal(QnSaveState.SAVEGAME_VERSION, BitConverter.ToInt32(scene.saveState._state, 0));

		note.Hide(0f, true);
		help.Show();
		probe.playMusicOnOpen = true;
		scene.saveState.Load("p", PROBE);
		Assert.True(note.gameObject.activeSelf);
		Assert.Equal(0.25f, note.GetAlpha());
		Assert.False(help.gameObject.activeSelf);
		Assert.False(probe.playMusicOnOpen);
	}

	[Fact]
	public void MissingKeyGivesTheKeyAndChangeLanguageRaisesLoaded()
	{
		Assert.Equal("Coins", Game.GetLocalText("cash"));
		// A missing key comes back unchanged as its own text.
		Assert.Equal("no_such_key", Game.GetLocalText("no_such_key"));
		int raised = 0;
		Game.LocalizationLoaded += () => raised++;
		// An unknown language still raises LocalizationLoaded exactly once, and the text and
		// setting end up English.
		Game.ChangeLanguage("Klingon");
		Assert.Equal(1, raised);
		Assert.Equal("Coins", Game.GetLocalText("cash"));
		Assert.Equal("English", Globals.appSettings.language);
	}

	/// <summary>
	/// Delivery is blocked when input is disabled, or when a tutorial step is set that differs from
	/// the clicked object's name; a step equal to that name lets the click through.
	/// </summary>
	[Theory]
	[InlineData(false, "", true)]
	[InlineData(true, "", false)]
	[InlineData(false, "hint", false)]
	[InlineData(false, "case_07", true)]
	public void PointerEventsReachTheSceneByNameUnlessBlocked(bool disabledInput, string tutorialStep, bool delivered)
	{
		ProbeScene probe = OpenProbe();
		Game.disabledInput = disabledInput;
		Globals.tutorialEvent = tutorialStep;
		EngineHost.Click(GameObject.Find("case_07"));
		Assert.Equal(delivered, probe.Got.Contains("case 7"));

		QnElement holder = Find("tutorial_holder");
		holder.Hide(0f, true);
		Globals.tutorialEvent = "";
		Game.disabledInput = false;
		EngineHost.Click(GameObject.Find("help_button"));
		// The help button is expected to bring the tutorial holder fully visible within half a
		// second.
		EngineHost.RunFor(0.5f, 0.07f);
		Assert.True(holder.gameObject.activeSelf);
		Assert.Equal(1f, holder.GetAlpha());
	}

	[Fact]
	public void FadesAndTweensEndExactlyAtTheirTargets()
	{
		QnElement e = new GameObject("e").AddComponent<QnElement>();
		QnElement child = GameHost.Child(e.gameObject, "c").AddComponent<QnElement>();
		bool done = false;
		// Each step below lasts 0.3 s, and 0.5 s in 0.07 s frames runs past it, so the asserts
		// check exact end values; FadeOut's false argument keeps the object active at alpha 0.2.
		e.FadeOut(0.3f, 0.2f, -1, false);
		e.AnimateScale(0.3f, 2f, true, () => done = true);
		e.AnimateMove(0.3f, new Vector3(1f, 2f, 3f), true, true);
		EngineHost.RunFor(0.5f, 0.07f);
		Assert.Equal(0.2f, e.GetAlpha());
		Assert.True(e.gameObject.activeSelf);
		// Scaling by 2 is expected to give (2,2,1), leaving z at 1.
		Assert.Equal(new Vector3(2f, 2f, 1f), e.transform.localScale);
		Assert.Equal(new Vector3(1f, 2f, 3f), e.transform.position);
		Assert.True(done);

		// Wobble must leave the scale where it started, and Hide with false fades to 0 but keeps
		// the object active.
		e.Wobble(0.3f, 3f, 2f);
		e.Hide(0.3f, false);
		EngineHost.RunFor(0.5f, 0.07f);
		Assert.Equal(new Vector3(2f, 2f, 1f), e.transform.localScale);
		Assert.Equal(0f, e.GetAlpha());
		Assert.True(e.gameObject.activeSelf);

		// Unlike Hide with false, GroupFadeOut deactivates the object and also fades its child.
		e.GroupFadeOut(0.3f, 0f);
		EngineHost.RunFor(0.5f, 0.07f);
		Assert.False(e.gameObject.activeSelf);
		Assert.Equal(0f, child.GetAlpha());
		e.FadeIn(0.3f, 0.8f);
		EngineHost.RunFor(0.5f, 0.07f);
		Assert.Equal(0.8f, e.GetAlpha());
		e.Hide(0f, true);
		Assert.False(e.gameObject.activeSelf);
	}

	[Fact]
	public void SignalsWaitTheirTimeoutReachTheirSceneByNameAndCanBeAborted()
	{
		// The castle map's script is at its first action, the intro dialog.
		PlayInto(GameHost.CASTLE_MAP);
		// Waits out the intro clip so the map's script sits at its first action.
		EngineHost.RunFor(EngineHost.ClipLength);
		// With a 1 s delay the action is still "intro" at 0.9 s and "find_key" at 1.1 s; the
		// zero-delay signal names another scene and must not move this one.
		Globals.Signal(GameHost.CASTLE_MAP, "OnActionComplete", 1f, "2");
		Globals.Signal("02_00_marina_map", "OnActionComplete", 0f, "3");
		EngineHost.RunFor(0.9f);
		Assert.Equal("intro", Globals.pendingAction.name);
		EngineHost.RunFor(0.2f);
		Assert.Equal("find_key", Globals.pendingAction.name);

		// Aborting before the 0.5 s delay runs out means the signal never arrives.
		Globals.Signal(GameHost.CASTLE_MAP, "OnActionComplete", 0.5f, "3");
		Globals.AbortSignal(GameHost.CASTLE_MAP, "OnActionComplete");
		EngineHost.RunFor(1f);
		Assert.Equal("find_key", Globals.pendingAction.name);
	}

	[Fact]
	public void LocationStarsFollowTheScoreNeverDropAndComeBackToTheMarker()
	{
		Boot();
		Globals.CurrentChapter = Globals.LastChapter = 1;
		QnGlobals.QnLocationInfo loc = new QnGlobals.QnLocationInfo { name = "01_01_front_of_the_house", starCount = 1, hoPlays = 4 };
		Globals.selectedLocation = loc;
		// Stars follow the score: 250000 gives 2, a lower 50000 keeps 2, and 900000 gives 5.
		foreach (var (score, stars) in new[] { (250000, 2), (50000, 2), (900000, 5) })
		{
			loc.score = score;
			Globals.UpdateLocationStarCount();
			Assert.Equal(stars, loc.starCount);
		}
		// The HUD gains the increases 1 to 2 and 2 to 5, a total of 4.
		Assert.Equal(4, Hud.Stars);
		Assert.Equal(300000, Globals.GetNextStarScore(0, 2));
		// At 5 stars there is no next star, so the next star score is 0.
		Assert.Equal(0, Globals.GetNextStarScore(0, 5));

		// The first call takes hoPlays from 4 to 1, and the second leaves it at 2, as the marker
		// later shows.
		Hud.UpdateHoPlays();
		Assert.Equal(1, loc.hoPlays);
		Hud.UpdateHoPlays();
		Globals.SaveLocation(loc);
		Globals.SaveLocation(new QnGlobals.QnLocationInfo { name = "02_01_street", starCount = 3 });
		loc.starCount = 0;
		// The case total comes from saved locations, so zeroing the live object has no effect, and
		// the "02" location is not counted.
		Assert.Equal(5, Globals.GetCaseStarCount("01"));

		QnLocation marker = new GameObject("m").AddComponent<QnLocation>();
		marker.locationName = loc.name;
		marker.LoadSavedValues();
		Assert.Equal(5, marker.starCountValue);
		Assert.Equal(2, marker.hoPlays);
	}

	[Fact]
	public void CaseMapAndStarTotalComeFromTheChapterBundles()
	{
		// Both values are read from chapter bundle data.
		Assert.Equal("05_00_reporters_story_map", Globals.GetCaseMapLevel("05"));
		Assert.Equal(30, Globals.GetCaseTotalStarCount("05"));
	}
}
