using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Draggable map holder of the main menu, kept within its bounds. Drags come from the cases
/// (SceneMainMenu forwards their pointer events) or from the holder itself.
/// </summary>
public class QnAutoDrag : MonoBehaviour, IPointerDownHandler, IDragHandler
{
	// World units the pointer must travel before a press counts as a drag rather than a tap.
	private const float DRAG_THRESHOLD = 0.1f;

	public event Action<int, Vector3, float, float> OnUpdatePos;

	private float _minX = float.NegativeInfinity;
	private float _maxX = float.PositiveInfinity;
	private float _minY = float.NegativeInfinity;
	private float _maxY = float.PositiveInfinity;
	private Vector3 _pointerStart;
	private Vector3 _lastPointer;
	private bool _dragging = false;

	/// <summary>
	/// Limits of the holder position (x from minX to maxX, y from minY to maxY).
	/// </summary>
	public void SetBounds(float minX, float maxX, float minY, float maxY)
	{
		// A map smaller than the screen gives crossed limits; it may then move between them.
		_minX = Mathf.Min(minX, maxX);
		_maxX = Mathf.Max(minX, maxX);
		_minY = Mathf.Min(minY, maxY);
		_maxY = Mathf.Max(minY, maxY);
	}

	public Vector3 ClampPosition(Vector3 position)
	{
		return new Vector3(Mathf.Clamp(position.x, _minX, _maxX), Mathf.Clamp(position.y, _minY, _maxY), position.z);
	}

	public void PointerDown()
	{
		StartDrag(PointerScreenPosition());
	}

	public void PointerDrag()
	{
		MoveTo(PointerScreenPosition());
	}

	public bool IsDragging()
	{
		return _dragging;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		StartDrag(eventData.position);
	}

	public void OnDrag(PointerEventData eventData)
	{
		MoveTo(eventData.position);
	}

	private void StartDrag(Vector3 screenPosition)
	{
		_pointerStart = ScreenToWorld(screenPosition);
		_lastPointer = _pointerStart;
		_dragging = false;
	}

	private void MoveTo(Vector3 screenPosition)
	{
		Vector3 pointer = ScreenToWorld(screenPosition);
		Vector3 delta = pointer - _lastPointer;
		_lastPointer = pointer;
		if (Vector2.Distance(pointer, _pointerStart) > DRAG_THRESHOLD)
		{
			_dragging = true;
		}

		Vector3 position = transform.position;
		position = ClampPosition(new Vector3(position.x + delta.x, position.y + delta.y, position.z));
		transform.position = position;

		if (OnUpdatePos != null)
		{
			OnUpdatePos(0, position, Percent(position.x, _minX, _maxX), Percent(position.y, _minY, _maxY));
		}
	}

	private static float Percent(float value, float min, float max)
	{
		if (max - min <= 0.0f)
		{
			return 0.0f;
		}
		return (value - min) / (max - min);
	}

	private static Vector3 PointerScreenPosition()
	{
		if (Input.touchCount > 0)
		{
			return Input.GetTouch(0).position;
		}
		return Input.mousePosition;
	}

	private static Vector3 ScreenToWorld(Vector3 screenPosition)
	{
		Vector3 world = Camera.main.ScreenToWorldPoint(screenPosition);
		world.z = 0.0f;
		return world;
	}
}
