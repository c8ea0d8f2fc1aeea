using UnityEngine;

/// <summary>
/// The singleton of the debug helpers and the cheat panel: the same contract as TGlobalSingleton,
/// which finds the existing T or creates a persistent one.
/// </summary>
public class TSingleton<T> : TGlobalSingleton<T> where T : MonoBehaviour
{
}
