// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform, a plain hierarchy with
// local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Detach();
            parentValue = newParent;
            // An unparented object joins the active scene's roots here, while Unity keeps it in
            // the scene it was already in.
            if (newParent == null) StandIn.Loop.ActiveScene.roots.Add(gameObject);
            else newParent.children.Add(this);
            // Only world position and rotation are kept here. Unity also changes the local scale
            // to keep the world scale.
            if (worldPositionStays) { position = worldPosition; rotation = worldRotation; }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive) gameObject.Deactivate();
            else if (!wasActive && isActive) gameObject.Activate();
        }

        internal void Detach()
        {
            if (parentValue != null) parentValue.children.Remove(this);
            else StandIn.Loop.RemoveRoot(gameObject);
            parentValue = null;
        }

        public void DetachChildren()
        {
            foreach (var child in children.ToArray()) child.SetParent(null, true);
        }

        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue == null ? localRotation : parentValue.rotation * localRotation;
            set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        // Puts this transform in the place of another one of the same object (Transform swapped for a RectTransform).
        internal void TakePlaceOf(Transform old)
        {
            var go = old.gameObject;
            gameObject = go;
            go.components[0] = this;
            parentValue = old.parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var child in children) child.parentValue = this;
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            old.MarkDestroyed();
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);

        public Rect rect
        {
            get
            {
                Rect parentRect = ParentRect;
                Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, parentRect.size);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // The anchor reference point, in the parent's local space.
        Vector2 AnchorPoint
        {
            get
            {
                Rect parentRect = ParentRect;
                Vector2 anchor = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
                return parentRect.min + Vector2.Scale(anchor, parentRect.size);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorPoint;
            set { Vector2 p = value + AnchorPoint; localPosition = new Vector3(p.x, p.y, localPosition.z); }
        }
    }
}
