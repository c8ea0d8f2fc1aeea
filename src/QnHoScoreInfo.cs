using UnityEngine;
using TMPro;

/// <summary>
/// The dialog at the end of a hidden-object round: location, scores, stars, energy cost, and two
/// reward choices of which the player takes one (ChooseReward, from the dialog's buttons).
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

	private void Start()
	{
		// The choice buttons take their reward unless something else was assigned to them.
		WireChoice(rewardChoiceOne, 0);
		WireChoice(rewardChoiceTwo, 1);
	}

	private void WireChoice(QnElement choice, int index)
	{
		if (choice == null)
		{
			return;
		}
		QnEvent qnEvent = choice.GetComponent<QnEvent>();
		if (qnEvent != null && qnEvent.PointerUpAction == null)
		{
			qnEvent.PointerUpAction = delegate
			{
				ChooseReward(index);
			};
		}
	}

	public void SetValues(string locationName, int starCount, int hoScore, int energyCost, int highscore, int score, int baseScore, int accuracyScore, int timeScore, int previousStars, Objective objective)
	{
		SetText(locationNameText, locationName);
		SetText(hoScoreText, hoScore.ToString());
		SetText(scoreText, score.ToString());
		SetText(highscoreText, highscore.ToString());
		SetText(baseScoreText, baseScore.ToString());
		SetText(accuracyScoreText, accuracyScore.ToString());
		SetText(timeScoreText, timeScore.ToString());
		SetText(energyCostText, energyCost.ToString());
		for (int i = 0; i < stars.Length; i++)
		{
			if (stars[i] == null)
			{
				continue;
			}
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
		if (objectiveInfo != null)
		{
			if (objective != null)
			{
				objectiveInfo.Show();
			}
			else
			{
				objectiveInfo.Hide(0f, true);
			}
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
		return index >= 0 && index < 2 && _rewardTypes[index] != QnDailyReward.RewardType.CLAIMED && _rewardAmounts[index] > 0;
	}

	public QnDailyReward.RewardType GetRewardType(int index)
	{
		return _rewardTypes[index];
	}

	public int GetRewardAmount(int index)
	{
		return _rewardAmounts[index];
	}

	/// <summary>
	/// Takes choice 0 (first) or 1 (second); the other choice is given up.
	/// </summary>
	public void ChooseReward(int index)
	{
		if (!HasReward(index))
		{
			return;
		}
		// The round already added its photo piece when it offered it (TSceneCode.FinishHo).
		if (_rewardTypes[index] != QnDailyReward.RewardType.PHOTO_PIECE)
		{
			TGlobalSingleton<QnDailyReward>.Instance.Award(_rewardTypes[index], _rewardAmounts[index]);
		}
		ClearRewards();
	}

	public void OnHoExit()
	{
		ClearRewards();
	}

	private void ClearRewards()
	{
		SetReward(QnDailyReward.RewardType.CLAIMED, -1, QnDailyReward.RewardType.CLAIMED, -1);
	}

	private void ShowChoice(QnElement choice, int index)
	{
		if (choice == null)
		{
			return;
		}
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

	private static void SetText(TextMeshProUGUI text, string value)
	{
		if (text != null)
		{
			text.text = value;
		}
	}
}
