using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void SplashBootsTheGameAndFadesInTheMenu()
	{
		SceneSplashScreen splash = Boot();

		Assert.NotNull(Game._saveManager);
		Assert.NotNull(Globals.appSettings);
		Assert.Equal("menu", TGlobalSingleton<QnAudio>.Instance.GetCurrentMusicPlayingName());
		Assert.False(Globals.assetLoadingInterrupted);
		// The bar counts chapter 1's bundles and one more out of chapter1.Length + 5.
		int steps = Game.assetBundleManager.chapter1.Length;
		Assert.Equal((1.0f / (steps + 5)) * (steps + 1), splash.loading_bar._material.GetFloat("_FillX"), 3);
		Assert.True(splash.hudObject.activeSelf);
	}
}
