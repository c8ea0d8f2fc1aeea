using TMPro;
using UnityEngine;

/// <summary>
/// A chapter ("case") marker on the main-menu map, element "case_NN". Its pointer events go to
/// SceneMainMenu through its element's QnEvent, which a locked case keeps disabled.
/// </summary>
public class QnCase : MonoBehaviour
{
	public enum CaseState
	{
		LOCKED = 0,
		UNLOCKED = 1
	}

	// Chapter number; taken from the "case_NN" name when left at 0.
	public int caseIndex;
	public CaseState currentState = CaseState.LOCKED;
	// Where the popup is placed when the case is tapped.
	public GameObject popupAttacher;
	public TextMeshPro starCountText;
	public QnElement star;

	private void Awake()
	{
		if (caseIndex == 0)
		{
			int index;
			string objectName = gameObject.name;
			if (objectName.StartsWith("case_") && int.TryParse(objectName.Substring(5), out index))
			{
				caseIndex = index;
			}
		}
		QnEvent events = GetComponent<QnEvent>();
		if (currentState == CaseState.LOCKED && events != null)
		{
			events.Disable();
		}
	}

	public void Unlock()
	{
		currentState = CaseState.UNLOCKED;
		GetComponent<QnEvent>().Enable();
		// The chapter's earned and available stars, e.g. "7/15".
		QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
		string chapter = caseIndex.ToString("D2");
		starCountText.text = globals.GetCaseStarCount(chapter) + "/" + globals.GetCaseTotalStarCount(chapter);
	}

	/// <summary>
	/// A completed chapter opens no popup; the case only plays its feedback animation.
	/// </summary>
	public void ClickedOnFinishedChapter()
	{
		GetComponent<QnElement>().Animate(1);
	}
}
