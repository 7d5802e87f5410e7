using UnityEngine;

namespace VelmeLio.Journal
{
    /// <summary>
    /// Used to determine the state of a <see cref="JournalEntry"/> on <see cref="ViewJournalModal"/>
    /// </summary>
    public enum EntryState
    {
        /// <summary>
        /// Explicit values stay fixed if members move. They are not meant to be added together:
        /// INVISIBLE + VISIBLE gives 3000, the value of COMPLETE.
        /// </summary>
        INVISIBLE = 1000,
        VISIBLE = 2000,
        COMPLETE = 3000,
        NOT_EXPANDED = 4000
    }
}
