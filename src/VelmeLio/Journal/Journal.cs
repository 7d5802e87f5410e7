/*
 * Builds a collapsible journal list from the JournalData assets and shows the selected entry's
 * title, text and image. Start sorts the assets by id so a top-level entry is created before the
 * entries under it. It then makes one button per asset and sets each entry's expansion and the
 * selection kept in JournalManager. GetEntryState decides visibility from the parent's state, the
 * stored collapse state and narrative completion, and UpdateEntry applies that to a button's
 * active state and label. The panel is shown and hidden through its CanvasGroup when the toggle
 * event arrives on its EventKey.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using TMPro;
using CalviLix.Util;
using VelmeLio.Narrative;

using VelmeLio.MainMenu;
namespace VelmeLio.Journal
{
    /// <summary>
    /// Runtime record for one journal button; state_ holds the stored expansion state, which
    /// GetEntryState checks before any narrative state.
    /// </summary>
    [System.Serializable]
    public class JournalEntry
    {
        public string id_;
        public int depth_;
        public JournalData data_;
        public Button button_;
        public EntryState state_;
    }

    public class Journal : MenuEventReceiver
    {
        [SerializeField]
        TextMeshProUGUI entryTitleText_;

        [SerializeField]
        TextMeshProUGUI entryContentText_;

        [SerializeField]
        Image entryImage_;

        [SerializeField]
        Transform mainContentTransform_;

        [SerializeField]
        CanvasGroup background_;

        /// <summary>
        /// Keyed by the asset itself; lookups, refreshes and child searches all iterate this map.
        /// </summary>
        Dictionary<JournalData, JournalEntry> journalEntries_ = new Dictionary<JournalData, JournalEntry>();
        /// <summary>
        /// Entries created at depth 0; Start runs ExpandEntry once on each.
        /// </summary>
        List<JournalEntry> allParents_ = new List<JournalEntry>();

        JournalData[] allJournalData_;
        string parentEntryButtonPath_ = "JournalPrefabs/prefab_ParentEntry";
        string childEntryButtonPath_ = "JournalPrefabs/prefab_ChildEntry";

        string buttonTextName_ = "EntryText";
        string buttonExpandImageName_ = "ExpandImage";

        public string toggleMenuEvent = "Journal/Toggle";


        void Start()
        {
            allJournalData_ = JournalManager.instance_.allJournalEntries;
            // Sorting by id puts a prefix such as quests ahead of quests/quest0, so a parent
            // button already exists when its children look it up.
            Array.Sort<JournalData>(allJournalData_, (JournalData x, JournalData y) => string.Compare(x.id_, y.id_));

            PopulateJournal();

            foreach (var parent in allParents_)
                ExpandEntry(parent);

            // Restores the selection stored in JournalManager, then toggles that entry's expansion
            // if it is a top-level entry with children.
            SelectEntry(JournalManager.instance_.currentEntry);

            ExpandEntry(JournalManager.instance_.currentEntry);

            // Hides through the CanvasGroup only; the GameObject stays active.
            SetActive(false);

            Canvas.ForceUpdateCanvases();
        }

        public JournalEntry GetEntry(JournalData data)
        {
            JournalEntry entry;
            journalEntries_.TryGetValue(data, out entry);
            return entry;
        }

        /// <summary>
        /// Linear scan comparing lowercased ids; returns null when nothing matches. ParentEntry
        /// uses it to find a top-level entry by the first segment of a path.
        /// </summary>
        public JournalEntry GetEntry(string id)
        {
            JournalEntry entry = null;

            foreach (var item in journalEntries_)
            {
                if (item.Key.id_ == id)
                {
                    entry = item.Value;
                    break;
                }
            }

            return entry;
        }

        private void PopulateJournal()
        {
            foreach (var data in allJournalData_)
            {
                var splitPath = new List<string>(data.id_.Split('/'));
                string curPath = splitPath[0];
                splitPath.RemoveAt(0);

                Transform parent = mainContentTransform_.Find(curPath);

                int depth = 0;
                // Depth counts one per remaining segment tried, including a failed lookup. For ids
                // quests and quests/quest0: quests has no further segment, so depth is 0 and
                // parent is null. quests/quest0 enters the loop once: depth becomes 1,
                // Find("quests") returns the quests button, which becomes the parent.
                while (splitPath.Count > 0)
                {
                    depth++;
                    Transform find = mainContentTransform_.Find(curPath);
                    if (find == null)
                        break;
                    parent = mainContentTransform_.Find(curPath);

                    curPath += "/" + splitPath[0];
                    splitPath.RemoveAt(0);
                }


                CreateButton(parent, data, depth);
            }
        }

        void CreateButton(Transform parent, JournalData data, int depth)
        {
            // When no parent button was found, the parent prefab is used; otherwise the child
            // prefab is used.
            string prefabPath = parent == null ? parentEntryButtonPath_ : childEntryButtonPath_;
            var newButton = Instantiate(Resources.Load(prefabPath, typeof(GameObject)), mainContentTransform_) as GameObject;

            newButton.name = data.id_;

            if (parent != null)
            {
                // Each child is inserted directly after its parent, so a child created later sits
                // above its earlier siblings.
                int siblingIndex = parent.GetSiblingIndex();
                newButton.transform.SetSiblingIndex(siblingIndex + 1);
            }

            Button buttonComponent = newButton.GetComponent<Button>();

            var newEntry = new JournalEntry
            {
                id_ = data.id_,
                depth_ = depth,
                data_ = data,
                button_ = buttonComponent
            };

            journalEntries_.Add(data, newEntry);

            buttonComponent.onClick.AddListener(() =>
            {
                SelectEntry(newEntry);
            });

            // Every entry selects on click; only depth-0 entries also toggle expansion and are
            // tracked as parents.
            if (depth == 0)
            {
                buttonComponent.onClick.AddListener(() =>
                {
                    ExpandEntry(newEntry);
                });

                allParents_.Add(newEntry);
            }

            // Sets the initial visibility and label from GetEntryState.
            UpdateEntry(data);
        }

        void SelectEntry(JournalEntry entry)
        {
            // Stored even when null, so a null selection clears the stored selection as well as
            // the text.
            JournalManager.instance_.currentEntry = entry;

            if (entry == null)
            {
                entryContentText_.text = string.Empty;
                entryTitleText_.text = string.Empty;
                return;
            }


            var data = entry.data_;

            // The narrative title and description are filled first; non-empty override fields then
            // replace them.
            if (data.referenceNarrative_ != null)
            {
                entryTitleText_.text = data.referenceNarrative_.Title;
                entryContentText_.text = data.referenceNarrative_.baseDescription;
            }
            if (data.entryTitle_ != string.Empty)
            {
                entryTitleText_.text = data.entryTitle_;
            }
            if (data.entryText_ != string.Empty)
            {
                entryContentText_.text = data.entryText_;
            }

            if(entry.data_.useImage_)
            {
                SetImage(data);
            } else
            {
                entryImage_.enabled = false;
            }
        }

        /// <summary>
        /// The override sprite takes precedence over the narrative image; with neither, the image
        /// stays disabled.
        /// </summary>
        void SetImage(JournalData reference)
        {
            entryImage_.enabled = false;
            if (reference.referenceNarrative_ != null)
            {
                if (reference.referenceNarrative_.Image == null)
                {
                    entryImage_.enabled = false;
                }
                else
                {
                    entryImage_.enabled = true;
                    entryImage_.sprite = reference.referenceNarrative_.Image;
                }
            }

            if (reference.entryImage_ != null)
            {
                entryImage_.enabled = true;
                entryImage_.sprite = reference.entryImage_;
            }
        }

        /// <summary>
        /// Toggles the children of a top-level entry; nested entries and entries without children
        /// are ignored.
        /// </summary>
        void ExpandEntry(JournalEntry entry)
        {
            if (entry == null) return;
            if (entry.depth_ > 0 || ChildEntries(entry.data_).Length < 1) return;

            bool expand = false;

            // The first child's stored state decides the direction: NOT_EXPANDED means expand, any
            // other state means collapse.
            if(ChildEntries(entry)[0].state_ == EntryState.NOT_EXPANDED)
            {
                expand = true;
            }

            if (!expand)
            {
                // Collapse marks each child NOT_EXPANDED, which UpdateEntry turns into a hidden
                // button.
                foreach (var item in journalEntries_)
                { 
                    if (ParentEntry(item.Key) == entry.data_ && item.Key != entry.data_) {
                        item.Value.state_ = EntryState.NOT_EXPANDED;
                        UpdateEntry(item.Key);
                    }
                }

                entry.button_.transform.Find(buttonExpandImageName_).eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
            } else
            {
                // Expand recomputes each child's state without the parent and collapse checks.
                // This loop also matches the parent itself, because ParentEntry returns a depth-0
                // entry as its own parent.
                foreach (var item in journalEntries_)
                {
                    if (ParentEntry(item.Key) == entry.data_)
                    {
                        item.Value.state_ = GetEntryState(item.Key, false);
                        UpdateEntry(item.Key);
                    }
                }

                // Rotates the arrow image on its x axis to mark the expanded state; collapse
                // resets it to zero rotation.
                entry.button_.transform.Find(buttonExpandImageName_).eulerAngles = new Vector3(-180.0f, 0.0f, 0.0f);
            }
        }

        /// <summary>
        /// Hides buttons whose state is INVISIBLE or NOT_EXPANDED and rebuilds the label; data
        /// without an entry is ignored.
        /// </summary>
        public void UpdateEntry(JournalData data)
        {
            bool complete = false;

            
            JournalEntry entry;
            journalEntries_.TryGetValue(data, out entry);

            if (entry != null)
            {   

                EntryState state = GetEntryState(entry.data_);

                switch (state)
                {
                    case EntryState.INVISIBLE:
                        entry.button_.gameObject.SetActive(false);
                        break;
                    case EntryState.COMPLETE:
                        complete = true;
                        entry.button_.gameObject.SetActive(true);
                        break;
                    case EntryState.VISIBLE:
                        entry.button_.gameObject.SetActive(true);
                        break;
                    case EntryState.NOT_EXPANDED:
                        entry.button_.gameObject.SetActive(false);
                        break;
                }

                var text = entry.button_.transform.Find(buttonTextName_).GetComponent<TextMeshProUGUI>();

                string label = string.Empty;

                // Info log entries never get the prefix; any other complete entry reads as
                // [COMPLETE] followed by its title.
                if (complete && !entry.data_.infoLog_)
                {
                    label = "[COMPLETE] ";
                }

                // The override title wins over the narrative title; with neither, the label is
                // empty or only the prefix.
                if (entry.data_.entryTitle_ != string.Empty)
                {
                    label += entry.data_.entryTitle_;
                }
                else if (entry.data_.referenceNarrative_ != null)
                {
                    label += entry.data_.referenceNarrative_.Title;
                }
                else
                {
                    label += string.Empty;
                }

                text.text = label;
            }
        }

        public void UpdateEntry(JournalEntry entry)
        {
            UpdateEntry(entry.data_);
        }

        public void UpdateJournal()
        {
            foreach (var item in journalEntries_)
            {
                UpdateEntry(item.Key);
            }
        }

        /// <summary>
        /// A depth-0 entry returns its own data. A nested entry returns the top-level entry named
        /// by the first segment of its id, even when it sits two levels deep. Unknown data returns
        /// null.
        /// </summary>
        public JournalData ParentEntry(JournalData data)
        {
            var entry = GetEntry(data);
            if (entry == null)
                return null;
            // return immediately if this could not possibly have a parent
            if (entry.depth_ < 1)
                return entry.data_;

            string path = entry.id_.Split('/')[0];

            entry = GetEntry(path);
            return entry != null ? entry.data_ : null;
        }

        /// <summary>
        /// Calls ParentEntry for every entry; the self check drops the top-level entry, which is
        /// its own parent.
        /// </summary>
        public JournalData[] ChildEntries(JournalData parent)
        {
            List<JournalData> childEntries = new List<JournalData>();

            foreach (var item in journalEntries_)
            {
                if (ParentEntry(item.Key) == parent && item.Key != parent)
                {
                    childEntries.Add(item.Key);
                }
            }

            return childEntries.ToArray();
        }

        public JournalEntry[] ChildEntries(JournalEntry parent)
        {
            List<JournalEntry> childEntries = new List<JournalEntry>();

            foreach (var item in journalEntries_)
            {
                if (ParentEntry(item.Key) == parent.data_ && (item.Value != parent))
                {
                    childEntries.Add(item.Value);
                }
            }

            return childEntries.ToArray();
        }
        
        /// <summary>
        /// With checkParent, a nested entry is INVISIBLE whenever its top-level entry is, and a
        /// stored NOT_EXPANDED overrides narrative state; passing false skips both checks, as
        /// expansion does.
        /// </summary>
        public EntryState GetEntryState(JournalData data, bool checkParent = true)
        {
            // Will check state of parent nodes 
            if (checkParent)
            {
                var entry = GetEntry(data);
                if (entry.depth_ > 0)
                {
                    var parentData = ParentEntry(data);

                    if (parentData == null)
                    {
                        Debug.LogWarning("No proper parent entry found for JournalData with ID " + data.id_);
                        return EntryState.INVISIBLE;
                    }

                    if (GetEntryState(parentData) == EntryState.INVISIBLE)
                        return EntryState.INVISIBLE;
                }

                if (entry.state_ == EntryState.NOT_EXPANDED)
                    return entry.state_;
            }

            // visibleAtStart_ decides only when both narratives are null. Otherwise a complete
            // reference and a complete completion narrative give COMPLETE, a complete reference
            // alone gives VISIBLE, and an incomplete reference gives INVISIBLE.
            EntryState visible;

            if (data.visibleAtStart_)
                visible = EntryState.VISIBLE;
            else
                visible = EntryState.INVISIBLE;

            if (data.referenceNarrative_ == null && data.completionNarrative_ == null)
                return visible;


            if (NarrativeManager.instance_.narrativeIsComplete(data.referenceNarrative_))
            {
                if (NarrativeManager.instance_.narrativeIsComplete(data.completionNarrative_))
                {
                    return ( EntryState.COMPLETE );
                }

                return ( EntryState.VISIBLE );
            }

            return ( EntryState.INVISIBLE );

        }

        public EntryState GetEntryState(JournalEntry entry, bool checkParent = true)
        {
            return GetEntryState(entry.data_, checkParent);
        }

        /// <summary>
        /// Alpha, interactable and raycast blocking change together, so interactable doubles as the
        /// open flag that ToggleActive reads.
        /// </summary>
        public void SetActive(bool active)
        {
            background_.alpha = !active ? 0.0f : 1.0f;
            background_.interactable = active;
            background_.blocksRaycasts = active;
        }

        public void ToggleActive()
        {
            if (background_.interactable) SetActive(false);
            else SetActive(true);
        }

        /// <summary>
        /// Only the configured toggle event has an effect; other ids on this EventKey are logged
        /// and ignored.
        /// </summary>
        protected override void OnEvent(string eventId)
        {
            ULog.Log("Receive event: " + eventId, ULog.Verbose.Debug);

            if (eventId == toggleMenuEvent)
            {
                ULog.Log("Toggler Menu", ULog.Verbose.Debug);
                ToggleActive();
                return;
            }
        }
    }
}
