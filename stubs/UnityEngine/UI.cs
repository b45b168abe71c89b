// Stand-in for the Unity engine's UI packages (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events). No canvas renderer: a Graphic fills a VertexHelper when the loop rebuilds it
// and keeps the vertex count; the host delivers pointer events to the handler interfaces; layout groups
// are driven by LayoutRebuilder.ForceRebuildLayoutImmediate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        /// <summary>
        /// The event system is dropped here, while Unity's event data keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<Vector3> positions = new List<Vector3>();
        public int currentVertCount => positions.Count;
        public void AddVert(Vector3 position) => positions.Add(position);
        public void Clear() => positions.Clear();
    }

    public class Graphic : EventSystems.UIBehaviour
    {
        bool dirty = true;
        /// <summary>
        /// Setting the color marks nothing dirty here, unlike Unity, which marks the vertices
        /// dirty.
        /// </summary>
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>Vertices produced by the last rebuild (stand-in only: there is no canvas renderer).</summary>
        public int vertexCount { get; private set; }

        public virtual void SetAllDirty() => dirty = true;

        /// <summary>The default mesh: one quad over the rect.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            vh.AddVert(new Vector3(r.min.x, r.min.y));
            vh.AddVert(new Vector3(r.min.x, r.max.y));
            vh.AddVert(new Vector3(r.max.x, r.max.y));
            vh.AddVert(new Vector3(r.max.x, r.min.y));
        }

        internal void Rebuild()
        {
            if (!dirty) return;
            dirty = false;
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            vertexCount = vh.currentVertCount;
        }
    }

    public class Text : Graphic
    {
        /// <summary>
        /// Changing the text marks nothing dirty here, unlike Unity's Text, so it alone does not
        /// cause a rebuild.
        /// </summary>
        public string text { get; set; } = string.Empty;
    }

    public abstract class LayoutGroup : EventSystems.UIBehaviour
    {
        readonly List<RectTransform> children = new List<RectTransform>();
        readonly Vector2[] preferredSize = new Vector2[1];

        public RectOffset padding = new RectOffset();
        protected List<RectTransform> rectChildren => children;
        protected RectTransform rectTransform => transform as RectTransform;

        public float preferredWidth => preferredSize[0].x;
        public float preferredHeight => preferredSize[0].y;

        /// <summary>Collects the active RectTransform children.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            children.Clear();
            // Children that ignore layout are still collected here, unlike Unity.
            foreach (Transform child in transform)
                if (child is RectTransform rect && child.gameObject.activeInHierarchy) children.Add(rect);
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            // Only the preferred size is kept here. Min and flexible are ignored, unlike Unity.
            preferredSize[0][axis] = totalPreferred;
        }

        /// <summary>Anchors the child to the top left and places it along the axis.</summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            rect.anchorMin = rect.anchorMax = new Vector2(0f, 1f);
            Vector2 sizeDelta = rect.sizeDelta;
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;
            Vector2 position = rect.anchoredPosition;
            position[axis] = axis == 0 ? pos + size * rect.pivot.x : -pos - size * (1f - rect.pivot.y);
            rect.anchoredPosition = position;
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Calculates then sets the layout of every layout group under the root, horizontally then vertically.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            var groups = layoutRoot.GetComponentsInChildren<LayoutGroup>().Where(g => g.isActiveAndEnabled).ToArray();
            foreach (var g in groups.Reverse()) g.CalculateLayoutInputHorizontal();
            foreach (var g in groups) g.SetLayoutHorizontal();
            foreach (var g in groups.Reverse()) g.CalculateLayoutInputVertical();
            foreach (var g in groups) g.SetLayoutVertical();
        }
    }
}
