/// <summary>
/// One shop offer: the shop tab it is listed on, its title (a localisation key), the price in
/// coins and the reward it gives.
/// </summary>
[System.Serializable]
public class QnShopItemInfo
{
	public int tab;

	public string title = "";

	public int price;

	public int amount;

	public QnDailyReward.RewardType rewardType;
}
