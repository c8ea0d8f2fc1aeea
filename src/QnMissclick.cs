using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The background collider of an HO scene: a tap that hits no item counts as a miss
/// ("OnMissclickPointerDown" to the scene script) and shows the miss marker.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class QnMissclick : MonoBehaviour, IPointerDownHandler
{
	// When set, taps closer to the screen edges than the offsets (fractions of the screen) are ignored.
	public bool usePositionBounds = false;
	public float horizontalStartOffset = 0.0f;
	public float verticalStartOffset = 0.0f;

	public void SetZ(float z)
	{
		Vector3 position = transform.position;
		position.z = z;
		transform.position = position;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (IsInputBlocked() || !InsideBounds(eventData.position))
		{
			return;
		}
		TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("OnMissclickPointerDown", SendMessageOptions.DontRequireReceiver);
		TPlainSingleton<QnHudController>.Instance.ShowHoMiss();
	}

	private bool InsideBounds(Vector2 screenPosition)
	{
		if (!usePositionBounds)
		{
			return true;
		}
		Camera camera = Camera.main;
		float width = camera.pixelWidth;
		float height = camera.pixelHeight;
		return screenPosition.x >= width * horizontalStartOffset && screenPosition.x <= width * (1.0f - horizontalStartOffset)
			&& screenPosition.y >= height * verticalStartOffset && screenPosition.y <= height * (1.0f - verticalStartOffset);
	}

	private bool IsInputBlocked()
	{
		// No misses count during a tutorial step.
		QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
		return TGlobalSingleton<QnGame>.Instance.disabledInput
			|| !string.IsNullOrEmpty(globals.tutorialEvent)
			|| TPlainSingleton<QnHudController>.Instance.IsHoPaused();
	}
}
