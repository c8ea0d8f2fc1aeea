// Stands in for UnityEngine.Canvas: a marker for the root of a UI; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
