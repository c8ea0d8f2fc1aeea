/*
 * Checks persistence end to end. Each test changes HUD values, settings or globals, saves into the
 * Player folder under PersistentDataPath, then calls Restart followed by Boot, so everything
 * checked afterwards comes back from disk. The reset test also seeds a cloud save folder and
 * verifies what is deleted there and in the profile, what is kept, and that the reset ends by
 * quitting.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveSettingsTests : GameTest
{
	/// <summary>
	/// Music volume on the audio singleton's source; 0 is expected while music is off.
	/// </summary>
	private static AudioSource Music => TGlobalSingleton<QnAudio>.Instance.GetComponent<AudioSource>();
	private string Profile => Path.Combine(EngineHost.PersistentDataPath, "Player");

	[Fact]
	public void SaveWritesTheProfileAndARestartContinuesFromIt()
	{
		PlayInto(GameHost.CASTLE_MAP);
		// The intro video plays on the first visit; after the restart it must not play again, so
		// the visit is restored from the saved scene file.
		Assert.True(Hud._videoPlayer.isPlaying);
		Hud.UpdateCoins(77);
		Hud.UpdateStars(4);
		Game._saveManager.SaveGame();
		Game._saveManager.SaveAppGlobals();
		// One .bgs file each for game globals, app globals and the visited scene.
		foreach (string name in new[] { "GAMEGLOBALS", "APPGLOBALS", GameHost.CASTLE_MAP })
		{
			Assert.True(File.Exists(Path.Combine(Profile, name + ".bgs")), name);
		}

		Restart();
		SceneSplashScreen splash = Boot();
		EngineHost.Click(splash.btnPlay.gameObject);
		EngineHost.RunFor(1f);
		Assert.Equal(77, Hud.Coins);
		Assert.Equal(4, Hud.Stars);
		Game.SwitchScene(GameHost.CASTLE_MAP);
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.CASTLE_MAP, 30f));
		EngineHost.RunFor(1f);
		Assert.False(Hud._videoPlayer.isPlaying);
	}

	[Fact]
	public void ResetGameDeletesTheProfileButKeepsSoundPrefsAndThePurchase()
	{
		// The cloud folder is seeded so the reset can be shown to remove the game globals copy but
		// keep the purchase file.
		string cloud = Path.Combine(Amazon.S3.AmazonS3Client.ServiceFolder, "hiddeninvestigation", "FacebookSaves", "HI1", "Player");
		Directory.CreateDirectory(cloud);
		File.WriteAllText(Path.Combine(cloud, "GAMEGLOBALS.bgs"), "x");
		File.WriteAllText(Path.Combine(cloud, "purchasedFullGame.bgs"), "x");
		PlayInto(GameHost.CASTLE_MAP);
		EngineHost.RunFor(EngineHost.ClipLength);
		// Music is switched off before the reset, so MusicOn being 0 afterwards shows the
		// preference survives; untouched SoundFXOn stays 1.
		Hud.ToggleMusic();
		Game._saveManager.SaveGame();
		Assert.True(Directory.Exists(Profile));

		Hud.ShowResetGameDialog();
		Hud.ResetGameClicked();
		EngineHost.RunFor(1f);
		Assert.False(Directory.Exists(Profile));
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("SoundFXOn"));
		Assert.Equal(0, Globals.LastChapter);
		Assert.False(File.Exists(Path.Combine(cloud, "GAMEGLOBALS.bgs")));
		Assert.True(File.Exists(Path.Combine(cloud, "purchasedFullGame.bgs")));
		Assert.Equal("The game has been reset. Please start it again.", Hud._notifyDialogText._textMeshProUgui.text);
		// Confirming the reset notice asks the application to quit.
		EngineHost.Click(Hud._notifyDialogButton._event.gameObject);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void SettingsTakeEffectPersistAndComeBackAtStart()
	{
		PlayInto(GameHost.CASTLE_MAP);
		EngineHost.RunFor(EngineHost.ClipLength);
		Hud.ShowSettings();
		// Each toggle starts on, so one click turns it off.
		foreach (QnToggle toggle in new[] { Hud._musicToggle, Hud._sfxToggle, Hud._cellularDataToggle })
		{
			EngineHost.Click(toggle.gameObject);
			Assert.False(toggle.activated);
		}
		Hud.HideSettings();
		// Closing settings applies the music volume and writes both sound preferences.
		Assert.Equal(0f, Music.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
		Assert.Equal(0, PlayerPrefs.GetInt("SoundFXOn"));
		Hud.ShowSupport();
		Assert.True(Hud.helpScreen.IsVisible());
		Hud.HideSupport();
		Hud.ExitGame();
		Assert.True(Hud._areYouSureDialog.gameObject.activeSelf);
		Hud.ExitGameDialog_No();
		Assert.False(Hud._areYouSureDialog.gameObject.activeSelf);

		Hud.ShowLanguageMenu();
		Hud.ChangeLanguage("English");
		// Changing the language writes APPGLOBALS at once and then returns to the splash scene.
		Assert.True(File.Exists(Path.Combine(Profile, "APPGLOBALS.bgs")));
		Assert.True(EngineHost.RunUntil(() => ActiveScene == GameHost.SPLASH && Object.FindObjectOfType<SceneSplashScreen>() != null, 10f));

		Restart();
		SceneSplashScreen splash = Boot();
		Assert.False(Globals.appSettings.musicEnabled);
		Assert.False(Globals.appSettings.soundEnabled);
		Assert.False(Globals.appSettings.dataEnabled);
		Assert.False(Hud._musicToggle.activated);
		Assert.Equal(0f, Music.volume);

		// Closing the settings saves them, also after the language change wrote them.
		EngineHost.Click(splash.btnPlay.gameObject);
		EngineHost.RunFor(1f);
		Hud.ShowSettings();
		// Music and cellular data go back on while sound effects stay off.
		EngineHost.Click(Hud._musicToggle.gameObject);
		EngineHost.Click(Hud._cellularDataToggle.gameObject);
		Hud.HideSettings();
		Restart();
		Boot();
		Assert.True(Globals.appSettings.musicEnabled);
		Assert.True(Globals.appSettings.dataEnabled);
	}

	[Fact]
	public void GlobalsAndAppSettingsComeBackFieldByField()
	{
		// Sets one value of every saved kind so each field can be checked after reloading.
		Boot();
		Globals.CurrentChapter = 3;
		Globals.LastChapter = 3;
		Hud.UpdateStars(9);
		Hud.PhotoPiece = 4;
		Hud.Hint = 7;
		Hud.Magnet = 2;
		Globals.photoPuzzleComplete[2] = true;
		Globals.AddObjectiveInvestigation("find_key", "03_01_bank", "key", 1);
		QnGameAction action = new QnGameAction(QnGameAction.QnGameActionType.OBJECTIVE, "find_key") { id = "5" };
		Globals.ScheduleAction("03_00_hospital_map", action);
		Globals.SaveLocation(new QnGlobals.QnLocationInfo { name = "03_01_bank", hoPlays = 3, starCount = 2, highscore = 250000 });
		Globals.UnlockLocation("03_01_bank");
		// The store is made to answer as paid, so BuyFullGame sets fullGamePurchased.
		Store.FullGameStore.AnswerPaidForTest();
		QnPurchasing.Instance.BuyFullGame();
		Globals.SetNewChapterCountdown(3600, 50);
		Globals.appSettings.language = "English";
		Globals.appSettings.soundEnabled = false;
		Globals.appSettings.dataEnabled = false;
		Game._saveManager.persistentSaveGame = true;
		Game._saveManager.SaveGameGlobals();
		Game._saveManager.SaveAppGlobals();

		Restart();
		Boot();
		// Set again after Restart and before loading.
		Game._saveManager.persistentSaveGame = true;
		Game._saveManager.LoadGameGlobals();
		Assert.Equal(3, Globals.LastChapter);
		Assert.Equal(9, Hud.Stars);
		Assert.Equal(4, Hud.PhotoPiece);
		Assert.Equal(7, Hud.Hint);
		Assert.Equal(2, Hud.Magnet);
		Assert.True(Globals.photoPuzzleComplete[2]);
		Assert.Equal("key", Assert.Single(Globals.GetObjectives()).item);
		// The restored pending action is the same object stored under the hospital map.
		Assert.Same(Globals.pendingActions["03_00_hospital_map"], Globals.pendingAction);
		Assert.Equal("5", Globals.pendingAction.id);
		Assert.Equal(250000, Globals.GetSavedLocation("03_01_bank").highscore);
		Assert.True(Globals.IsLocationUnlocked("03_01_bank"));
		Assert.True(Globals.fullGamePurchased);
		Assert.Equal(3600, Globals.NewChapterActualTime);
		Assert.False(Globals.appSettings.soundEnabled);
		// Music was never changed, so it comes back on.
		Assert.True(Globals.appSettings.musicEnabled);
		Assert.False(Globals.appSettings.dataEnabled);
		// The sound effects toggle mirrors the loaded soundEnabled.
		Assert.False(Hud._sfxToggle.activated);
	}
}
