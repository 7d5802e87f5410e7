/*
 * Asset describing one journal entry: a path-like id, the narratives that drive its title, text,
 * visibility and completion, and optional override fields.
 */
using UnityEngine;

namespace VelmeLio.Journal
{
    [CreateAssetMenu(fileName = "JournalData", menuName = "VelmeLio/Journal Data", order = 1)]
    public class JournalData : ScriptableObject
    {
        [Header("ID is pathable, i.e. quests/quest0/complete.")]
        [SerializeField]
        string objectId_ = "NewID";
        /// <summary>
        /// Lowercased on every read, so Quests/Quest0 and quests/quest0 count as the same id in
        /// lookups and path splitting.
        /// </summary>
        public string id_ { get { return objectId_.ToLower(); } }

        [Header("Narrative data that provides title, content, and visibility")]
        public Narrative.NarrativeData referenceNarrative_;

        [Header("Narrative data that determines completion state")]
        public Narrative.NarrativeData completionNarrative_;

        [Header("Is this an informational log entry, not a quest log? (Will omit 'completed')")]
        public bool infoLog_ = false;

        [Header("Set to true to use either the referenceNarrative image, or override image")]
        public bool useImage_ = false;

        /// <summary>
        /// Non-empty override text replaces the narrative title or description; an override sprite
        /// replaces the narrative image.
        /// </summary>
        [Header("Overrides narrative data info/uses instead of data.")]
        public string entryTitle_;
        [TextArea(10, 25)]
        public string entryText_;
        public Sprite entryImage_;

        [Header("Is this object visible from the start?")]
        public bool visibleAtStart_;


    }
}
