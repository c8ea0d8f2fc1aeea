using UnityEngine;
using TMPro;

/// <summary>
/// The dialog at the end of a hidden-object round: location, scores, stars, energy cost and two
/// reward choices.
/// </summary>
public class QnHoScoreInfo : MonoBehaviour
{
	public TextMeshProUGUI locationNameText;

	public TextMeshProUGUI hoScoreText;

	public TextMeshProUGUI scoreText;

	public TextMeshProUGUI highscoreText;

	public TextMeshProUGUI baseScoreText;

	public TextMeshProUGUI accuracyScoreText;

	public TextMeshProUGUI timeScoreText;

	public TextMeshProUGUI energyCostText;

	/// <summary>
	/// One element per star of the location; the first starCount are shown.
	/// </summary>
	public QnElement[] stars = new QnElement[0];

	/// <summary>
	/// Shown when the round belonged to an objective in progress.
	/// </summary>
	public QnElement objectiveInfo;

	public QnElement rewardChoiceOne;

	public QnElement rewardChoiceTwo;

	private QnDailyReward.RewardType[] _rewardTypes = new QnDailyReward.RewardType[] { QnDailyReward.RewardType.CLAIMED, QnDailyReward.RewardType.CLAIMED };

	private int[] _rewardAmounts = new int[] { -1, -1 };

	public void SetValues(string locationName, int starCount, int hoScore, int energyCost, int highscore, int score, int baseScore, int accuracyScore, int timeScore, int previousStars, Objective objective)
	{
		locationNameText.text = locationName;
		hoScoreText.text = hoScore.ToString();
		scoreText.text = score.ToString();
		highscoreText.text = highscore.ToString();
		baseScoreText.text = baseScore.ToString();
		accuracyScoreText.text = accuracyScore.ToString();
		timeScoreText.text = timeScore.ToString();
		energyCostText.text = energyCost.ToString();
		for (int i = 0; i < stars.Length; i++)
		{
			if (i < starCount)
			{
				stars[i].Show();
				// Stars gained in this round play their animation.
				if (i >= previousStars)
				{
					stars[i].Animate(1);
				}
			}
			else
			{
				stars[i].Hide(0f, true);
			}
		}
		if (objective != null)
		{
			objectiveInfo.Show();
		}
		else
		{
			objectiveInfo.Hide(0f, true);
		}
	}

	/// <summary>
	/// The two reward choices; CLAIMED with amount -1 is an empty choice.
	/// </summary>
	public void SetReward(QnDailyReward.RewardType choiceOneType, int choiceOneAmount, QnDailyReward.RewardType choiceTwoType, int choiceTwoAmount)
	{
		_rewardTypes[0] = choiceOneType;
		_rewardAmounts[0] = choiceOneAmount;
		_rewardTypes[1] = choiceTwoType;
		_rewardAmounts[1] = choiceTwoAmount;
		ShowChoice(rewardChoiceOne, 0);
		ShowChoice(rewardChoiceTwo, 1);
	}

	public bool HasReward(int index)
	{
		return _rewardTypes[index] != QnDailyReward.RewardType.CLAIMED;
	}

	public void OnHoExit()
	{
		SetReward(QnDailyReward.RewardType.CLAIMED, -1, QnDailyReward.RewardType.CLAIMED, -1);
	}

	private void ShowChoice(QnElement choice, int index)
	{
		if (HasReward(index))
		{
			choice.Show();
			if (choice._textMeshProUgui != null)
			{
				choice._textMeshProUgui.text = _rewardTypes[index].ToString() + " +" + _rewardAmounts[index];
			}
		}
		else
		{
			choice.Hide(0f, true);
		}
	}
}
