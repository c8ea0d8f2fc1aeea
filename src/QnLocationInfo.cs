using UnityEngine;
using TMPro;

/// <summary>
/// The location panel opened from a map marker: name, energy cost, stars, highscore and the
/// score of the next star. Play spends the energy and enters the location; with too little
/// energy it shows out-of-energy. Not to be confused with the data class QnGlobals.QnLocationInfo.
/// </summary>
public class QnLocationInfo : MonoBehaviour
{
	public TextMeshProUGUI locationNameText;

	public TextMeshProUGUI energyCostText;

	public TextMeshProUGUI highscoreText;

	public TextMeshProUGUI nextStarScoreText;

	/// <summary>
	/// One element per star of the location; the first starCount are shown.
	/// </summary>
	public QnElement[] stars = new QnElement[0];

	public QnElement playButton;

	private int _energyCost;

	private void Start()
	{
		// The play button plays.
		if (playButton != null && playButton.GetComponent<QnEvent>() != null)
		{
			playButton.GetComponent<QnEvent>().PointerUpAction = Play;
		}
	}

	public void SetInfo(string locationName, string energyCost, int starCount, int highscore, int nextStarScore)
	{
		_energyCost = int.Parse(energyCost);
		locationNameText.text = TGlobalSingleton<QnGame>.Instance.GetLocalText(locationName);
		energyCostText.text = energyCost;
		highscoreText.text = highscore.ToString();
		nextStarScoreText.text = nextStarScore.ToString();
		for (int i = 0; i < stars.Length; i++)
		{
			if (i < starCount)
			{
				stars[i].Show();
			}
			else
			{
				stars[i].Hide(0f, true);
			}
		}
	}

	/// <summary>
	/// EnterLocation itself neither checks nor spends energy, so the panel does both.
	/// </summary>
	public void Play()
	{
		QnHudController hud = TPlainSingleton<QnHudController>.Instance;
		if (hud.CheckRequiredEnergy(_energyCost))
		{
			hud.SpendEnergy(_energyCost);
			hud.EnterLocation();
		}
		else
		{
			hud.ShowOutOfEnergy();
		}
	}
}
