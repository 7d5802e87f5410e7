/*
 * Finds which actors hostile to one entity it can currently perceive, as cell and actor lists that
 * are rebuilt on each Update. Both senses take the actor array from the turn director, skip nulls
 * and keep those whose entity counts the owning entity as an enemy. Each then applies its own
 * visibility test: Sense tests line of sight within a fixed radius from the given cell, and
 * FOWSense asks a fog-of-war grid whether the actor's cell is visible. Callers read the results
 * through the shared base class until the next Update clears them.
 */
using CalviLix.Util;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Scripts;
using System.Collections.Generic;

public class Senses
{
    public abstract class AbstractSense
    {
        /// <summary>
        /// Kept index-aligned with m_enemyActors: both Update overrides add a cell and its actor
        /// together, so index i of each list names the same enemy.
        /// </summary>
        protected List<Cell> m_enemyCells = new List<Cell>(); 
        protected List<Actor> m_enemyActors = new List<Actor>();

        private BaseEntity m_entity;

        public AbstractSense(BaseEntity entity)
        {
            m_entity = entity;
        }

        public BaseEntity Entity => m_entity;

        public abstract void Update(Cell CurrentPosition);

        /// <summary>
        /// Both array properties return fresh copies, so callers can hold them while a later Update
        /// clears and refills the lists.
        /// </summary>
        public Cell[] EnemyCells => m_enemyCells.ToArray();
        public Actor[] EnemyActors => m_enemyActors.ToArray();

        public int EnemyCount => m_enemyCells.Count;
    }

    public class Sense : AbstractSense
    {
        private int m_radius;

        public Sense(BaseEntity entity, int radius) : base(entity)
        {
            m_radius = radius;
        }

        public override void Update(Cell currentPosition)
        {
            Actor[] actors = TurnDirector.Instance.GetActors();
            m_enemyCells.Clear();
            m_enemyActors.Clear();

            if(Entity == null) ULog.Log("Entity Null! at Sense.Update!!!111", ULog.Verbose.Error);

            foreach (var a in actors)
            {
                // Logs a null actor or entity and skips it.
                if (a == null || a.Entity == null)
                {
                    ULog.Log("Actor (entity?) Null! at Sense.Update!!!111 " + a + ", " + (a== null ? string.Empty : a.name),ULog.Verbose.Error);
                    continue;
                }

                if (a.Entity.IsEnemy(Entity))
                {
                    // Line of sight runs from the cell passed in, not from the owner's actor, to
                    // the target's actual cell, and is limited to m_radius.
                    if (currentPosition.HasLineOfSight(a.ActualPositionCell, m_radius))
                    {
                        m_enemyCells.Add(a.ActualPositionCell);
                        m_enemyActors.Add(a);
                    }
                }
            }
        }

        public override string ToString()
        {
            string str = "// SENSE //\n";

            for(int i = 0; i < EnemyCount; i++)
            {
                var c = EnemyCells[i];
                var a = EnemyActors[i];

                str += c.Position + " => " + (c.Entity == null ? "NULL ENTITY" : c.Entity.Name) + " \\ " + a.name + " => ActualPosition: " + a.ActualPositionCell.Position;
            }

            return str;
        }
    }

    public class FOWSense : AbstractSense
    {
        private FogOfWar m_fow;

        public FOWSense(FogOfWar fow, BaseEntity entity) : base(entity)
        {
            m_fow = fow;
        }

        public override void Update(Cell CurrentPosition)
        {
            Actor[] actors = TurnDirector.Instance.GetActors();
            m_enemyCells.Clear();
            m_enemyActors.Clear();

            if (actors != null && actors.Length > 0)
            {
                foreach (var a in actors)
                {
                    // Null actors and entities are dropped here without the logging that
                    // Sense.Update does.
                    if (a == null || a.Entity == null) continue;
                    var pos = a.ActualPositionCell.Position;
                    if (a.Entity.IsEnemy(Entity))
                    {

                        if (m_fow.IsVisible(pos.x, pos.y))
                        {
                            m_enemyCells.Add(a.ActualPositionCell);
                            m_enemyActors.Add(a);
                        }
                    }
                }
            }
        }
    }
}
