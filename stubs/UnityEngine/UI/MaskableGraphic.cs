// Stands in for UnityEngine.UI.MaskableGraphic: a Graphic that a mask could clip; no extra state.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
