// Stands in for UnityEngine.UI.Image: keeps sprite and fill; SetNativeSize sizes the
// RectTransform from the sprite (a missing sprite counts as a blank of EngineHost.BlankSpriteSize).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }

        public override void SetNativeSize()
        {
            Sprite active = sprite;
            if (active == null)
            {
                rectTransform.sizeDelta = EngineHost.BlankSpriteSize;
                return;
            }
            // Unity scales by the canvas reference of 100 pixels per unit over the sprite's own.
            float scale = 100f / active.pixelsPerUnit;
            rectTransform.sizeDelta = new Vector2(active.rect.width * scale, active.rect.height * scale);
        }
    }
}
