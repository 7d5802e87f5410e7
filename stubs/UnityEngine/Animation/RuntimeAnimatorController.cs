// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): a data asset; for each trigger, the messages its clip sends and when.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : ScriptableObject
    {
        public List<TriggerClip> triggers = new List<TriggerClip>();

        /// <summary>The clip a trigger plays, or null when the trigger plays none.</summary>
        public TriggerClip FindClip(string trigger) => triggers.Find(t => t.trigger == trigger);

        /// <summary>What setting a trigger plays: its events.</summary>
        [Serializable]
        public class TriggerClip
        {
            public string trigger = string.Empty;
            public List<ClipEvent> events = new List<ClipEvent>();
        }

        /// <summary>An animation event: a message sent to the Animator's object delay seconds into the clip.</summary>
        [Serializable]
        public class ClipEvent
        {
            public string message = string.Empty;
            public float delay;
            /// <summary>The message's argument as text, converted to the receiving method's parameter type (a number, an enum name...).</summary>
            public string argument = string.Empty;
            /// <summary>If set, the argument is the current value of this Animator parameter instead.</summary>
            public string parameter = string.Empty;
        }
    }
}
