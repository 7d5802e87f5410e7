// Stand-in for UnityEngine.Transform (Unity engine): local position/rotation/scale composed through the parent chain, and the child list.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Transform also has localRotation, right, TransformDirection, LookAt and more; this
    /// stub offers only the members below, so local rotation is reached through localEulerAngles.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform()
        {
        }

        public Transform parent
        {
            get => m_parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent)
            {
                return;
            }
            for (Transform t = p; t != null; t = t.m_parent)
            {
                if (t == this)
                {
                    Debug.LogError("SetParent: '" + name + "' can't be parented to itself or one of its children.");
                    return;
                }
            }
            GameObject go = gameObject;
            bool wasActive = Lifecycle.IsActiveLive(go);
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            GameObject oldRoot = root.gameObject;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            else
            {
                go.m_scene?.roots.Remove(go);
                go.m_scene = null;
            }
            m_parent = p;
            if (p != null)
            {
                p.m_children.Add(this);
            }
            else
            {
                go.m_scene = oldRoot.m_scene;
                go.m_isAsset = oldRoot.m_isAsset;
                go.m_scene?.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_localScale = new Vector3(SafeDiv(scale.x, ps.x), SafeDiv(scale.y, ps.y), SafeDiv(scale.z, ps.z));
            }
            Lifecycle.ActiveChanged(go, wasActive);
        }

        private static float SafeDiv(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 localPosition
        {
            get => m_localPosition;
            set => m_localPosition = value;
        }

        public Vector3 localScale
        {
            get => m_localScale;
            set => m_localScale = value;
        }

        public Vector3 position
        {
            get => m_parent != null ? m_parent.TransformPoint(m_localPosition) : m_localPosition;
            set => m_localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => m_parent != null ? m_parent.rotation * m_localRotation : m_localRotation;
            set => m_localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => m_localRotation.eulerAngles;
            set => m_localRotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_localScale) : m_localScale;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent != null ? m_parent.TransformPoint(inParent) : inParent;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_parent != null ? m_parent.InverseTransformPoint(p) : p;
            Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(SafeDiv(v.x, m_localScale.x), SafeDiv(v.y, m_localScale.y), SafeDiv(v.z, m_localScale.z));
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>Rotates about the object's own axes by Euler angles in degrees.</summary>
        public void Rotate(Vector3 eulers) => m_localRotation = m_localRotation * Quaternion.Euler(eulers);

        public Transform root => m_parent != null ? m_parent.root : this;

        public int childCount => m_children.Count;

        public Transform GetChild(int index) => m_children[index];

        /// <summary>A child by name, or a descendant by "a/b/c" path; inactive ones too.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex() => m_parent != null ? m_parent.m_children.IndexOf(this) : SiblingList().IndexOf(gameObject);

        public void SetSiblingIndex(int index)
        {
            if (m_parent != null)
            {
                MoveInList(m_parent.m_children, this, index);
            }
            else if (gameObject.m_scene != null)
            {
                MoveInList(gameObject.m_scene.roots, gameObject, index);
            }
        }

        private List<GameObject> SiblingList() => gameObject.m_scene != null ? gameObject.m_scene.roots : new List<GameObject>();

        private static void MoveInList<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(index < 0 ? 0 : (index > list.Count ? list.Count : index), item);
        }

        public IEnumerator GetEnumerator() => new List<Transform>(m_children).GetEnumerator();
    }
}
