// Stand-in for Unity's Transform and RectTransform: local and world position, rotation, scale, parent and children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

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

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);

        public Transform parent { get => parentValue; set => SetParent(value, true); }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentValue != null) t = t.parentValue;
                return t;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == parentValue) return;
            for (var t = parent; t != null; t = t.parentValue)
                if (t == this) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            var scene = root.gameObject.ownScene;
            parentValue?.children.Remove(this);
            parentValue = parent;
            parent?.children.Add(this);
            if (parent == null) gameObject.ownScene = scene;
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                localScale = parent == null ? s : Divide(s, parent.lossyScale);
            }
            Engine.ActiveChanged(gameObject, wasActive);
        }

        // Direct children by name; a path "a/b" walks down one name at a time.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 forward = worldPosition - position;
            if (forward != Vector3.zero) rotation = Quaternion.LookRotation(forward, worldUp);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentValue == null ? p : parentValue.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentValue != null) point = parentValue.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRotation) * (point - localPosition), localScale);
        }

        static Vector3 Divide(Vector3 v, Vector3 d) =>
            new Vector3(d.x != 0f ? v.x / d.x : 0f, d.y != 0f ? v.y / d.y : 0f, d.z != 0f ? v.z / d.z : 0f);

        // A RectTransform replaces the plain Transform of its object, keeping place, parent and children.
        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            parentValue = old.parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
            foreach (var c in old.children) { c.parentValue = this; children.Add(c); }
            old.destroyed = true;
        }
    }

    public sealed class RectTransform : Transform { }
}
