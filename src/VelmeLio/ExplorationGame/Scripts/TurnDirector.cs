using System;
using System.Collections.Generic;
using CalviLix.Util;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts
{
    /// <summary>
    /// Time-unit turns: the registered actor with the lowest next action time acts (the one waiting
    /// longest first on a tie); finishing a turn moves its time on and starts the next turn on a
    /// later frame.
    /// </summary>
    public class TurnDirector : Singleton<TurnDirector>
    {
        private class Entry
        {
            public Actor actor;
            public ulong time;
            public long order;
        }

        private static TurnDirector m_live;

        private readonly List<Entry> m_entries = new List<Entry>();
        private ulong m_turnTime;
        private long m_order;
        private bool m_running;
        private bool m_turnActive;
        private bool m_nextDue;
        private int m_finishFrame = -1;
        private Actor m_current;

        /// <summary>
        /// The time of the turn being played.
        /// </summary>
        public static ulong TurnTime { get { return m_live != null ? m_live.m_turnTime : 0; } }

        public static void Begin()
        {
            var director = Instance;
            if (director.m_running && (director.m_turnActive || director.m_nextDue)) return;
            director.m_running = true;
            director.m_nextDue = true;
            director.startNextTurn();
        }

        /// <summary>
        /// Drops every actor and the time; turns stop until Begin.
        /// </summary>
        public static new void Clear()
        {
            if (m_live == null) return;
            m_live.m_entries.Clear();
            m_live.m_turnTime = 0;
            m_live.m_running = false;
            m_live.m_turnActive = false;
            m_live.m_nextDue = false;
            m_live.m_current = null;
        }

        /// <summary>
        /// The actor's first turn comes at the current time.
        /// </summary>
        public void RegisterActor(Actor actor)
        {
            if (actor == null || find(actor) != null) return;
            // Its time steps count from now (an actor from before a Clear is set back).
            actor.SetActionTime(m_turnTime);
            m_entries.Add(new Entry { actor = actor, time = m_turnTime, order = m_order++ });
        }

        public void UnregisterActor(Actor actor)
        {
            m_entries.RemoveAll(e => ReferenceEquals(e.actor, actor));
        }

        /// <summary>
        /// Only the actor whose turn it is can finish it; an actor unregistered during its turn
        /// still hands the turn on.
        /// </summary>
        public void FinishTurn(Actor actor, int timeUnits)
        {
            if (!m_turnActive || !ReferenceEquals(actor, m_current))
            {
                ULog.Log("FinishTurn out of turn: " + (actor != null ? actor.name : "null"), ULog.Verbose.Warning, "TurnDirector");
                return;
            }
            m_turnActive = false;
            m_current = null;
            actor.EndTurn();
            var entry = find(actor);
            if (entry != null)
            {
                entry.time = m_turnTime + (ulong)Math.Max(0, timeUnits);
                entry.order = m_order++;
            }
            m_nextDue = true;
            m_finishFrame = Time.frameCount;
        }

        public Actor[] GetActors()
        {
            prune();
            return m_entries.ConvertAll(e => e.actor).ToArray();
        }

        public Actor[] GetActorsByFaction(int faction)
        {
            prune();
            return m_entries.FindAll(e => e.actor.Entity != null && e.actor.Entity.Faction == faction).ConvertAll(e => e.actor).ToArray();
        }

        void Awake()
        {
            m_live = this;
        }

        void OnDestroy()
        {
            if (m_live == this) m_live = null;
        }

        void Update()
        {
            // An actor destroyed during its turn never finishes it.
            if (m_turnActive && m_current == null)
            {
                m_turnActive = false;
                m_nextDue = true;
            }
            if (m_running && m_nextDue && !m_turnActive && Time.frameCount > m_finishFrame)
            {
                startNextTurn();
            }
        }

        private void startNextTurn()
        {
            prune();
            Entry next = null;
            foreach (var entry in m_entries)
            {
                if (next == null || entry.time < next.time || (entry.time == next.time && entry.order < next.order)) next = entry;
            }
            // With nobody registered the turn stays due until somebody is.
            if (next == null) return;

            m_nextDue = false;
            m_turnActive = true;
            m_current = next.actor;
            m_turnTime = next.time;
            ULog.Log("Turn " + m_turnTime + ": " + next.actor.name, ULog.Verbose.Debug, "TurnDirector");
            next.actor.SetActionTime(next.time);
            next.actor.StartTurn();
        }

        private Entry find(Actor actor)
        {
            return m_entries.Find(e => ReferenceEquals(e.actor, actor));
        }

        /// <summary>
        /// Destroyed actors leave the order.
        /// </summary>
        private void prune()
        {
            m_entries.RemoveAll(e => e.actor == null);
        }
    }
}
