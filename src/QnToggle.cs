using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On/off switch of the settings menu (music, sound effects, cellular data), shown by the
/// element's animations 1 (on) and 2 (off). A press flips it; the button's own action changes the
/// setting.
/// </summary>
public class QnToggle : MonoBehaviour, IPointerUpHandler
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

	public void OnPointerUp(PointerEventData eventData)
	{
		activated = !activated;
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
