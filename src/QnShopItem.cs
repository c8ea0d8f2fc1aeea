using UnityEngine;
using TMPro;

/// <summary>
/// Shows one shop offer (title, amount, price) and buys it with coins.
/// </summary>
public class QnShopItem : MonoBehaviour
{
	public TextMeshProUGUI titleText;

	public TextMeshProUGUI amountText;

	public TextMeshProUGUI priceText;

	private QnShopItemInfo _item;

	private void Start()
	{
		// The item's own button buys it unless something else was assigned to it.
		QnEvent qnEvent = GetComponent<QnEvent>();
		if (qnEvent != null && qnEvent.PointerUpAction == null)
		{
			qnEvent.PointerUpAction = Buy;
		}
	}

	public void SetShopItem(QnShopItemInfo item)
	{
		_item = item;
		if (titleText != null)
		{
			titleText.text = TGlobalSingleton<QnGame>.Instance.GetLocalText(item.title);
		}
		if (amountText != null)
		{
			amountText.text = "+" + item.amount;
		}
		if (priceText != null)
		{
			priceText.text = item.price.ToString();
		}
	}

	/// <summary>
	/// Pays the price in coins and awards the offer; too few coins shows out-of-cash.
	/// </summary>
	public void Buy()
	{
		QnHudController hud = TPlainSingleton<QnHudController>.Instance;
		if (hud.SpendCoins(_item.price))
		{
			TGlobalSingleton<QnDailyReward>.Instance.Award(_item.rewardType, _item.amount);
		}
		else
		{
			hud.ShowOutOfCash();
		}
	}
}
