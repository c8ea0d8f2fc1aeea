/*
 * Forwards this piece's trigger enter and exit to the current scene script, only for colliders
 * whose tag matches the piece, so only its own target registers.
 */
using UnityEngine;

public class TangramPhoto : QnBehaviour
{
	private string attachTag = string.Empty;

	// Use this for initialization
	private void Start()
	{
		// E.g. a parent name ending in "04" gives "p04"; a name shorter than two characters
		// throws.
		attachTag = "p" + transform.parent.name.Substring(transform.parent.name.Length - 2, 2);
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag(attachTag))
		{
			game.CurrentSceneScript.SendMessage("OnPhotoTrigger2DEnter", collision, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.CompareTag(attachTag))
		{
			game.CurrentSceneScript.SendMessage("OnPhotoTrigger2DExit", collision, SendMessageOptions.DontRequireReceiver);
		}
	}
}
