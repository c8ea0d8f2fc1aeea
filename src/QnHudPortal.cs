using UnityEngine;

/// <summary>
/// The HUD's back button: leads to _destination (set per scene through SetBackPortal).
/// </summary>
public class QnHudPortal : MonoBehaviour
{
	public string _destination = "";

	private void Start()
	{
		// The portal's own button runs Click unless something else was assigned to it.
		QnEvent qnEvent = GetComponent<QnEvent>();
		if (qnEvent != null && qnEvent.PointerUpAction == null)
		{
			qnEvent.PointerUpAction = Click;
		}
	}

	public void Click()
	{
		if (string.IsNullOrEmpty(_destination))
		{
			Debug.LogWarning("Back portal has no destination");
			return;
		}
		TGlobalSingleton<QnGame>.Instance.SwitchScene(_destination);
	}
}
