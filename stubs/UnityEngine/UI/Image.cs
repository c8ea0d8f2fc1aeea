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

        public void SetNativeSize()
        {
            Sprite active = sprite;
            if (active == null)
            {
                rectTransform.sizeDelta = EngineHost.BlankSpriteSize;
                return;
            }
            // Sprites here have Unity's 100 pixels per unit, the canvas reference: no scaling.
            rectTransform.sizeDelta = new Vector2(active.rect.width, active.rect.height);
        }
    }
}
