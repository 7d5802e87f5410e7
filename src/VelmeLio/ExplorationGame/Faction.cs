/*
 * Keeps a static table of how factions regard each other, as integer statuses where -100 is enemy,
 * 0 neutral and 100 ally. The static constructor makes players and monsters mutual enemies, makes
 * players allies of themselves and leaves monsters neutral to each other. SetRelations and
 * GetRelations can add tracks or change entries later.
 */
using VelmeLio.Entity;
using System.Collections.Generic;

namespace VelmeLio.ExplorationGame
{
    public class Faction
    {
        public const int STATUS_NEUTRAL = 0;
        public const int STATUS_ALLY = 100;
        public const int STATUS_ENEMY = -100;

        public const int PLAYER = 1;
        public const int MONSTER = 1000;



        static Dictionary<int, RelationsTrack> m_relations;

        static Faction()
        {
            m_relations = new Dictionary<int, RelationsTrack>();

            m_relations.Add(PLAYER, new RelationsTrack(PLAYER));
            m_relations.Add(MONSTER, new RelationsTrack(MONSTER));

            m_relations[PLAYER].Set(MONSTER,STATUS_ENEMY);
            m_relations[PLAYER].Set(PLAYER, STATUS_ALLY);

            m_relations[MONSTER].Set(PLAYER, STATUS_ENEMY);
            m_relations[MONSTER].Set(MONSTER, STATUS_NEUTRAL);
        }

        public static void SetRelations(int faction, int otherFaction, int status)
        {
            if (!m_relations.ContainsKey(faction)) m_relations.Add(faction, new RelationsTrack(faction));
            // Only the first faction's view changes; for a mutual relation, the reverse pair must
            // be set separately.
            m_relations[faction].Set(otherFaction, status);
        }
        
        public static int GetRelations(int faction, int otherFaction)
        {
            // Asking about an unknown faction registers an empty track for it, which then answers
            // neutral for every other faction.
            if (!m_relations.ContainsKey(faction)) m_relations.Add(faction, new RelationsTrack(faction));
            return m_relations[faction].Get(otherFaction);
        }

        public static bool IsEnemy(int faction, int otherFaction)
        {
            RelationsTrack track;
            // An unregistered faction is neutral to everyone, as a registered one is to unknown
            // others.
            if(!m_relations.TryGetValue(faction, out track)) return false;

            // Any status at or below -100 counts as hostile. PLAYER against MONSTER gives -100, so
            // the result is true; MONSTER against MONSTER gives 0, so it is false.
            return track.Get(otherFaction) <= Faction.STATUS_ENEMY;
        }

        public class RelationsTrack
        {
            public int Faction;
            public Dictionary<int, int> RelationsMap;

            public RelationsTrack(int faction)
            {
                Faction = faction;
                RelationsMap = new Dictionary<int, int>();
            }

            /// <summary>
            /// Overwrites an existing status, so the last Set for a pair wins.
            /// </summary>
            public void Set(int faction, int status)
            {
                
                if (RelationsMap.ContainsKey(faction))
                    RelationsMap[faction] = status;
                else
                    RelationsMap.Add(faction, status);
            }

            public int Get(int faction)
            {
                int r;
                if (RelationsMap.TryGetValue(faction, out r))
                    return r;
                else
                    return STATUS_NEUTRAL;
            }
        }
    }
}
