/*
 * Boot tests run the splash scene in simulated time and check what booting leaves behind. They
 * cover the logo read from streaming assets, the retry dialog when a character bundle is missing,
 * a new game versus continuing the save, the first chapter picked by the game number, the energy
 * refill notification and the logo art for each game number. Each test starts from the fresh world
 * GameTest builds, and most go through Boot, which waits until the Play button has faded in.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void SplashBootsTheGameAndFadesInTheMenu()
	{
		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0, 0, 0, 0, 0, 0, 0, 0, 73, 72, 68, 82, 0, 0, 1, 64, 0, 0, 0, 200 };
		// The image has to be in StreamingAssetsPath before Boot, because the splash reads
		// logo.png while booting. The width check below shows the sprite was built from this file.
		File.WriteAllBytes(Path.Combine(EngineHost.StreamingAssetsPath, "logo.png"), png);
		SceneSplashScreen splash = Boot();

		Assert.Equal(320, splash.pellaRaSplash.GetComponent<SpriteRenderer>().sprite.texture.width);
		Assert.False(splash.pellaRaSplash.gameObject.activeSelf);
		// These checks are what a complete boot leaves. The missing-bundle test below expects the
		// opposite of each until its retry succeeds.
		Assert.NotNull(Game._saveManager);
		Assert.Equal("menu", TGlobalSingleton<QnAudio>.Instance.GetCurrentMusicPlayingName());
		Assert.False(Globals.assetLoadingInterrupted);
		Assert.True(splash.hudObject.activeSelf);
	}

	[Fact]
	public void MissingBundleAsksForARetryThatBootsOnceItIsThere()
	{
		// Removing one character bundle from the platform folder makes the asset loading during
		// boot fail.
		string bundle = Path.Combine(EngineHost.StreamingAssetsPath, "StandaloneWindows", "characters_mickey");
		File.Delete(bundle);
		// Boot is not used here, because its wait for the Play button to fade in would fail while
		// loading is stuck.
		SceneManager.LoadScene(GameHost.SPLASH);
		SceneSplashScreen splash = Object.FindObjectOfType<SceneSplashScreen>();
		// Allows up to 30 s of simulated time for the failure to show as the HUD's notify dialog.
		Assert.True(EngineHost.RunUntil(() => splash.hudObject.activeSelf && Hud._notifyDialog.IsVisible(), 30f));
		Assert.True(Globals.assetLoadingInterrupted);
		// Three more seconds show that nothing proceeds while the dialog waits: there is still no
		// save manager, and the Play button stays fully transparent.
		EngineHost.RunFor(3f);
		Assert.Null(Game._saveManager);
		Assert.Equal("Retry", Hud._notifyDialogButtonText._textMeshProUgui.text);
		Assert.Equal(0f, splash.btnPlay.GetAlpha());

		// An empty file is enough for the retry to get past the bundle. The click on the dialog's
		// button then starts loading again.
		File.WriteAllBytes(bundle, new byte[0]);
		EngineHost.Click(Hud._notifyDialogButton._event.gameObject);
		// After the retry, the boot ends as in the first test: the dialog is gone, the flag is
		// cleared, the save manager exists and the menu music plays.
		Assert.True(EngineHost.RunUntil(() => splash.btnPlay.GetAlpha() >= 1f, 30f));
		Assert.False(Hud._notifyDialog.IsVisible());
		Assert.False(Globals.assetLoadingInterrupted);
		Assert.NotNull(Game._saveManager);
		Assert.Equal("menu", TGlobalSingleton<QnAudio>.Instance.GetCurrentMusicPlayingName());
	}

	[Fact]
	public void PlayStartsANewGameThenContinuesTheSave()
	{
		// A first run has no save, so Play starts chapter 1 and opens the castle map.
		PlayInto(GameHost.CASTLE_MAP);
		Assert.Equal(1, Globals.CurrentChapter);
		Assert.Equal(1, Globals.LastChapter);
		// Starting a new game schedules the daily reward notification (id 2) one day ahead, which
		// is 86400 s.
		var daily = Assert.Single(UTNotifications.Manager.Instance.Scheduled, n => n.Id == 2);
		Assert.Equal(86400, daily.TriggerInSeconds);
		Assert.Equal("Your daily reward is waiting for you!", daily.Text);

		// Restart keeps Root, so the save from the first run is still on disk, and it clears the
		// scheduled list. Play then continues into the main menu, and the missing id 2 shows that
		// a continued game schedules no daily notification.
		Restart();
		SceneSplashScreen splash = Boot();
		EngineHost.Click(splash.btnPlay.gameObject);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.MAIN_MENU, 10f));
		Assert.Equal(1, Globals.LastChapter);
		Assert.DoesNotContain(UTNotifications.Manager.Instance.Scheduled, n => n.Id == 2);
	}

	[Theory]
	[InlineData("GAME_2", 8, "08_00_murder_investigation")]
	[InlineData("GAME_3", 15, "15_00_port")]
	public void GameNumberPicksTheFirstChapter(string game, int chapter, string scene)
	{
		// Set before Boot so the splash reads it. Each later game starts at its own first chapter
		// and scene.
		QnGlobals.gameNum = game;
		SceneSplashScreen splash = Boot();
		EngineHost.Click(splash.btnPlay.gameObject);
		// One second is enough for Play to set the chapter and next scene; the test does not wait
		// for the scene itself.
		EngineHost.RunFor(1f);
		Assert.Equal(chapter, Globals.CurrentChapter);
		Assert.Equal(chapter, Globals.LastChapter);
		Assert.Equal(scene, QnGlobals.NextScene);
	}

	[Fact]
	public void EnergyBelowTheMaximumSchedulesTheRefillNotification()
	{
		Boot();
		// Both are set so the refill time depends only on the 15 points spent.
		Hud.MaxEnergy = Hud.Energy = 50;
		Assert.True(Hud.SpendEnergy(15));
		UTNotifications.ScheduledNotification refill = Assert.Single(UTNotifications.Manager.Instance.Scheduled);
		Assert.Equal(0, refill.Id);
		// 15 points at 120 s each, the regeneration rate EconomyTests measures, gives 1800 s. The
		// refill notification uses id 0.
		Assert.Equal(15 * 120, refill.TriggerInSeconds);
		Assert.Equal("Your case is waiting", refill.Title);
		Assert.Equal("Your energy is full again. Come back and continue the investigation!", refill.Text);
	}

	[Theory]
	[InlineData("GAME_1", -1, 0, "Who did it?")]
	[InlineData("GAME_2", 1, 1, "Homicide")]
	[InlineData("GAME_3", 2, 2, "Crime files")]
	public void LogoShowsTheGamesNumberAndSubtitle(string game, int number, int image, string subtitle)
	{
		QnGlobals.gameNum = game;
		// Three different 1x1 sprites let each check tell which one a component took. Index 0 is
		// used only as subtitle art.
		Sprite[] art = new Sprite[3];
		for (int i = 0; i < art.Length; i++)
		{
			art[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		}
		GameObject logo = null;
		// The splash is rebuilt with a logo whose parts carry the components under test. The logo
		// stays inactive until every sprite field is assigned, so the components start up with
		// their art in place.
		EngineHost.RegisterScene(GameHost.SPLASH, () =>
		{
			GameHost.BuildSplash();
			logo = new GameObject("logo");
			logo.SetActive(false);
			LogoNumber num = GameHost.Child(logo, "number").AddComponent<LogoNumber>();
			num.gameObject.AddComponent<SpriteRenderer>();
			num.num2 = art[1];
			num.num3 = art[2];
			LogoSubtitleImage image = GameHost.Child(logo, "subtitle_image").AddComponent<LogoSubtitleImage>();
			image.gameObject.AddComponent<UnityEngine.UI.Image>();
			image.subtitle1 = art[0];
			image.subtitle2 = art[1];
			image.subtitle3 = art[2];
			GameHost.Child(logo, "subtitle").AddComponent<TMPro.TextMeshPro>().gameObject.AddComponent<LogoSubtitle>();
			logo.SetActive(true);
		});
		SceneManager.LoadScene(GameHost.SPLASH);
		TMPro.TextMeshPro text = logo.GetComponentInChildren<TMPro.TextMeshPro>();
		// Right after loading, the subtitle reads as written; within 10 s it turns into upper
		// case.
		Assert.Equal(subtitle, text.text);
		Assert.True(EngineHost.RunUntil(() => text.text == subtitle.ToUpper(), 10f));
		// GAME_1, with number -1, expects no number sprite at all; the other games show art[1] or
		// art[2].
		Assert.Equal(number < 0 ? null : art[number], logo.GetComponentInChildren<LogoNumber>().GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(art[image], logo.GetComponentInChildren<LogoSubtitleImage>().GetComponent<UnityEngine.UI.Image>().sprite);
	}
}
