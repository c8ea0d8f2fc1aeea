using System;
using UnityEngine;

/// <summary>
/// Grants rewards to the HUD's counters and fills the daily-reward dialog.
/// </summary>
public class QnDailyReward : MonoBehaviour
{
	// The first four are the grantable ones (the HUD picks 0 to 3 at random).
	public enum RewardType
	{
		ENERGY = 0,
		HINT = 1,
		MAGNET = 2,
		MONEY = 3,
		PHOTO_PIECE = 4,
		CLAIMED = 5
	}

	// Amount of the daily reward per grantable type.
	private static readonly int[] DAILY_AMOUNTS = { 5, 2, 2, 50 };

	public void Award(RewardType type, int amount)
	{
		QnHudController hud = TPlainSingleton<QnHudController>.Instance;
		switch (type)
		{
		case RewardType.ENERGY:
			hud.Energy += amount;
			break;
		case RewardType.HINT:
			hud.Hint += amount;
			break;
		case RewardType.MAGNET:
			hud.Magnet += amount;
			break;
		case RewardType.MONEY:
			hud.Coins += amount;
			break;
		case RewardType.PHOTO_PIECE:
			hud.PhotoPiece += amount;
			break;
		}
		Debug.Log("Awarded " + type + " +" + amount);
	}

	/// <summary>
	/// Picks today's reward (the four types in turn by day), grants it and shows it on the
	/// dialog's reward view; the pending daily reward is then claimed.
	/// </summary>
	public void SetPackRewards()
	{
		RewardType type = (RewardType)(DateTime.UtcNow.DayOfYear % 4);
		int amount = DAILY_AMOUNTS[(int)type];
		Award(type, amount);

		QnReward view = TPlainSingleton<QnHudController>.Instance._dailyReward.GetComponentInChildren<QnReward>(true);
		view.SetRewardItem(type, amount);
		TGlobalSingleton<QnGlobals>.Instance.ShowDailyReward = false;
	}
}
