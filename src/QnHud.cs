using UnityEngine;

/// <summary>
/// Keeps the HUD object alive across scene loads.
/// </summary>
public class QnHud : MonoBehaviour
{
	public GameObject hudObject;

	/// <summary>
	/// Makes the splash scene's HUD object the persistent HUD. A splash opened again (after a
	/// language change) brings its own copy: the first HUD stays and the copy is dropped.
	/// </summary>
	public void Init(GameObject newHudObject)
	{
		if (hudObject != null && hudObject != newHudObject)
		{
			SceneSplashScreen splash = FindObjectOfType<SceneSplashScreen>();
			if (splash != null && splash.hudObject == newHudObject)
			{
				splash.hudObject = hudObject;
			}
			if (newHudObject != null)
			{
				Destroy(newHudObject);
			}
			return;
		}

		hudObject = newHudObject;
		if (hudObject == null)
		{
			Debug.LogError("QnHud.Init without a HUD object");
			return;
		}
		// Only root objects can be kept across loads.
		if (hudObject.transform.parent != null)
		{
			hudObject.transform.SetParent(null);
		}
		DontDestroyOnLoad(hudObject);
	}
}
