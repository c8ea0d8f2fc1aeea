// Stands in for TMPro.TMP_Text: the base of TextMeshPro texts, keeping text, font and size; nothing
// is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = string.Empty;

        public virtual string text
        {
            get => _text;
            set => _text = value;
        }

        public TMP_FontAsset font { get; set; }

        public float fontSize { get; set; } = 36f;

        // The alpha of color.
        public float alpha
        {
            get => color.a;
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }
    }
}
