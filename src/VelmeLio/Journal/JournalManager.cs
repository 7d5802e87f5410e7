/*
 * Lazily created access point for the journal. It finds the Journal in the scene or instantiates
 * it from a prefab, and it loads all JournalData assets once. It also keeps the selected entry in
 * a static field, so the selection is shared by every user of instance_.
 */
using UnityEngine;
using VelmeLio.Inventory;
using CalviLix.Util;

namespace VelmeLio.Journal
{
    public class JournalManager : UnityEngine.Object
    {
        static JournalManager _Instance = null;


        static Journal journal_;
        string journalPrefabPath_ = "JournalPrefabs/prefab_Journal";

        static JournalData[] journalData_;
        string journalObjectstring_ = "JournalData";

        static JournalEntry selectedEntry_;

        /// <summary>
        /// Looks for an existing Journal first and instantiates the prefab only if none is found;
        /// the result is cached in a static field.
        /// </summary>
        public Journal journal {
            get
            {
                if(journal_ == null)
                {
                    journal_ = GameObject.FindObjectOfType<Journal>();

                    if (journal_ == null)
                    {
                        var newObj = Instantiate(Resources.Load(journalPrefabPath_, typeof(GameObject))) as GameObject;
                        journal_ = newObj.GetComponent<Journal>();
                    }

                    if (journal_ == null)
                    {
                        UnityEngine.Debug.LogError("Cannot find journal! Things will break!");
                    }
                }

                return journal_;
            }
        }

        /// <summary>
        /// Loaded from Resources on first access and cached statically; Journal sorts this same
        /// array in place.
        /// </summary>
        public JournalData[] allJournalEntries
        {
            get
            {
                if (journalData_ == null)
                {
                    journalData_ = Resources.LoadAll<JournalData>(journalObjectstring_);
                }

                return journalData_;
            }
        }

        /// <summary>
        /// Backed by a static field, so the selection persists between Journal instances.
        /// </summary>
        public JournalEntry currentEntry
        {
            get { return selectedEntry_; }
            set { selectedEntry_ = value; }
        }

        public static JournalManager instance_
        {
            get
            {
                if (_Instance == null) _Instance = new JournalManager();
                return _Instance;
            }
        }

        public void UpdateJournal()
        {
            journal.UpdateJournal();
        }

        /// <summary>
        /// Matches by lowercased id rather than by asset reference, so a different asset with the
        /// same id also counts.
        /// </summary>
        internal bool HasEntry(JournalData match)
        {
            foreach (var entry in allJournalEntries)
            {
                if (match.id_ == entry.id_)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
