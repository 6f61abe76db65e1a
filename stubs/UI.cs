// Stand-in for the game engine's UI images and pointer events (not the engine itself), with only
// the members that the farm scripts, the example and the tests call.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public enum Type { Simple, Filled }

        public enum FillMethod { Radial360 }

        public enum Origin360 { Bottom, Right, Top, Left }

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public float fillAmount { get; set; } = 1f;
        public RectTransform rectTransform => transform as RectTransform;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerMoveHandler
    {
        void OnPointerMove(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
