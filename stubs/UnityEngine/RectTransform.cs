// Stand-in for UnityEngine.RectTransform (Unity engine): anchors, pivot and size over the parent's rect, kept consistent with localPosition.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        /// <summary>
        /// Setting an anchor or the pivot in this stub leaves localPosition as it is, so
        /// anchoredPosition shifts; Unity keeps anchoredPosition and moves the object instead.
        /// </summary>
        public Vector2 anchorMin
        {
            get => m_anchorMin;
            set => m_anchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => m_anchorMax;
            set => m_anchorMax = value;
        }

        public Vector2 pivot
        {
            get => m_pivot;
            set => m_pivot = value;
        }

        public Vector2 sizeDelta
        {
            get => m_sizeDelta;
            set => m_sizeDelta = value;
        }

        private Vector2 ParentSize => m_parent is RectTransform p ? p.rect.size : Vector2.zero;

        /// <summary>The rectangle in local space: its size is sizeDelta plus the anchors' share of the parent's size.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = ParentSize;
                Vector2 size = m_sizeDelta + Vector2.Scale(m_anchorMax - m_anchorMin, parentSize);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Where the anchors put the pivot, in the parent's local space.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                if (!(m_parent is RectTransform p))
                {
                    return Vector2.zero;
                }
                Rect pr = p.rect;
                Vector2 anchor = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
                return pr.position + Vector2.Scale(anchor, pr.size);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)m_localPosition - AnchorReference;
            set
            {
                Vector2 v = AnchorReference + value;
                m_localPosition = new Vector3(v.x, v.y, m_localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector3(a.x, a.y, m_localPosition.z);
            }
            set
            {
                anchoredPosition = value;
                m_localPosition.z = value.z;
            }
        }
    }
}
