using UnityEngine;

/// <summary>
/// On/off switch of the settings menu (music, sound effects, cellular data). The state is shown
/// by the children named "on" and "off" when the toggle has them, otherwise by the element's
/// animations 1 (on) and 2 (off).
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

	/// <summary>
	/// Flips the toggle; the settings button calls this beside the HUD's ToggleMusic, ToggleSFX or
	/// ToggleCellularData.
	/// </summary>
	public void Toggle()
	{
		if (activated)
		{
			Deactivate();
		}
		else
		{
			Activate();
		}
	}

	private void ShowState()
	{
		Transform on = transform.Find("on");
		Transform off = transform.Find("off");
		if (on != null || off != null)
		{
			if (on != null)
			{
				on.gameObject.SetActive(activated);
			}
			if (off != null)
			{
				off.gameObject.SetActive(!activated);
			}
			return;
		}
		QnElement element = GetComponent<QnElement>();
		if (element != null)
		{
			element.Animate(activated ? 1 : 2);
		}
	}
}
