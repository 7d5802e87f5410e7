/*
 * Drives turn-based movement and decisions for actors on the exploration grid. Path wraps an A*
 * search over the level's cells and hands out one step per call. MonsterController, hooked to its
 * actor's turn events through Controller, refreshes senses, picks a behaviour, builds an
 * ExecutableAction and runs it at each turn start. The monster's actions end its turn by reporting
 * a time-unit cost to TurnDirector, either directly or, for attacks, through the OnComplete chain.
 * Path and MonsterController both read Level.Instance, so a level must exist before either is
 * built, and developer mode toggles the overlay tiles both draw.
 */
using CalviLix.Util;
using VelmeLio.ExplorationGame.Scripts;
using static VelmeLio.ExplorationGame.OverlayTileDrawing;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Controller
{
    /// <summary>
    /// Holds the found cells origin-first, with m_position indexing the next cell to step into;
    /// m_target is kept apart so Redo can search again after the list is cleared or used up.
    /// </summary>
    public class Path
    {
        private List<Cell> m_cells;
        private int m_position;
        private PathFinding m_pathfinder;
        private Cell m_target;
        private OverlayTile.Set m_drawing;

        public Path()
        {
            // The pathfinder is built once over the map's cells and reused by every FindPath and
            // Redo.
            m_pathfinder = new PathFinding(Level.Instance.Map.Cells);
        }

        public Path(Cell origin, Cell target, Func<Cell, bool> validateCell = null)
        {
            m_pathfinder = new PathFinding(Level.Instance.Map.Cells);
            m_target = target;
            FindPath(origin, target, validateCell);
        }

        public Cell Target { get => m_target; }

        public void FindPath(Cell origin, Cell target, Func<Cell, bool> validateCell = null)
        {
            m_target = target;
            // validateCell goes straight to the search; MonsterController uses it to admit the
            // occupied cell of the entity it hunts.
            m_cells = m_pathfinder.AStarManhattan(origin, target, validateCell);
            if (m_cells != null)
            {
                // After reversing, index 0 is the cell the search started from, so m_position
                // starts at 1, the first cell to move into. On a null result m_cells becomes null
                // and IsValid stays false until a later search succeeds.
                m_cells.Reverse();
                m_position = 1;
            }
        }

        /// <summary>
        /// Get remaining cells in path
        /// </summary>
        public Cell[] RemainingCells
        {
            // Example: 5 cells with m_position 2 gives GetRange(2, 3), the cells at indices 2, 3
            // and 4, target included.
            get { return m_cells.GetRange(m_position, m_cells.Count - m_position).ToArray(); }
        }

        /// <summary>
        /// Valid only while a next cell remains and no cell before the target, the next one
        /// included, has become blocked or occupied since planning.
        /// </summary>
        public bool IsValid { get => m_cells != null && m_position < m_cells.Count && checkPath(); }

        private bool checkPath()
        {
            if (m_cells.Count < m_position + 1) { return false; }
            // The last cell (the target) is skipped, so an occupied target such as a hunted entity
            // does not invalidate the path.
            for (int i = m_position; i < m_cells.Count - 1; i++)
            {
                if (m_cells[i] == null || m_cells[i].IsBlocked || m_cells[i].IsOccupied)
                {
                    return false;
                }
            }
            return true;
        }

        public void Clear()
        {
            // Clear keeps m_target, so Redo can still plan toward it; the list is emptied, not
            // nulled, which makes IsValid false because m_position 0 is not below a count of 0.
            if (m_drawing != null)
            {
                m_drawing.ClearAll();
            }
            if (m_cells != null)
            {
                m_cells.Clear();
                m_position = 0;
            }
        }

        public void Draw(bool fullPath, Color color)
        {
            // The tile set is created on first draw and its visibility follows developer mode; the
            // handler is added only here, so once per Path.
            if (m_drawing == null)
            {
                m_drawing = OverlayTileDrawing.Instance.CreateOverlayTileSet();
                m_drawing.enabled = Game.DeveloperMode;
                Game.OnDeveloperModeChanged += (v) => m_drawing.enabled = v;
            }
            m_drawing.ClearAll();
            Cell[] path = m_cells.ToArray();
            // With fullPath false, only the cells from m_position on are drawn, so steps already
            // taken are left out.
            if (!fullPath) { path = RemainingCells; }
            foreach (Cell c in path)
            {
                m_drawing.Draw(c, color);
            }
        }

        public Cell NextCell()
        {
            if (IsValid)
            {
                // Returns the cell at m_position, then advances. Example: for [origin, a, b,
                // target] the first call returns a and leaves m_position at 2; after target is
                // returned, IsValid is false and later calls give null.
                return m_cells[m_position++];
            }
            return null;
        }

        /// <summary>
        /// Recalculate pathing from a given cell
        /// </summary>
        /// <param name="from"></param>
        public void Redo(Cell from)
        {
            // With no target ever set nothing happens; otherwise the search restarts from the
            // given cell with no validateCell, so the pathfinder's default cell test applies.
            if (m_target == null) { return; }
            m_cells = m_pathfinder.AStarManhattan(from, m_target);
            if (m_cells != null)
            {
                m_cells.Reverse();
                m_position = 1;
            }
        }

        public override string ToString()
        {
            string s = "PATH: " + (m_cells != null ? m_cells.Count.ToString() : " None ");
            if (m_cells != null)
            {
                foreach (Cell c in m_cells)
                {
                    s += "\n" + c.Position + ": " +
                        (!c.IsBlocked ? string.Empty : "BLOCKED") +
                        (!c.IsOccupied ? string.Empty : "OCCUPIED by " + c.Entity.Name);
                }
            }
            return s;
        }

        /// <summary>
        /// Destructively remove last point
        /// </summary>
        public void RemoveLast()
        {
            if (m_cells.Count > 0)
            {
                // After FindPath's reverse, the last entry is the target end, so this trims the
                // path from that side; m_position is left unchanged.
                m_cells.RemoveAt(m_cells.Count - 1);
            }
        }
    }

    /// <summary>
    /// Hooks its abstract OnTurnStart and OnTurnEnd to the actor's events in the constructor, so a
    /// subclass reacts to every turn of that actor from construction on.
    /// </summary>
    public abstract class Controller
    {
        private Scripts.Actor m_actor;

        public Controller(Actor actor)
        {
            m_actor = actor;
            m_actor.OnTurnStart += OnTurnStart;
            m_actor.OnTurnEnd += OnTurnEnd;
        }

        internal abstract void OnTurnEnd();

        internal abstract void OnTurnStart();

        public abstract void UpdateKnownCells(Cell[] cells);

        public Actor Actor { get => m_actor; }
        internal virtual string printStatus() => "OK";

        public class Action
        {
            private string m_name;
            private Cell m_cell;

            public Action(string name, Cell cell)
            {
                m_name = name;
                m_cell = cell;
            }

            public static Action Interact(Actor actor, Cell cell)
            {
                float maxDistance = 1f;
                // The distance is the Euclidean length of the grid offset, so with maxDistance 1
                // only the actor's own cell and its four orthogonal neighbours pass; a diagonal
                // offset (1, 1) has length about 1.41 and yields null.
                if ((cell.Position - actor.ActualPositionCell.Position).magnitude > maxDistance) { return null; }
                if (!cell.IsInteractable) { return null; }

                Action a = new Action("Interact", cell);

                Debug.Log("TODO: Create actual interact Action");
                return a;
            }
        }
    }

    /// <summary>
    /// A subclass does its work in Execute and, where it uses completion, calls complete so that
    /// the callback given to OnComplete runs.
    /// </summary>
    public abstract class ExecutableAction
    {
        private Action m_onComplete;

        public abstract void Execute();

        protected ExecutableAction()
        {
        }

        /// <summary>
        /// Returns this so calls chain as in GetAction(...).OnComplete(...).Execute(); a second
        /// call replaces the earlier callback rather than adding to it.
        /// </summary>
        public ExecutableAction OnComplete(Action action)
        {
            m_onComplete = action;
            return this;
        }

        protected virtual void complete()
        {
            m_onComplete?.Invoke();
        }
    }

    public class MoveAction : ExecutableAction
    {
        private Actor m_actor;
        private Cell m_target;

        public MoveAction(Actor actor, Cell target)
        {
            m_actor = actor;
            m_target = target;
        }

        public override void Execute()
        {
            // A null target is only logged; execution still goes on into Move.
            if (m_target == null) { Debug.LogError("Null Target Cell"); }
            m_actor.MoveAnimated = true;
            // Either outcome ends the actor's turn: a successful Move costs the entity's MoveTU,
            // and a refused one costs 1 time unit.
            if (m_actor.Entity.Move(m_target))
            {
                TurnDirector.Instance.FinishTurn(m_actor, m_actor.Entity.MoveTU);
            }
            else
            {
                Debug.LogError("Illegal move!");
                TurnDirector.Instance.FinishTurn(m_actor, 1);
            }
        }
    }

    public class SleepAction : ExecutableAction
    {
        private Actor m_actor;
        private int m_time;

        public SleepAction(Actor actor, int time)
        {
            m_actor = actor;
            m_time = time;
        }

        public override void Execute()
        {
            // Does nothing but end the actor's turn, charging m_time time units.
            TurnDirector.Instance.FinishTurn(m_actor, m_time);
        }
    }

    public class AIAttackAction : ExecutableAction
    {
        private Actor m_actor;
        private Entity.Ability m_ability;
        private Cell m_cell;

        public AIAttackAction(Actor actor, Entity.Ability ability, Cell target)
        {
            m_actor = actor;
            m_ability = ability;
            m_cell = target;
        }

        public override void Execute()
        {
            // The cost is read before waiting, and the turn is finished only when the ability's
            // action reports completion, not when Execute returns.
            int tu = m_ability.GetTimeUnits();
            // The ability runs only after the actor's current movement ends, with the input mode
            // set to None first.
            m_actor.OnMoveEnd(() =>
              {
                  VelmeLio.Scripts.GeneralInput.InputMode = VelmeLio.Scripts.GeneralInput.Mode.None;
                  m_ability.GetAction(m_actor, m_cell)
                  .OnComplete(() => { TurnDirector.Instance.FinishTurn(m_actor, tu); })
                  .Execute();

              });
        }
    }

    /// <summary>
    /// Each turn start runs UpdateSenses, ChooseBehaviour, ChooseAction and ResolveAction in that
    /// order, so the behaviour reads the fresh enemy count. The action chosen for that behaviour is
    /// stored in m_action for ResolveAction to run.
    /// </summary>
    public class MonsterController : Controller, DataObjects.IPing
    {
        private bool m_debug;
        private OverlayTile.Set m_draw;
        private ExecutableAction m_action;
        private Entity.BaseEntity m_huntTarget;
        private Entity.Ability m_attack;
        private Behaviour m_behaviour = Behaviour.Roam;
        private Senses.Sense m_senses;
        private Cell m_lastPosition;
        /// <summary>
        /// Each chance is compared with dice, a new value between 0 and 1 on every read, so 0.25
        /// passes on about one turn in four.
        /// </summary>
        private readonly float IDLE_ROAM_CHANCE = 0.25f;
        private readonly float ROAM_IDLE_CHANCE = 0.25f;
        private readonly float HUNT_NO_TARGETS_ROAM_CHANCE = 0.1f;
        private Path m_path = new Path();
        private bool m_waitMove;
        /// <summary>
        /// Set by Ping. While m_beaconLife is above zero, each ChooseBehaviour call spends one unit
        /// and forces Hunt, so a ping steers the monster for up to 20 behaviour choices.
        /// </summary>
        private Cell m_beacon;
        private int m_beaconLife;

        public MonsterController(Actor actor) : base(actor)
        {
            m_draw = OverlayTileDrawing.Instance.CreateOverlayTileSet();
            // From here on, the overlay set and m_debug follow developer mode through
            // Game_OnDeveloperModeChanged.
            m_draw.enabled = Game.DeveloperMode;
            m_debug = Game.DeveloperMode;
            Game.OnDeveloperModeChanged += Game_OnDeveloperModeChanged;
            m_senses = new Senses.Sense(actor.Entity, 20);
        }

        private void Game_OnDeveloperModeChanged(bool enabled)
        {
            m_debug = enabled;
            m_draw.enabled = enabled;
        }

        internal override void OnTurnEnd()
        {
            if (Game.DeveloperMode)
            {
                // In developer mode only, moves a translucent magenta marker from the previous
                // turn's cell to the current one.
                if (m_lastPosition != null)
                {
                    m_draw.ClearOverlayTile(m_lastPosition);
                }
                m_draw.Draw(Actor.ActualPositionCell, new Color(0.8f, 0.1f, 0.8f, 0.25f));
                m_lastPosition = Actor.ActualPositionCell;
            }
        }

        internal override void OnTurnStart()
        {
            try
            {
                if (Actor.Entity.IsActive)
                {
                    // Senses are refreshed first so that ChooseBehaviour and ChooseAction see this
                    // turn's enemies.
                    UpdateSenses();

                    //Test for behaviour change
                    Behaviour prev = m_behaviour;
                    ChooseBehaviour();

                    // The alert plays only on the change into Hunt, not on every hunting turn;
                    // AudioProfile may be null.
                    if (prev != m_behaviour)
                    {
                        if (m_behaviour == Behaviour.Hunt)
                        {
                            Actor.AudioProfile?.PlayAlert();
                        }
                    }

                    ChooseAction();

                    //Resolve Action
                    ResolveAction();

                }
                else
                {
                    ULog.Log("Entity inactive!", ULog.Verbose.Warning, Actor.Entity.NameId);
                    // An inactive entity skips deciding and ends its turn, charging 10 time units.
                    TurnDirector.Instance.FinishTurn(Actor, 10);
                }
            } catch(Exception e)
            {
                // Exceptions are logged to both logs instead of propagating into the actor's
                // event.
                ULog.LogException(e);
                Debug.LogException(e);
            }
        }

        private void ResolveAction()
        {
            // Falls back to a 10-unit sleep so that the turn is still finished.
            if (m_action == null)
            {
                ULog.Log("Action is null, something went wrong maby!?", ULog.Verbose.Error);
                m_action = new SleepAction(Actor, 10);
            }

            //Resolve Moves
            if (m_waitMove)
            {
                // When m_waitMove is set, the action waits until the actor's current move ends,
                // and the flag is cleared before the action runs.
                Actor.OnMoveEnd(() =>
                 {
                     m_waitMove = false;
                     m_action.Execute();
                 });
            }
            else
            {
                //Resolve action immediate
                m_action.Execute();
            }
        }

        private void ChooseAction()
        {
            switch (m_behaviour)
            {
                case Behaviour.Hunt:
                    //Find nearest target to attack if current target is lost...
                    if (m_huntTarget == null || !m_huntTarget.IsActive)
                    {
                        m_huntTarget = null;
                        Cell closest = GetClosestEnemy();
                        if (closest != null)
                        {
                            m_huntTarget = closest.Entity;
                        }
                    }

                    // CanAttack also stores the chosen ability in m_attack, which Attack then
                    // uses, so it must run before Attack.
                    if (m_huntTarget != null && IsVisible(m_huntTarget) && CanAttack(m_huntTarget))
                    {
                        Attack(m_huntTarget);
                    }
                    else
                    {
                        m_path.Clear();
                        // With no target, an active beacon gives the destination. With a target,
                        // the validator lets the search enter the target's own cell even though it
                        // is occupied.
                        if (m_huntTarget == null && m_beacon != null && m_beaconLife > 0 && !m_path.IsValid)
                        {
                            m_path.FindPath(Actor.ActualPositionCell, m_beacon);
                        }
                        else if (m_huntTarget != null)
                        {
                            m_path.FindPath(Actor.ActualPositionCell,
                                Level.Instance.Map.GetCell(m_huntTarget.Position),
                                    (Cell c) =>
                                    {
                                //return true as long as cell is not blocked OR if the occupant is the target
                                return (!c.IsBlocked && !c.IsOccupied) || m_huntTarget.Position.Equals(c.Position);
                                    });

                        }

                        // If no step can be taken, the monster sleeps 10 time units instead.
                        if (!MoveNext())
                        {
                            m_action = new SleepAction(Actor, 10);
                        }
                    }
                    break;

                case Behaviour.Idle:
                    // Idling always costs 20 time units.
                    m_action = new SleepAction(Actor, 20);
                    break;

                case Behaviour.Regroup:
                    break;

                case Behaviour.Roam:
                    // An existing valid path is followed first; a new destination is picked only
                    // when that path is used up or blocked.
                    if (!MoveNext())
                    {
                        Cell target = null;
                        while (target == null || target.IsBlocked)
                        {
                            // Offsets come from a point inside a circle of radius 5, truncated
                            // toward zero, so (3.7, -2.2) becomes (3, -2). The loop retries while
                            // the cell is null or blocked.
                            Vector2 rand = UnityEngine.Random.insideUnitCircle * 5;
                            Vector2Int pos = Actor.ActualPositionCell.Position + new Vector2Int((int)rand.x, (int)rand.y);
                            target = Level.Instance.Map.GetCell(pos);
                        }
                        m_path.Clear();
                        m_path.FindPath(Actor.ActualPositionCell, target);
                        if (!MoveNext())
                        {
                            m_action = new SleepAction(Actor, 10);
                        }
                    }
                    break;
            }
        }

        private bool IsVisible(Entity.BaseEntity target)
        {
            // A target counts as visible only if it stands in one of the cells the senses reported
            // this turn.
            foreach (Cell c in m_senses.EnemyCells)
            {
                if (c.Entity == target)
                {
                    return true;
                }
            }
            return false;
        }

        private void Attack(Entity.BaseEntity target)
        {
            //Generate an action
            Cell targetCell = Level.Instance.Map.GetCell(target.Position);
            m_action = new AIAttackAction(Actor, m_attack, targetCell);
        }

        /// <summary>
        /// Monster knows this target, if target is alive
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool CanAttack(Entity.BaseEntity target)
        {
            if (target == null || !target.IsActive) { return false; }

            // Only combat abilities usable from the actor's cell to the target's cell compete. The
            // highest EvaluateLethality wins and ties keep the first. Because bestLethality starts
            // at 0, an ability with lethality 0 or less is never chosen, and CanAttack is then
            // false.
            Entity.Ability[] abilities = Actor.Entity.Characteristics.GetActiveAbilityList();
            Cell targetCell = Level.Instance.Map.GetCell(target.Position);
            //Find an ability that can attack this target
            int bestLethality = 0;
            Entity.Ability best = null;
            foreach (Entity.Ability ability in abilities)
            {
                if (ability.IsCombatAbility)
                {
                    if (ability.UsableFor(Actor.ActualPositionCell, targetCell))
                    {
                        int lethality = ability.EvaluateLethality();
                        if (lethality > bestLethality)
                        {
                            best = ability;
                            bestLethality = lethality;
                        }
                    }
                }
            }
            m_attack = best;
            return m_attack != null;
        }

        private bool MoveNext()
        {
            if (m_path != null && m_path.IsValid)
            {
                // The path is drawn before NextCell advances, so the drawing includes the step
                // about to be taken.
                m_path.Draw(false, new Color(0.75f, 0.75f, 0, 0.2f));
                m_action = new MoveAction(Actor, m_path.NextCell());
                return true;
            }
            return false;
        }

        private Cell GetClosestEnemy()
        {
            Cell closest = null;
            // Distance is Manhattan, so an offset of (3, -2) gives 5. Ties keep the first cell
            // found, and enemies 999 or more away are never picked.
            int closestDist = 999;
            foreach (Cell c in m_senses.EnemyCells)
            {
                Vector2Int v = c.Position - Actor.ActualPositionCell.Position;
                int dist = Mathf.Abs(v.x) + Mathf.Abs(v.y); //Magnitude
                if (dist < closestDist)
                {
                    closestDist = dist;
                    closest = c;
                }
            }

            return closest;
        }

        private void ChooseBehaviour()
        {
            // An active beacon overrides every other rule and keeps the monster hunting.
            if (m_beacon != null && m_beaconLife > 0)
            {
                ULog.Log(" > Going to Beacon!", ULog.Verbose.Normal, Actor.name);
                m_beaconLife--;
                m_behaviour = Behaviour.Hunt;
                return;
            }

            switch (m_behaviour)
            {
                case Behaviour.Idle:
                    //If becomes aware of enemy, switch to hunt
                    if (m_senses.EnemyCount > 0)
                    {
                        m_behaviour = Behaviour.Hunt;
                    } else if(dice <= IDLE_ROAM_CHANCE)
                    {
                        m_behaviour = Behaviour.Roam;
                    }

                    break;
                // A sensed enemy always switches Roam to Hunt first; otherwise Roam drops to Idle
                // only when the path is invalid and a 25% roll passes.
                case Behaviour.Roam:
                    if (m_senses.EnemyCount > 0)
                    {
                        m_behaviour = Behaviour.Hunt;
                    } else if(m_path == null || (!m_path.IsValid && dice <= ROAM_IDLE_CHANCE))
                    {
                        //If path became invalid and some more dice say 
                        m_behaviour = Behaviour.Idle;
                    }

                    break;
                // Hunt ends only on a turn with no sensed enemies and a roll below 0.1; Regroup
                // has no rule here, so it stays as it is.
                case Behaviour.Hunt:
                    //Chance to lose interest when no enemies in range
                    if ( m_senses.EnemyCount == 0 && dice < HUNT_NO_TARGETS_ROAM_CHANCE)
                    {
                        m_behaviour = Behaviour.Roam;
                    }

                    break;
            }
        }
        public enum Behaviour
        {
            Idle,
            Roam,
            Hunt,
            Regroup
        }

        /// <summary>
        /// Resets to Idle and drops the beacon; m_beaconLife is left as it is, but a null beacon
        /// already stops the override in ChooseBehaviour.
        /// </summary>
        internal void ClearTarget()
        {
            m_path.Clear();
            m_huntTarget = null;
            m_behaviour = Behaviour.Idle;
            m_beacon = null;
        }

        /// <summary>
        /// Each read draws a new value between 0 and 1.
        /// </summary>
        private float dice => UnityEngine.Random.value;
        private void UpdateSenses()
        {
            // Last turn's enemy tiles are cleared before the update, because afterwards the old
            // cells are no longer listed.
            foreach (Cell c in m_senses.EnemyCells)
            {
                m_draw.ClearOverlayTile(c);
            }
            m_senses.Update(Actor.ActualPositionCell);
            if (m_debug)
            {
                foreach (Cell c in m_senses.EnemyCells)
                {
                    m_draw.Draw(c, new Color(0.92f, 0.01f, 0.95f, 0.25f));
                }
            }
        }

        internal override string printStatus()
        {
            switch (m_behaviour)
            {
                case Behaviour.Hunt:
                    // While hunting, the status appends the sensed enemy count and marks the
                    // target "(lost)" when it is not in this turn's sensed cells.
                    string s = "\nEnemies: " + m_senses.EnemyCount;
                    return m_huntTarget == null ?
                        "Hunting: Target lost" + s :
                        $"Hunting {m_huntTarget.Name}{(IsVisible(m_huntTarget) ? String.Empty : " (lost)")}{s}";

                case Behaviour.Idle:
                    return "Idling";

                case Behaviour.Roam:
                    return "Roaming";

                case Behaviour.Regroup:
                    return "Regrouping";

                default:
                    return m_behaviour.ToString();
            }
        }

        public override void UpdateKnownCells(Cell[] cells)
        {
            //Monster cant share its Ping data with anyone
            ULog.Log("Known Cell information not handled for monster", ULog.Verbose.Debug);
        }

        public void Ping(Cell origin, Action<DataObjects.PingResponse> onRespond)
        {
            // Replies at once through onRespond with the Euclidean distance to the origin and a
            // number made from the NameId hash plus the level's random seed. The beacon makes
            // ChooseBehaviour hunt toward origin for the next 20 choices.
            m_beacon = origin;
            m_beaconLife = 20;
            DataObjects.PingResponse resp = new DataObjects.PingResponse(false,
                Actor.ActualPositionCell.DistanceEuclidean(origin), Actor.Entity.NameId.GetHashCode() + Scripts.LevelLoader.RandomSeed);
            onRespond.Invoke(resp);
        }
    }

    public class LookAction : ExecutableAction
    {
        private Actor m_who;
        private Cell m_cell;

        public LookAction(Actor who, Cell cell)
        {
            m_who = who;
            m_cell = cell;
        }

        public override void Execute()
        {
            // Only writes the cell's description to the combat log; it neither calls complete nor
            // finishes a turn.
            CombatLog.Log(m_cell.Describe(), "n");
        }
    }

    /// <summary>
    /// Action for waiting for input to use ability
    /// </summary>
    public class PendingAbility : ExecutableAction
    {
        private Actor m_who;
        private Entity.Ability m_ability;

        public PendingAbility(Actor who, Entity.Ability ability) : base()
        {
            m_who = who;
            m_ability = ability;
        }

        public override void Execute()
        {
            // The target is whatever cell is under the cursor when Execute runs. On a usable cell,
            // complete is chained so that this action's own callback fires when the ability
            // finishes; on any other cell only a warning is logged and the callback never fires.
            Cell cell = ClayInput.GetCellOnCursor();
            if (m_ability.UsableFor(m_who.ActualPositionCell, cell))
            {
                m_ability.GetAction(m_who,cell).OnComplete(complete).Execute();
            }
            else
            {
                CombatLog.Log("Invalid target cell", "w");
            }
        }
    }
}
