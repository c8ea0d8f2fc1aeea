using UnityEngine;

/// <summary>
/// On/off switch of the settings menu (music, sound effects, cellular data), shown by the
/// element's animations 1 (on) and 2 (off).
/// </summary>
public class QnToggle : MonoBehaviour
{
	public bool activated = true;

	private void OnEnable()
	{
		// QnAppSettings.Init writes activated directly, so the state is shown again whenever the
		// menu holding the toggle opens.
		ShowState();
	}

	public void Activate()
	{
		activated = true;
		ShowState();
	}

	public void Deactivate()
	{
		activated = false;
		ShowState();
	}

	private void ShowState()
	{
		QnElement element = GetComponent<QnElement>();
		if (element != null)
		{
			element.Animate(activated ? 1 : 2);
		}
	}
}
