using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A hidden object of an HO scene. TSceneCode sets its state; tapping it, or moving the active
/// magnet over it, while it is ACTIVE and findable sends "HoItemFound" with the item to the scene
/// script.
/// </summary>
public class QnHoItem : MonoBehaviour, IPointerDownHandler
{
	public enum HoItemState
	{
		DISABLED,
		ACTIVE,
		VISIBLE,
		FOUND
	}

	public HoItemState state = HoItemState.DISABLED;
	public bool isClueItem = false;
	public Sprite silouette;

	private bool _findable = true;

	/// <summary>
	/// Makes the item findable.
	/// </summary>
	public void Enable()
	{
		_findable = true;
	}

	/// <summary>
	/// Makes the item not findable; it stays visible.
	/// </summary>
	public void Disable()
	{
		_findable = false;
	}

	/// <summary>
	/// Finds the item when it is ACTIVE, findable and input is not blocked.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (state != HoItemState.ACTIVE || !_findable || IsInputBlocked())
		{
			return;
		}
		// Found once: the item flies away before TSceneCode marks it FOUND.
		_findable = false;
		TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("HoItemFound", this);
	}

	/// <summary>
	/// The active HUD magnet's collider finds the item as a tap would.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		QnHudController hud = TPlainSingleton<QnHudController>.Instance;
		if (hud.magnetActive && other.gameObject == hud._magnetCollider.gameObject)
		{
			OnPointerDown(null);
		}
	}

	private bool IsInputBlocked()
	{
		QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
		// A tutorial step lets only its own item be found.
		return TGlobalSingleton<QnGame>.Instance.disabledInput
			|| (!string.IsNullOrEmpty(globals.tutorialEvent) && globals.tutorialEvent != name)
			|| TPlainSingleton<QnHudController>.Instance.IsHoPaused();
	}
}
