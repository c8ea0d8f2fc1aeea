using System;
using UnityEngine;

/// <summary>
/// The full-game purchase through the store. PurchasedFullGame is raised once the game is
/// unlocked.
/// </summary>
public class QnPurchasing : TGlobalSingleton<QnPurchasing>
{
	public event Action PurchasedFullGame;

	public void BuyFullGame()
	{
		Store.FullGameStore.Purchase(delegate(bool paid)
		{
			if (paid)
			{
				SetPurchaedFullGame();
			}
			else
			{
				Debug.Log("Full game purchase not completed");
			}
		});
	}

	/// <summary>
	/// Marks the full game as bought, hides the HUD's purchase button, saves the globals and
	/// raises PurchasedFullGame.
	/// </summary>
	public void SetPurchaedFullGame()
	{
		TGlobalSingleton<QnGlobals>.Instance.fullGamePurchased = true;

		TPlainSingleton<QnHudController>.Instance.HidePurchaseFullGameButton();
		TGlobalSingleton<QnGame>.Instance._saveManager.SaveGameGlobals();
		Debug.Log("Full game purchased");
		if (PurchasedFullGame != null)
		{
			PurchasedFullGame();
		}
	}
}
