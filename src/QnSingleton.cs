/*
 * Two generic accessors lazily find the scene component of type T and cache it in a static field,
 * one per closed type T. TGlobalSingleton creates a new GameObject carrying a T when none exists
 * and keeps it across scene loads. TPlainSingleton only logs an error and returns null. Both lock
 * the lookup, log an error when more than one T exists, and return null once OnDestroy has run on
 * any instance.
 */
using UnityEngine;

public class TGlobalSingleton<T> : MonoBehaviour where T : MonoBehaviour
{

    private static T _instance;
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;


    public static T Instance
    {

        get
        {
            // The flag is static per T and never cleared, so after one OnDestroy every later read
            // returns null.
            if (applicationIsQuitting)
            {
                return null;
            }

            lock (_lock)
            {

                // Only the first read searches the scene; later reads return the cached field
                // until Unity destroys that object, when this null check is true again.
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // With duplicates, the object FindObjectOfType picked is cached and returned
                    // after the error is logged.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        Debug.LogError("[Singleton] Something went really wrong " +
                                        " - there should never be more than 1 singleton!" +
                                        " Reopening the scene might fix it.");
                        return _instance;
                    }

                    // Crea singleton
                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();

                        // Keeps the created object across scene loads so the cached reference
                        // stays valid.
                        DontDestroyOnLoad(singleton);
                    }
                }
                return _instance;
            }
        }

    }

    public void OnDestroy()
    {
        // Any destroy of this component sets the flag for its T, not only quitting the
        // application.
        applicationIsQuitting = true;
    }
}


public class TPlainSingleton<T> : MonoBehaviour where T : MonoBehaviour
{

    private static T _instance;
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;


    public static T Instance
    {

        get
        {
            if (applicationIsQuitting)
            {
                return null;
            }

            lock (_lock)
            {

                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        Debug.LogError("[Singleton] Something went really wrong " +
                                        " - there should never be more than 1 singleton!" +
                                        " Reopening the scene might fix it.");
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        // Unlike TGlobalSingleton, nothing is created, so the caller gets null
                        // after this error.
                        Debug.LogError("[Singleton] Accessing unassigned script: " + typeof(T));
                    }
                }
                
            }

            // Returned outside the lock; the duplicate branch returns from inside it.
            return _instance;
        }

    }

    public void OnDestroy()
    {
        applicationIsQuitting = true;
    }
}
