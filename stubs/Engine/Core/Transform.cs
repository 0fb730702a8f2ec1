// Unity engine stand-in (core): Transform: the hierarchy (parent, children, sibling order, paths) and position,
// rotation and scale, local and world (composed down the parent chain).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        // Reparents; worldPositionStays keeps the world position, rotation and scale. Activation follows the new parent.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p != null && p.m_Destroyed) p = null;
            if (p == m_Parent) return;
            for (Transform t = p; t != null; t = t.m_Parent)
                if (t == this) return;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            GameObject go = m_GameObject;
            bool wasActive = go.activeInHierarchy;

            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else EngineLoop.s_Roots.Remove(go);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            else if (!go.m_IsAsset && !go.m_Destroyed) EngineLoop.s_Roots.Add(go);

            if (worldPositionStays)
            {
                rotation = worldRotation;
                Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                position = worldPosition;
            }

            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive) EngineLoop.Activate(go);
            else if (wasActive && !isActive) EngineLoop.Deactivate(go);
        }

        static float Divide(float a, float b) { return b == 0f ? a : a / b; }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        // A child by name, or a descendant by a '/'-path (inactive ones too).
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_Children)
                    if (child.m_GameObject.m_Name == part)
                    {
                        next = child;
                        break;
                    }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        void SetSiblingIndex(int index)
        {
            // A root keeps its place here, while Unity also orders the root objects of a scene by
            // sibling index.
            if (m_Parent == null) return;
            List<Transform> siblings = m_Parent.m_Children;
            siblings.Remove(this);
            siblings.Insert(System.Math.Min(index, siblings.Count), this);
        }

        // A copy, so that the loop body may reparent or destroy children.
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }

        internal virtual void SetLocalPosition(Vector3 value) { m_LocalPosition = value; }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = Quaternion.Normalize(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        // The product of the local scales up the chain (rotation skew ignored, as Unity's lossy value).
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? inParent : m_Parent.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            Vector3 local = Quaternion.Inverse(m_LocalRotation) * (inParent - localPosition);
            return new Vector3(Divide(local.x, m_LocalScale.x), Divide(local.y, m_LocalScale.y), Divide(local.z, m_LocalScale.z));
        }

        public void Rotate(Vector3 eulers) { localRotation = m_LocalRotation * Quaternion.Euler(eulers); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }
}
