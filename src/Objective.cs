using UnityEngine;

/// <summary>
/// An objective: a definition in a map's ObjectivesData, or an active copy kept by QnGlobals.
/// Active objectives go ACTIVE (shown with their star cost), IN_PROGRESS (stars spent) and
/// COMPLETED (solved, then removed).
/// </summary>
[System.Serializable]
public class Objective
{
	public enum ObjectiveType
	{
		CLUE,
		DIALOGUE,
		PUZZLE,
		TIMED,
		PHOTO_PUZZLE
	}

	public enum ObjectiveState
	{
		ACTIVE,
		IN_PROGRESS,
		COMPLETED
	}

	public string name;
	public ObjectiveType type;
	public ObjectiveState currentState = ObjectiveState.ACTIVE;
	// CLUE: the HO scene and the item found there.
	public string location;
	public string item;
	public int imageId = -1;
	public int starCount;
	// TIMED: seconds to wait, or the coins that solve it at once.
	public float time;
	public int cashCost;
	public Sprite cluePopup;
	public Sprite thumbnail;

	// Runtime values of an active objective: its chapter and the seconds a TIMED one has left.
	[HideInInspector]
	public int chapter;
	[HideInInspector]
	public float timeLeft;
}
