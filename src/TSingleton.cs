using UnityEngine;

/// <summary>
/// Finds the existing T or creates a persistent one, like TGlobalSingleton, for the debug helpers
/// and the cheat panel.
/// </summary>
public class TSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;
	private static object _lock = new object();

	public static T Instance
	{
		get
		{
			lock (_lock)
			{
				// A destroyed instance compares equal to null, so it is never handed out again.
				if (_instance == null)
				{
					_instance = (T)FindObjectOfType(typeof(T));

					if (_instance == null)
					{
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = "(singleton) " + typeof(T).ToString();
						DontDestroyOnLoad(singleton);
					}
				}
				return _instance;
			}
		}
	}
}
