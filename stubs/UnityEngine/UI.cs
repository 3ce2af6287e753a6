// Engine stand-in for Unity's UI (not Unity's code): graphics, canvas renderers and pointer events. Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        float alpha = 1;
        public void SetAlpha(float value) { alpha = value; }
        public float GetAlpha() => alpha;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        /// <summary>Sets the renderer's alpha at once: no tween is run.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// A plain field in this stub, so values outside 0 to 1 are kept, unlike Unity's Image,
        /// which clamps fillAmount to that range.
        /// </summary>
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
