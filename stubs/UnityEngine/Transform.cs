// Stand-in for the engine's transform hierarchy. Not the engine itself: only the members the
// scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 localPos = Vector3.zero, localScl = Vector3.one;
        [SerializeField] internal Quaternion localRot = Quaternion.identity;
        [System.NonSerialized] internal Transform parentTransform;
        [System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        internal Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { if (value != Vector3.zero) { rotation = Quaternion.LookRotation(value); } } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : q.x / s.x, s.y == 0 ? 0 : q.y / s.y, s.z == 0 ? 0 : q.z / s.z);
        }

        /// <summary>Setting the parent keeps the world pose.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (value == parentTransform) { return; }
                bool was = gameObject.activeInHierarchy;
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentTransform != null) { parentTransform.children.Remove(this); }
                parentTransform = value;
                if (value != null) { value.children.Add(this); }
                position = p;
                rotation = r;
                EngineHost.ActivationChanged(gameObject, was);
            }
        }

        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            if (relativeTo == Space.Self) { localRot = localRot * Quaternion.Euler(eulerAngles); }
            else { rotation = Quaternion.Euler(eulerAngles) * rotation; }
        }

        public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }

        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public void LookAt(Vector3 worldPosition) { forward = worldPosition - position; }

        /// <summary>
        /// Only direct children with that exact name are found; Unity's Find also follows a path
        /// with slashes to deeper children.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform c in children) { if (c.name == n) { return c; } }
            return null;
        }

        public void DetachChildren() { foreach (Transform c in children.ToArray()) { c.parent = null; } }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform { }
}
