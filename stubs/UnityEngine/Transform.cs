// Stand-in for the Unity engine: Transform and RectTransform. The hierarchy lives here. World
// position = parent's world position + parent's world scale * local position (rotation does not
// move positions); world rotation adds the parents' Euler angles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        // A child by name, or a path "a/b" below this transform; inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_Children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition); }
            set
            {
                if (m_Parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = m_Parent.lossyScale;
                Vector3 d = value - m_Parent.position;
                Vector3 old = localPosition;
                localPosition = new Vector3(s.x != 0 ? d.x / s.x : old.x, s.y != 0 ? d.y / s.y : old.y, s.z != 0 ? d.z / s.z : old.z);
            }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : Quaternion.Euler(m_Parent.rotation.m_Euler + localRotation.m_Euler); }
            set { localRotation = m_Parent == null ? value : Quaternion.Euler(value.m_Euler - m_Parent.rotation.m_Euler); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public void Rotate(Vector3 eulers) => localRotation = Quaternion.Euler(localRotation.m_Euler + eulers);

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            if (parent != null && parent.gameObject.m_Asset != gameObject.m_Asset)
            {
                Debug.LogError("SetParent: " + name + " and " + parent.name + " are not both in the scene");
                return;
            }
            for (Transform p = parent; p != null; p = p.m_Parent)
            {
                if (p == this)
                {
                    Debug.LogError("SetParent: " + parent.name + " is below " + name);
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            Detach();
            if (parent != null)
            {
                Attach(parent);
            }
            else if (!gameObject.m_Asset)
            {
                EngineHost.AddRoot(gameObject);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 s = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(s.x != 0 ? worldScale.x / s.x : worldScale.x, s.y != 0 ? worldScale.y / s.y : worldScale.y, s.z != 0 ? worldScale.z / s.z : worldScale.z);
            }
            EngineHost.HierarchyChanged(gameObject, wasActive);
        }

        // Raw hierarchy edits, without life cycle.
        internal void Attach(Transform parent)
        {
            m_Parent = parent;
            parent.m_Children.Add(this);
        }

        internal void Detach()
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent = null;
            }
            else
            {
                EngineHost.RemoveRoot(gameObject);
            }
        }

        // This transform replaces old (a RectTransform added where a Transform was).
        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            m_Parent = old.m_Parent;
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            }
            m_Children.AddRange(old.m_Children);
            foreach (Transform child in m_Children)
            {
                child.m_Parent = this;
            }
            old.m_Children.Clear();
            old.m_Destroyed = true;
        }
    }

    // The anchored position is the local position (anchors and pivot at the centre).
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
