// Stands in for TMPro.TMP_Text: the base of TextMeshPro texts, keeping the text; nothing is laid
// out or drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
    }
}
