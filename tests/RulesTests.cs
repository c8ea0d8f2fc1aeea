using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ProbeScene : TSceneCode
{
	public readonly List<string> Got = new List<string>();

	void OnCasePointerUp(int index) { Got.Add("case " + index); }

	void OnPing(string p) { Got.Add("ping " + p); }

	IEnumerator OnLater(string p)
	{
		Got.Add("start " + p);
		yield return null;
		Got.Add("end " + p);
	}
}

public class RulesTests : GameTest
{
	const string PROBE = "00_09_probe";

	ProbeScene OpenProbe()
	{
		EngineHost.RegisterScene(PROBE, () =>
		{
			GameHost.Camera();
			GameObject root = new GameObject(PROBE);
			root.SetActive(false);
			foreach (string name in new[] { "help_button", "case_07", "tutorial_holder" })
			{
				GameHost.Child(root, name).AddComponent<QnElement>().gameObject.AddComponent<QnEvent>();
			}
			root.AddComponent<ProbeScene>();
			root.SetActive(true);
		});
		Boot();
		Game.SwitchScene(PROBE);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == PROBE, 5f));
		EngineHost.Frame();
		return UnityEngine.Object.FindObjectOfType<ProbeScene>();
	}

	static QnElement Find(string name) => GameObject.Find(name).GetComponent<QnElement>();

	[Fact]
	public void SaveStateRoundTripsWriterReaderAndASceneWithItsVersion()
	{
		MemoryStream ms = new MemoryStream();
		QnBinaryWriter w = new QnBinaryWriter(ms, "f");
		w.WriteInt(-7);
		w.WriteBool(true);
		w.WriteString(null);
		w.WriteString("ključ ✓");
		w.Close();
		QnBinaryReader r = new QnBinaryReader(new MemoryStream(ms.ToArray()), null);
		Assert.Equal(-7, r.ReadInt());
		Assert.True(r.ReadBool());
		Assert.Equal("", r.ReadString());
		Assert.Equal("ključ ✓", r.ReadString());

		ProbeScene probe = OpenProbe();
		QnElement help = Find("help_button"), note = Find("tutorial_holder");
		note.Show(0.25f);
		help.Hide(0f, true);
		probe.playMusicOnOpen = false;
		QnScene scene = Game.RegisterScene(PROBE);
		scene.saveState.Save("p", PROBE);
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
		Assert.Equal("no_such_key", Game.GetLocalText("no_such_key"));
		int raised = 0;
		Game.LocalizationLoaded += () => raised++;
		Game.ChangeLanguage("Klingon");
		Assert.Equal(1, raised);
		Assert.Equal("Coins", Game.GetLocalText("cash"));
		Assert.Equal("English", Globals.appSettings.language);
	}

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
		Globals.hoTutorialCompleted = true;
		Game.disabledInput = false;
		EngineHost.Click(GameObject.Find("help_button"));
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
		e.FadeOut(0.3f, 0.2f, -1, false);
		e.AnimateScale(0.3f, 2f, true, () => done = true);
		e.AnimateMove(0.3f, new Vector3(1f, 2f, 3f), true, true);
		EngineHost.RunFor(0.5f, 0.07f);
		Assert.Equal(0.2f, e.GetAlpha());
		Assert.True(e.gameObject.activeSelf);
		Assert.Equal(new Vector3(2f, 2f, 1f), e.transform.localScale);
		Assert.Equal(new Vector3(1f, 2f, 3f), e.transform.position);
		Assert.True(done);

		e.Wobble(0.3f, 3f, 2f);
		e.Hide(0.3f, false);
		EngineHost.RunFor(0.5f, 0.07f);
		Assert.Equal(new Vector3(2f, 2f, 1f), e.transform.localScale);
		Assert.Equal(0f, e.GetAlpha());
		Assert.True(e.gameObject.activeSelf);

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
		ProbeScene probe = OpenProbe();
		Globals.Signal(PROBE, "OnPing", 1f, "a");
		Globals.Signal("01_00_castle_map", "OnPing", 0f, "b");
		EngineHost.RunFor(0.9f);
		Assert.Empty(probe.Got);
		EngineHost.RunFor(0.2f);
		Assert.Equal(new[] { "ping a" }, probe.Got);

		Globals.Signal(PROBE, "OnLater", 0f, "c");
		EngineHost.Frame();
		Assert.Equal("start c", probe.Got[^1]);
		EngineHost.Frame();
		Assert.Equal("end c", probe.Got[^1]);

		Globals.Signal(PROBE, "OnPing", 0.5f, "d");
		Globals.AbortSignal(PROBE, "OnPing");
		EngineHost.RunFor(1f);
		Assert.DoesNotContain("ping d", probe.Got);
	}

	[Fact]
	public void ActionsArePendingPerSceneUntilRemoved()
	{
		QnGameAction a = new QnGameAction(QnGameAction.QnGameActionType.DIALOG, "intro") { id = "1" };
		QnGameAction b = new QnGameAction(QnGameAction.QnGameActionType.MINIGAME, "mg") { id = "2" };
		Globals.ScheduleAction("01_00_castle_map", a);
		Globals.ScheduleAction("02_00_marina_map", b);
		Assert.Same(b, Globals.pendingAction);
		Assert.Same(a, Globals.pendingActions["01_00_castle_map"]);

		Globals.RemoveAction("01_00_castle_map");
		Globals.RemoveAction(null);
		Assert.Same(b, Globals.pendingAction);
		Assert.False(Globals.pendingActions.ContainsKey("01_00_castle_map"));
		Globals.RemoveAction("02_00_marina_map");
		Assert.Null(Globals.pendingAction);
		Assert.Empty(Globals.pendingActions);
	}

	[Fact]
	public void LocationStarsFollowTheScoreNeverDropAndComeBackToTheMarker()
	{
		Boot();
		Globals.CurrentChapter = Globals.LastChapter = 1;
		QnGlobals.QnLocationInfo loc = new QnGlobals.QnLocationInfo { name = "01_01_front_of_the_house", starCount = 1, hoPlays = 4 };
		Globals.selectedLocation = loc;
		foreach (var (score, stars) in new[] { (250000, 2), (50000, 2), (900000, 5) })
		{
			loc.score = score;
			Globals.UpdateLocationStarCount();
			Assert.Equal(stars, loc.starCount);
		}
		Assert.Equal(4, Hud.Stars);
		Assert.Equal(300000, Globals.GetNextStarScore(0, 2));
		Assert.Equal(0, Globals.GetNextStarScore(0, 5));

		Hud.UpdateHoPlays();
		Assert.Equal(1, loc.hoPlays);
		Hud.UpdateHoPlays();
		Globals.SaveLocation(loc);
		Globals.SaveLocation(new QnGlobals.QnLocationInfo { name = "02_01_street", starCount = 3 });
		loc.starCount = 0;
		Assert.Equal(5, Globals.GetCaseStarCount("01"));

		QnLocation marker = new GameObject("m").AddComponent<QnLocation>();
		marker.locationName = loc.name;
		marker.LoadSavedValues();
		Assert.Equal(5, marker.starCountValue);
		Assert.Equal(2, marker.hoPlays);
	}

	[Theory]
	[InlineData("1", "01_00_castle_map", 15)]
	[InlineData("05", "05_00_reporters_story_map", 30)]
	[InlineData("4", "04_00_samanthas_house_map", 25)]
	public void CaseMapAndStarTotalComeFromTheChapterBundles(string chapter, string map, int total)
	{
		Assert.Equal(map, Globals.GetCaseMapLevel(chapter));
		Assert.Equal(total, Globals.GetCaseTotalStarCount(chapter));
	}

	[Theory]
	[InlineData(3725, 0, 0, "01:02:05")]
	[InlineData(694861, 1, 1, "01:01:01")]
	[InlineData(1296000, 2, 1, "00:00:00")]
	[InlineData(-5, 0, 0, "00:00:00")]
	public void SecondsSplitIntoWeeksDaysAndClockTime(int seconds, int weeks, int days, string time)
	{
		int w = QnUtil.SecondsToWeeks(seconds);
		seconds -= w * 604800;
		int d = QnUtil.SecondsToDays(seconds);
		seconds -= d * 86400;
		Assert.Equal((weeks, days, time), (w, d, QnUtil.SecondsToTimeString(seconds)));
	}
}
