// Stands in for UnityEngine.RuntimePlatform: the platforms the game tells apart.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7
    }
}
