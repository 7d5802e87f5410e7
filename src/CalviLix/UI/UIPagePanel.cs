using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalviLix.UI
{
    /// <summary>
    /// Pages made from a page prefab (a UIPanelBase), one shown at a time with its title; the
    /// buttons turn the pages.
    /// </summary>
    public class UIPagePanel : MonoBehaviour
    {
        public GameObject pagePrefab;
        public GameObject pageParent;
        public TextMeshProUGUI titleText;
        public Button nextButton;
        public Button previousButton;

        private readonly List<UIPanelBase> m_pages = new List<UIPanelBase>();
        private readonly List<string> m_titles = new List<string>();
        private int m_position = -1;

        protected virtual void Start()
        {
            nextButton.onClick.AddListener(() => SetPosition(m_position + 1));
            previousButton.onClick.AddListener(() => SetPosition(m_position - 1));
        }

        /// <summary>
        /// A new page stays hidden until SetPosition shows it.
        /// </summary>
        public UIPanelBase AddPage(string title)
        {
            GameObject go = Instantiate(pagePrefab, pageParent.transform);
            go.name = title;
            go.SetActive(false);
            UIPanelBase page = go.GetComponent<UIPanelBase>();
            m_pages.Add(page);
            m_titles.Add(title);
            return page;
        }

        /// <summary>
        /// Shows that page and hides the others; the index wraps around both ends.
        /// </summary>
        public void SetPosition(int page)
        {
            if (m_pages.Count == 0) return;
            m_position = ((page % m_pages.Count) + m_pages.Count) % m_pages.Count;
            for (int i = 0; i < m_pages.Count; i++)
            {
                m_pages[i].gameObject.SetActive(i == m_position);
            }
            titleText.text = m_titles[m_position];
        }
    }
}
