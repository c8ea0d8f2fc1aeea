// Stands in for UnityEngine.UI.RawImage: keeps the colour; nothing is drawn.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
    }
}
