// Stands in for the UnityEngine.Networking namespace, which only has to exist.
namespace UnityEngine.Networking
{
    internal static class NetworkingNamespace
    {
    }
}
