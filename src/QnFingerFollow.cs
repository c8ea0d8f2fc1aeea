using UnityEngine;

/// <summary>
/// Makes an object (the HUD magnet) follow the pointer while active, keeping its own z.
/// </summary>
public class QnFingerFollow : MonoBehaviour
{
	public Vector3 restingPosition;

	private bool _following;

	public void Activate()
	{
		_following = true;
		Follow();
	}

	/// <summary>
	/// Stops following; with toResting the object goes back to restingPosition (the magnet ends),
	/// without it stays where it is (a pause).
	/// </summary>
	public void Deactivate(bool toResting)
	{
		_following = false;
		if (toResting)
		{
			transform.position = restingPosition;
		}
	}

	private void Update()
	{
		if (_following)
		{
			Follow();
		}
	}

	private void Follow()
	{
		Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		transform.position = new Vector3(pointer.x, pointer.y, transform.position.z);
	}
}
