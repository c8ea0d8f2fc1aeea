// Stands in for TMPro.TextMeshProUGUI: a TextMeshPro text on a UI canvas.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
