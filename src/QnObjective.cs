using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One slot of the objectives panel: the objective's thumbnail, type icon and star cost. Clicking
/// a slot spends the stars and starts the objective; clicking a timed objective in progress pays
/// its cash cost to finish it at once.
/// </summary>
public class QnObjective : MonoBehaviour
{
	/// <summary>
	/// Same order as Objective.ObjectiveType; indexes the HUD's objective icons.
	/// </summary>
	public enum ObjectiveIcon
	{
		CLUE,
		DIALOGUE,
		PUZZLE,
		TIMED,
		PHOTO_PUZZLE
	}

	public QnElement star;

	public TextMeshProUGUI starCountText;

	public Image icon;

	private Objective _objective;

	private Sprite _thumbnail;

	private void Start()
	{
		// The slot's own button clicks the objective.
		QnEvent qnEvent = GetComponent<QnEvent>();
		if (qnEvent != null)
		{
			qnEvent.PointerUpAction = Click;
		}
	}

	public void SetObjective(Objective objective, Sprite thumbnail)
	{
		_objective = objective;
		_thumbnail = thumbnail;
		GetComponent<QnElement>()._image.sprite = thumbnail;
		starCountText.text = objective.starCount.ToString();
		icon.sprite = TPlainSingleton<QnHudController>.Instance.GetObjectiveIcon((ObjectiveIcon)objective.type);
		// The star cost is shown until the objective is started.
		if (objective.currentState != Objective.ObjectiveState.ACTIVE || objective.starCount <= 0)
		{
			star.Hide(0f, true);
		}
		else
		{
			star.Show();
		}
	}

	public void Click()
	{
		if (_objective.currentState == Objective.ObjectiveState.IN_PROGRESS)
		{
			// Paying the cash cost solves a timed objective without waiting; short coins show
			// out-of-cash.
			if (_objective.type == Objective.ObjectiveType.TIMED)
			{
				TGlobalSingleton<QnGlobals>.Instance.PayTimedObjective(_objective.name);
			}
			return;
		}
		QnHudController hud = TPlainSingleton<QnHudController>.Instance;
		if (_objective.starCount > hud.Stars)
		{
			hud.ShowOutOfStars();
			return;
		}
		hud.SpendStars(_objective.starCount, this);
		TGlobalSingleton<QnGlobals>.Instance.StartObjective(_objective.name);
		SetObjective(_objective, _thumbnail);
	}
}
