/*
 * Models an object lying in a grid cell: a name, its GameObject, a set of property bits and an
 * optional interaction callback. Properties map to single bits through asFlag. SetInteraction and
 * ClearInteraction keep the Interactable bit in step with the callback, and Destroy removes the
 * GameObject before notifying listeners.
 */
using CalviLix.Util;
using System;
using UnityEngine;
using static VelmeLio.ExplorationGame.CellObject;

namespace VelmeLio.ExplorationGame
{
    public class CellObject
    {
        public enum Property
        {
            Null,
            Huge,    // Occupies more than one Cell
            Heavy,   // Is too heavy to lift
            Edible,
            Fragile, // Shatters when picked up
            Durable, // Could stand intense stress
            Interactable,
            Destructible
        }

        private Flags m_flags = new Flags();
        private GameObject m_go;
        private string m_name;

        public event Action OnDestroy;
        private Action m_interaction;


        public CellObject(string name, GameObject go)
        {
            m_name = name;
            m_go = go;
        }

        public void SetProperty(Property prop)
        {
            m_flags.Add(asFlag(prop));
        }

        public bool HasProperty(Property prop)
        {
            return m_flags.Has(asFlag(prop));
        }

        public void RemoveProperty(Property prop)
        {
            m_flags.Remove(asFlag(prop));
        }

        /// <summary>
        /// Each property gets its own bit: Null is 0 and maps to 1, and Heavy is 2 and maps to 4.
        /// </summary>
        private static int asFlag(Property p) => 1 << (int)p;

        public bool HasInteraction { get => m_interaction != null; }

        public bool Interact()
        {
            if (m_interaction ==null) { return false; }
            m_interaction.Invoke();
            return true;
        }

        public void Destroy()
        {
            UnityEngine.Object.Destroy(m_go);
            // Unity destroys the GameObject at the end of the frame, so listeners still see it
            // while handling OnDestroy.
            OnDestroy?.Invoke();
        }

        public void SetInteraction(Action interactionAction)
        {
            SetProperty(Property.Interactable);
            m_interaction = interactionAction;
        }

        public override string ToString()
        {
            string s = m_name;
            foreach (Property p in Enum.GetValues(typeof(Property)))
            {
                // The colon is added on the first pass, before any property, so an object named
                // Rock with Heavy set prints "Rock: Heavy".
                if (s == m_name) { s += ":"; }
                if (HasProperty(p))
                {
                    s += $" {p.ToString()}";
                }

            }
            return s;
        }

        internal void ClearInteraction()
        {
            m_interaction = null;
            RemoveProperty(Property.Interactable);
        }
    }
}
