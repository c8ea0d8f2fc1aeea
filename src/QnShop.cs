using UnityEngine;
using TMPro;

/// <summary>
/// The shop window with its tabs (1 = energy and free gift, 2 = special offer), the energy
/// countdown and the offers listed per tab. No ad or social service is available, so video ads
/// and the follow reward only log.
/// </summary>
public class QnShop : MonoBehaviour
{
	public QnElement shopWindow;

	public QnElement[] tabs = new QnElement[0];

	public TextMeshProUGUI energyCountdownText;

	public QnShopItemInfo[] items = new QnShopItemInfo[]
	{
		new QnShopItemInfo { tab = 0, title = "hint", price = 10, amount = 5, rewardType = QnDailyReward.RewardType.HINT },
		new QnShopItemInfo { tab = 0, title = "magnet", price = 10, amount = 3, rewardType = QnDailyReward.RewardType.MAGNET },
		new QnShopItemInfo { tab = 1, title = "energy", price = 10, amount = 10, rewardType = QnDailyReward.RewardType.ENERGY },
		new QnShopItemInfo { tab = 2, title = "energy", price = 30, amount = 50, rewardType = QnDailyReward.RewardType.ENERGY }
	};

	public void ShowShop(int tab)
	{
		shopWindow.Show();
		for (int i = 0; i < tabs.Length; i++)
		{
			if (i == tab)
			{
				tabs[i].Show();
			}
			else
			{
				tabs[i].Hide(0f, true);
			}
		}
	}

	public void WatchVideo()
	{
		Debug.Log("No video ad available");
	}

	public void FollowClicked()
	{
		Debug.Log("Follow reward not available");
	}

	public void UpdateEnergyCountdown(string text)
	{
		energyCountdownText.text = text;
	}

	/// <summary>
	/// The itemIndex-th offer listed on tab tabIndex, or null.
	/// </summary>
	public QnShopItemInfo GetShopItem(int tabIndex, int itemIndex)
	{
		int found = 0;
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].tab == tabIndex)
			{
				if (found == itemIndex)
				{
					return items[i];
				}
				found++;
			}
		}
		return null;
	}
}
