using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A hidden object of an HO scene. TSceneCode sets its state; tapping it while it is ACTIVE and
/// findable sends "HoItemFound" with the item to the scene script.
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

	public void OnPointerDown(PointerEventData eventData)
	{
		Collect();
	}

	/// <summary>
	/// Finds the item when it is ACTIVE, findable and input is not blocked; true when it was found.
	/// </summary>
	public bool Collect()
	{
		if (state != HoItemState.ACTIVE || !_findable || IsInputBlocked())
		{
			return false;
		}
		QnGame game = TGlobalSingleton<QnGame>.Instance;
		if (game == null || game.CurrentSceneScript == null)
		{
			return false;
		}
		// Found once: the item flies away before TSceneCode marks it FOUND.
		_findable = false;
		game.CurrentSceneScript.SendMessage("HoItemFound", this);
		return true;
	}

	private bool IsInputBlocked()
	{
		QnGame game = TGlobalSingleton<QnGame>.Instance;
		if (game != null && game.disabledInput)
		{
			return true;
		}
		QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
		// A tutorial step lets only its own item be found (a skipped tutorial no longer blocks).
		if (globals != null && !globals.hoTutorialCompleted && !string.IsNullOrEmpty(globals.tutorialEvent) && globals.tutorialEvent != name)
		{
			return true;
		}
		if (Object.FindObjectOfType<QnHudController>() != null && TPlainSingleton<QnHudController>.Instance.IsHoPaused())
		{
			return true;
		}
		return false;
	}
}
