// Stands in for TMPro.TMP_FontAsset: a font asset known by name only.
namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
    }
}
