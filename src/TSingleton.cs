using UnityEngine;

/// <summary>
/// The singleton of the debug helpers and the cheat panel. These sit in scenes, one per scene, so
/// Instance finds the open scene's T each time; only when there is none is a kept one created.
/// </summary>
public class TSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance
	{
		get
		{
			T instance = (T)FindObjectOfType(typeof(T));
			if (instance == null)
			{
				GameObject singleton = new GameObject("(singleton) " + typeof(T));
				instance = singleton.AddComponent<T>();
				DontDestroyOnLoad(singleton);
			}
			return instance;
		}
	}
}
