// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): Text,
// Image and Button with its onClick event, and an EventSystem whose raycast answers the UI object
// the stand-in player's pointer is on, under any full-screen image drawn above it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Behaviour
    {
        float fill = 1f;
        internal bool filled;

        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set { fill = Mathf.Clamp(value, 0, 1); filled = true; } }

        public void SetNativeSize()
        {
            if (sprite != null) ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        internal override Component CloneTo(GameObject owner)
        {
            var copy = (Button)base.CloneTo(owner);
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; internal set; }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void Awake() => current = this;

        /// <summary>
        /// The stand-in player's pointer target (none for a press on the arena), with every active
        /// full-screen image drawn above it in front, topmost first.
        /// </summary>
        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
        {
            List<GameObject> drawn = Scene.All().ToList();
            int below = Input.pointerTarget != null ? drawn.IndexOf(Input.pointerTarget) : -1;
            IEnumerable<GameObject> hits = drawn.Where((g, i) => i > below && g.GetComponent<UI.Image>() is UI.Image image && image.enabled
                    && ((RectTransform)g.transform).anchorMin == Vector2.zero && ((RectTransform)g.transform).anchorMax == Vector2.one)
                .Reverse();
            if (below >= 0) hits = hits.Append(Input.pointerTarget);
            raycastResults.AddRange(hits.Select(g => new RaycastResult { gameObject = g }));
        }
    }
}
