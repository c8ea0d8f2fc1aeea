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
			FindObjectOfType<SceneSplashScreen>().hudObject = hudObject;
			Destroy(newHudObject);
			return;
		}

		hudObject = newHudObject;
		// Only root objects can be kept across loads.
		hudObject.transform.SetParent(null);
		DontDestroyOnLoad(hudObject);
	}
}
