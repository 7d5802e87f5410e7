// Stand-in for UnityEngine.Animator (Unity engine): keeps its parameters and IK goals; each frame sends its controller's timed
// clip messages to its object, then OnAnimatorMove and OnAnimatorIK(0) to the object's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField]
        RuntimeAnimatorController m_Controller = null;

        /// <summary>
        /// This is a field here; in Unity, speed is a property.
        /// </summary>
        public float speed = 1f;

        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();

        readonly HashSet<string> m_triggers = new HashSet<string>();
        readonly Dictionary<AvatarIKGoal, Vector3> m_ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        readonly Dictionary<AvatarIKGoal, float> m_ikWeights = new Dictionary<AvatarIKGoal, float>();
        // Clip events waiting to be sent, with the clip seconds left before each.
        readonly List<KeyValuePair<RuntimeAnimatorController.ClipEvent, float>> m_pending =
            new List<KeyValuePair<RuntimeAnimatorController.ClipEvent, float>>();

        public void SetTrigger(string name) => m_triggers.Add(name);
        /// <summary>
        /// Any name is stored here, and GetFloat gives 0 for a name never set. Unity instead logs a
        /// warning for a parameter its controller lacks and changes nothing.
        /// </summary>
        public void SetFloat(string name, float value) => m_floats[name] = value;
        public float GetFloat(string name) => m_floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetInteger(string name, int value) => m_ints[name] = value;

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => m_ikPositions[goal] = goalPosition;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => m_ikPositions.TryGetValue(goal, out Vector3 v) ? v : Vector3.zero;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => m_ikWeights[goal] = Mathf.Clamp01(value);
        public float GetIKPositionWeight(AvatarIKGoal goal) => m_ikWeights.TryGetValue(goal, out float v) ? v : 0f;

        protected internal override void OnStubAwake()
        {
            base.OnStubAwake();
            RunEachFrame();
        }

        internal override void OnStubFrame()
        {
            float step = Time.deltaTime * speed;
            for (int i = 0; i < m_pending.Count; i++)
            {
                m_pending[i] = new KeyValuePair<RuntimeAnimatorController.ClipEvent, float>(m_pending[i].Key, m_pending[i].Value - step);
            }
            // The controller plays the clips of the triggers it knows; those triggers are used up.
            if (m_Controller != null)
            {
                foreach (string trigger in new List<string>(m_triggers))
                {
                    RuntimeAnimatorController.TriggerClip clip = m_Controller.FindClip(trigger);
                    if (clip != null)
                    {
                        m_triggers.Remove(trigger);
                        foreach (RuntimeAnimatorController.ClipEvent e in clip.events)
                        {
                            m_pending.Add(new KeyValuePair<RuntimeAnimatorController.ClipEvent, float>(e, e.delay));
                        }
                    }
                }
            }
            // Due events go out in clip order (the earliest first; equal times in the order they were listed).
            var due = m_pending.FindAll(p => p.Value <= 1e-4f).OrderBy(p => p.Value).ToList();
            m_pending.RemoveAll(p => p.Value <= 1e-4f);
            foreach (KeyValuePair<RuntimeAnimatorController.ClipEvent, float> p in due)
            {
                if (this && gameObject.activeInHierarchy)
                {
                    SendClipEvent(p.Key);
                }
            }
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                if (mb && mb.m_started && mb.m_enableCalled)
                {
                    // Every started, enabled script gets both messages on every frame, with layer
                    // 0 for IK. Unity sends OnAnimatorIK only for layers that have IK Pass turned
                    // on.
                    Lifecycle.SendMessage(mb, "OnAnimatorMove", null);
                    Lifecycle.SendMessage(mb, "OnAnimatorIK", 0);
                }
            }
        }

        /// <summary>Sends the event's message with its argument converted to the type the receiving method takes.</summary>
        void SendClipEvent(RuntimeAnimatorController.ClipEvent e)
        {
            object raw = e.argument;
            if (!string.IsNullOrEmpty(e.parameter))
            {
                // Unity's animation events carry fixed values, but here the argument can come from
                // this Animator's parameter: its int value if there is one, else its float, else
                // 0.
                raw = m_ints.TryGetValue(e.parameter, out int i) ? i
                    : m_floats.TryGetValue(e.parameter, out float f) ? f : (object)0;
            }
            Type type = ReceiverParameterType(e.message);
            object value = raw;
            if (type == null)
            {
                value = null;
            }
            else if (type.IsEnum)
            {
                value = raw is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, raw);
            }
            else if (type != typeof(object))
            {
                bool blank = raw is string text && text.Length == 0;
                value = blank && type.IsValueType ? Activator.CreateInstance(type)
                    : Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
            }
            gameObject.SendMessage(e.message, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>The parameter type of the first one-argument method of that name on the object's scripts, or null.</summary>
        Type ReceiverParameterType(string methodName)
        {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == methodName && m.GetParameters().Length == 1)
                        {
                            return m.GetParameters()[0].ParameterType;
                        }
                    }
                }
            }
            return null;
        }
    }
}
