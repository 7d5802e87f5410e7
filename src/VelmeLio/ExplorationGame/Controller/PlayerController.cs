/*
 * Drives the player's actor from mouse and key input and runs its side of each turn. Clicks and
 * buttons do one of three things: prepare an ability, which waits in m_action until a main click
 * fires it; act at once (look, interact, use a context-menu ability); or set a path that is walked
 * one queued move at a time. OnTurnStart refreshes remembered cells and sensed enemies, rebuilds
 * the action bar, and then resumes or drops the path; OnTurnEnd recomputes the shared fog-of-war
 * grid. Canceling, from a key, a secondary click or taking damage, clears the pending action and
 * stops the walk at the next turn start.
 */
using CalviLix.UI;
using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.ExplorationGame.Scripts.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Controller
{
    public class PlayerController : Controller
    {
        private const int ACTION_LOOK = 0;
        private const int ACTION_INTERACT = 1;

        public enum State { Idle, WaitingInput, HandlingAction, Finishing }

        readonly Color COLOR_PATH = Color.blue;

        /// <summary>
        /// Static, so the fog-of-war grid is shared by all controllers; the constructor and Reset
        /// each replace it with a fresh grid built on the current map, and m_sense reads visibility
        /// from it.
        /// </summary>
        private static FogOfWar LOS;
        private const int LOS_RADIUS = 15;

        /// <summary>
        /// The controller whose handlers are on the input events and the entity's damage event; a
        /// new PlayerController takes them off before it subscribes.
        /// </summary>
        private static PlayerController m_current;

        /// <summary>
        /// Set only by a main click on a free cell: true for the alternate button, which lets
        /// OnTurnStart keep walking even with enemies sensed.
        /// </summary>
        private bool m_forceMove = false;

        private BFS m_bfs;
        private Path m_path = new Path();

        private State m_state;

        private ExecutableAction m_action;
        
        private OverlayTileDrawing.OverlayTile.Set m_targetOverlay;
        private OverlayTileDrawing.OverlayTile.Set m_memoryOverlay;
        /// <summary>
        /// Maps each remembered cell to the TurnDirector.TurnTime at which it was last reported;
        /// refreshMemoryCells drops entries older than 30 time units.
        /// </summary>
        private readonly Dictionary<Cell, UInt64> m_memoryCells = new Dictionary<Cell, UInt64>();

        /// <summary>
        /// The cell the pending action is bound to, or null when the next cell the player
        /// main-clicks may fire it; see the test at the top of ClayInput_OnCellClicked.
        /// </summary>
        private Cell m_pendingTargetCell;

        /// <summary>
        /// Set by cancelAction and consumed by the next OnTurnStart, which then clears the path
        /// instead of resuming it.
        /// </summary>
        private bool m_cancelMovement = false;
        /// <summary>
        /// Lets OnTurnStart compute line of sight around the actor only on this controller's first
        /// turn; after that, OnTurnEnd keeps it current through updateLOS.
        /// </summary>
        private bool m_initLos = false;

        private Senses.FOWSense m_sense;

        static Color COLOR_TARGETED = new Color(0.1f, 1f, 0.5f, 0.25f);

        /// <summary>
        /// Subscribes to static input events, after taking the replaced controller's handlers off
        /// them, so only the newest controller handles clicks, keys and its entity's damage.
        /// </summary>
        public PlayerController(Scripts.Actor actor, Cell cell) : base(actor)
        {
            if (m_current != null)
            {
                ClayInput.OnCellClicked -= m_current.ClayInput_OnCellClicked;
                ClayInput.OnButtonDown -= m_current.ClayInput_OnButtonDown;
                m_current.Actor.Entity.OnEntityTakeDamage -= m_current.Entity_OnEntityTakeDamage;
            }
            m_current = this;
            ClayInput.OnCellClicked += ClayInput_OnCellClicked;
            ClayInput.OnButtonDown += ClayInput_OnButtonDown;

            m_targetOverlay = OverlayTileDrawing.Instance.CreateOverlayTileSet();
            m_memoryOverlay = OverlayTileDrawing.Instance.CreateOverlayTileSet();

            var map = Level.Instance.Map.Cells;

            LOS = new FogOfWar(map, LOS_RADIUS);
            LOS.CalculateLos(cell.Position.x, cell.Position.y);
            // Visibility is first applied with the larger of twice the map's width or height, e.g.
            // 80 for a 40 by 30 map, while initLOS and updateLOS pass 16.
            Level.Instance.Map.UpdateVisibility(LOS, cell.Position, Math.Max(map.GetLength(0) * 2, map.GetLength(1) * 2));

            // The sense reads visibility from the grid just built, so it has to be created after
            // LOS is replaced; Reset rebuilds it for the same reason.
            m_sense = new Senses.FOWSense(LOS, Actor.Entity); 

            Actor.Entity.OnEntityTakeDamage += Entity_OnEntityTakeDamage;
        }

        /// <summary>
        /// Taking damage cancels the pending action and stops any multi-turn walk at the next turn
        /// start.
        /// </summary>
        private void Entity_OnEntityTakeDamage(Combat.DamageType type, int damage) => cancelAction();

        /// <summary>
        /// Rebuilds line of sight, visibility, the path and the sense for a new position, without
        /// touching event subscriptions, overlays or remembered cells.
        /// </summary>
        public void Reset(Cell cell)
        {
            var map = Level.Instance.Map.Cells;

            LOS = new FogOfWar(map, LOS_RADIUS);
            LOS.CalculateLos(cell.Position.x, cell.Position.y);
            Level.Instance.Map.UpdateVisibility(LOS, cell.Position, Math.Max(map.GetLength(0) * 2, map.GetLength(1) * 2));

            m_path = new Path();

            m_sense = new Senses.FOWSense(LOS, Actor.Entity);
        }

        private void initLOS()
        {
            var pos = Actor.ActualPositionCell.Position;
            LOS.CalculateLos(pos.x, pos.y);
            Level.Instance.Map.UpdateVisibility(LOS, pos, 16);
            m_initLos = true;
        }

        private void ClayInput_OnButtonDown(ClayInput.Button button)
        {
            if (button == ClayInput.Button.Cancel) cancelAction();
            if (button == ClayInput.Button.Wait)
            {
                Actor.OnMoveEnd(new SleepAction(Actor, 10).Execute);
            }
            if(button >= ClayInput.Button.Ability1 && button <= ClayInput.Button.Ability10)
            {
                // Ability buttons map to action bar slots by offset from Ability1, so Ability3 picks
                // slot 2; this depends on the ten buttons being consecutive in the enum.
                int index = (int)button - (int)ClayInput.Button.Ability1;

                if(index >=0 && index < ActionBar.Instance.ActionCount)
                {
                    var action = Actor.Entity.Characteristics.GetAbility(ActionBar.Instance.GetAction(index).Id);

                    if (action != null) PrepareAbility(action);
                    else ULog.Log(button + " pressed -> Ability null!", ULog.Verbose.Warning);
                }
            }
        }

        private void ClayInput_OnCellClicked(int button, Cell cell)
        {
            if(button == ClayInput.BUTTON_MAIN || button == ClayInput.BUTTON_MAIN_ALT)
            {
                // Fires the pending action when it has no bound cell (prepared from the action
                // bar) or when the click hits the cell it was bound to. A click elsewhere falls
                // through, and the occupied-cell branch then overwrites m_action, possibly with
                // null.
                if (m_action != null && m_pendingTargetCell == null || m_action != null && m_pendingTargetCell == cell)
                {
                    CursorInfoPrinter.Instance.Mode = CursorInfoPrinter.InfoMode.None;
                    // Deferred until the move ends so the action does not start mid-step; state is
                    // cleared only after Execute returns, and an action canceled or already run by
                    // then is not run.
                    Actor.OnMoveEnd(() =>  { 
                        m_action?.Execute(); 
                        m_pendingTargetCell = null; 
                        m_action = null;
                        Visualizer.Instance.StopAllVisualization();
                        m_targetOverlay.ClearAll();
                    }); 

                } 
                // First check if our target cell is occupied, did we click on an enemy?
                else if (cell.IsOccupied)
                {
                    // This will cause us to target the state are we evaluate the actions.
                    m_action = ChooseDefaultOccupiedAction(cell);
                }
                // Then we check if our target cell is anything interactable..
                else if (cell.IsInteractable)
                {
                    // Interact fails beyond a Euclidean distance of 1.5, and the player then walks
                    // to the path cell just before the target instead.
                    if (!InteractIfAble(cell)) moveNextTo(cell);
                }
                else if (cell.IsBlocked) CombatLog.Log("Cell is blocked", "w");
                else
                {
                    // A shift-click makes the walk keep going over later turns even while enemies
                    // are in view.
                    if(button == ClayInput.BUTTON_MAIN_ALT)
                    {
                        m_forceMove = true;
                    }
                    else
                    {
                        m_forceMove = false;
                    }
                    handleMovement(cell);
                }
            }
            else if(button == ClayInput.BUTTON_SEC || button == ClayInput.BUTTON_SEC_ALT)
            {
                // With nothing pending, a secondary click opens the context menu; otherwise it
                // cancels the pending action.
                if (m_action == null)
                {
                    CreateCellContextMenu(cell);
                }
                else
                {
                    cancelAction();
                }
            }
        }

        /// <summary>
        /// Besides dropping the pending action, visuals and target overlay, this flags the walk for
        /// stopping; the path itself is kept until OnTurnStart clears it.
        /// </summary>
        private void cancelAction()
        {
            m_action = null;
            Visualizer.Instance.StopAllVisualization();
            CombatLog.Log(Actor.Entity.Name, "a", "Canceled their action", "n");
            m_targetOverlay.ClearAll();

            m_cancelMovement = true;

            CursorInfoPrinter.Instance.Mode = CursorInfoPrinter.InfoMode.None;
        }

        private void moveNextTo(Cell cell)
        {
            m_path.Clear();
            // The path found runs onto the target cell itself, so dropping its last cell makes the
            // walk end next to the target.
            m_path.FindPath(Actor.ActualPositionCell, cell, null);
            
            // We dont want to move to the cell the entity is occupying, that will cause gameplay issues.
            m_path.RemoveLast(); 

            if (m_path.IsValid) continueMovement();
            else CombatLog.Log("Invalid Path", "w");
        }

        private void handleMovement(Cell cell)
        {
            m_path.Clear();
            m_path.FindPath(Actor.ActualPositionCell, cell, null);

            if (m_path.IsValid) continueMovement();
            else CombatLog.Log("Invalid Path", "w");
        }

        /// <summary>
        /// Queues only the path's next cell as a MoveAction at the actor's near-move-end; the walk
        /// carries on because OnTurnStart calls this again on later turns. Returns false when there
        /// is no valid path.
        /// </summary>
        private bool continueMovement()
        {
            if (m_path != null && m_path.IsValid)
            {
                m_path.Draw(false, new Color(0.75f, 0.75f, 0.0f, 0.2f));

                Actor.OnNearMoveEnd(new MoveAction(Actor, m_path.NextCell()).Execute);

                return true;
            }
            
            string err = "Continue Movement aborted: ";
            if (m_path != null) err += m_path.ToString();
            else err += "NO PATH!"; 

            return false;
        }

        private void CreateCellContextMenu(Cell cell)
        {
            var options = new List<string>();
            // Index of the first ability option: 1 after Look, or 2 when Interact is added.
            var abilityIndex = 1;

            options.Add("Look");

            if (cell.IsInteractable)
            {
                options.Add("Interact");
                abilityIndex++;
            }

            var abilities = Actor.Entity.Characteristics.GetUsableAbilityList(Actor.ActualPositionCell,cell);
            for (var i = 0; i < abilities.Length; i++) options.Add(abilities[i].ShortDesc);

            var menu = VelmeLio.ContextMenu.ContextMenu.Create("Actions", options.ToArray(), cell.WorldPosition);

            // Menu indices map back to the options built above. With an interactable cell, index 3
            // gives abilities[3 - 2] = abilities[1]; without one, index 1 fails the IsInteractable
            // check and falls through to abilities[1 - 1].
            menu.OnButtonClicked += (int i) =>
            {
                if (i == ACTION_LOOK) LookAt(cell);
                else if (i == ACTION_INTERACT && cell.IsInteractable) Interact(cell);
                else UseAbility(abilities[i - abilityIndex], cell);
            };
        }

        private bool Interact(Cell cell)
        {
            // A limit of 1.5 admits the actor's own cell and all eight neighbours, since a
            // diagonal step is about 1.41, but not a cell two steps away (2.0).
            float d = cell.DistanceEuclidean(Actor.ActualPositionCell);

            if(d <= 1.5f)
            {
                ULog.Log("Interact with cell at " + cell.Position, ULog.Verbose.Debug);

                // Only the first object that has an interaction is used, and true is returned even
                // when no object has one.
                foreach (var obj in cell.GetObjects())
                {
                    if (obj.HasInteraction)
                    {
                        obj.Interact();
                        break;
                    }
                }
                return true;
            }
            CombatLog.Log("Target too far!", "w");
            return false;
        }

        private void UseAbility(Ability ability, Cell cell)
        {
            if(ability == null)
            {
                ULog.Log("Null Ability", ULog.Verbose.Error, Actor.name);   
                return;
            }

            // Time units are read before the action is built and are captured by the completion
            // callback, which ends the turn with them.
            int timeUnits = ability.GetTimeUnits();

            m_action = ability.GetAction(Actor, cell);

            m_action.OnComplete(() =>
             {
                 TurnDirector.Instance.FinishTurn(Actor, timeUnits);
             }).Execute();

            // m_action is cleared as soon as Execute returns, whether or not the completion
            // callback has run yet.
            m_action = null;
        }

        private void PrepareAbility(Ability ability)
        {
            if (ability == null)
            {
                ULog.Log("Null Ability", ULog.Verbose.Error, Actor.name);
                return;
            }

            // Clears the target highlights and visuals of any ability prepared earlier before
            // drawing this one's possible targets.
            m_targetOverlay.ClearAll();
            Visualizer.Instance.StopAllVisualization();

            var targets = ability.GetPossibleTargetCells(Actor.ActualPositionCell);
            if(targets != null) foreach (var target in targets) m_targetOverlay.Draw(target, COLOR_TARGETED);

            if (ability.IsCombatAbility)
            {
                if(((CombatAbilityData)ability.Data).areaEffect > 0)
                    Visualizer.Instance.VisualizeAoe(ability.Data, Actor.ActualPositionCell);
                
                Visualizer.Instance.VisualizeTargetLine(ability.Data, Actor.ActualPositionCell);
            }

            CursorInfoPrinter.Instance.SetAbility(ability);
            CursorInfoPrinter.Instance.Mode = CursorInfoPrinter.InfoMode.HitChance;

            int timeUnits = ability.GetTimeUnits();

            // The pending ability gets no bound cell, so the next main click on any cell fires it;
            // its completion ends the turn with the time units read above.
            m_action = new PendingAbility(Actor, ability);
            m_pendingTargetCell = null;
            m_action.OnComplete(()=> onPendingAbilityExecuted(timeUnits));

            CombatLog.Log(Actor.Entity.Name, "a", "Prepares action(+" + timeUnits+"): ","n", ability.ShortDesc,"v");
        }

        private void LookAt(Cell cell)
        {
            m_action = new LookAction(Actor, cell);
            m_action.Execute();
            m_action = null;
        }

        private bool InteractIfAble(Cell cell)
        {
            return Interact(cell);
        }

        /// <summary>
        /// Returns a pending ability bound to the clicked cell, made from the first active combat
        /// ability usable from the actor's cell on it, and draws the target highlight. Returns null
        /// when the occupant is not hostile or no ability fits, and the caller stores that null in
        /// m_action.
        /// </summary>
        private ExecutableAction ChooseDefaultOccupiedAction(Cell cell)
        {
            if (cell.Entity.IsEnemy(Actor.Entity))
            {
                var actions = Actor.Entity.Characteristics.GetActiveAbilityList();

                foreach (var action in actions)
                {
                    if (action.IsCombatAbility && action.UsableFor(Actor.ActualPositionCell, cell))
                    {
                        m_targetOverlay.Draw(cell, COLOR_TARGETED);

                        var pendingAbility = new PendingAbility(Actor, action);
                        m_pendingTargetCell = cell;

                        int tu = action.GetTimeUnits();
                        pendingAbility.OnComplete(()=> onPendingAbilityExecuted(tu));

                        return pendingAbility;
                    }
                }

            }

            return null;
        }
        
        /// <summary>
        /// Shared completion for pending abilities: it clears the action and visuals, then hands
        /// the time-unit cost to the turn director to end the turn.
        /// </summary>
        protected void onPendingAbilityExecuted(int timeUnits)
        {
            m_action = null;
            Visualizer.Instance.StopAllVisualization();
            TurnDirector.Instance.FinishTurn(Actor, timeUnits);
        }

        /// <summary>
        /// The input mode goes back to None until OnTurnStart sets Game again, and line of sight is
        /// recomputed from the cell the actor ended on.
        /// </summary>
        internal override void OnTurnEnd()
        {
            VelmeLio.Scripts.GeneralInput.InputMode = VelmeLio.Scripts.GeneralInput.Mode.None;
            updateLOS(Actor.ActualPositionCell.Position); 
        }

        public void updateLOS(Vector2Int position)
        {
            LOS.CalculateLos(position.x, position.y);
            Level.Instance.Map.UpdateVisibility(LOS, position, 16);

        }

        /// <summary>
        /// Outlines the enemies the sense now reports and removes the outline from those it
        /// reported before but no longer does. For example, with previous {A, B} and current {B,
        /// C}: B is removed from the old list, B and C are outlined, and A loses its outline.
        /// </summary>
        private void updateSensedEnemies()
        {
            // Reset outline of enemies, if no longer see-able.
            List<Actor> prevActors = new List<Actor>(m_sense.EnemyActors);
            m_sense.Update(Actor.ActualPositionCell);

            foreach (var enemy in m_sense.EnemyActors) { 
                for(int i = 0; i < prevActors.Count; i++)
                {
                    Actor prevActor = prevActors[i];
                    if(prevActor!= null && prevActor == enemy)
                    {
                        prevActors.RemoveAt(i);
                        i--;
                        break;
                    }
                }
                enemy.SetOutline(true);
            }

            foreach (var a in prevActors) if(a != null) a.SetOutline(false);
        }

        /// <summary>
        /// Line of sight is set up once before memory and senses are refreshed, so EnemyCount below
        /// reflects this turn's view when deciding whether to keep walking.
        /// </summary>
        internal override void OnTurnStart()
        {
            if (!m_initLos) initLOS();
            
            refreshMemoryCells();

            updateSensedEnemies();

            CalviLix.DebugExtensions.Param("Seen enemy Count", m_sense.EnemyCount, true, false);

            VelmeLio.Scripts.GeneralInput.InputMode = VelmeLio.Scripts.GeneralInput.Mode.Game;

            m_state = State.WaitingInput;


            ConfigureActionBar();

            // We have no choice but to cancel all movement, if we didnt turn on, then we cant move toward our goal.
            if ( m_cancelMovement || (m_sense.EnemyCount > 0  && !m_forceMove))
            {
                m_path.Clear();
                m_cancelMovement = false;
            }
            else
            {
                // Resuming queues the next step of the stored path, and does nothing when the path
                // is empty or invalid.
                continueMovement();
            }
        }

        /// <summary>
        /// Rebuilds the bar from the active abilities each turn. Each entry shows its time-unit
        /// cost, shows a resource cost only when the ability has a resource type, and prepares the
        /// ability when clicked.
        /// </summary>
        private void ConfigureActionBar()
        {
            ActionBar.Instance.Show();
            List<ActionBar.ActionbarAbility> actions = new List<ActionBar.ActionbarAbility>();

            var abilities = Actor.Entity.Characteristics.GetActiveAbilityList();

            for (int i = 0; i < abilities.Length; i++)
            {
                Ability ability = abilities[i];
                AbilityData.Cost resourceCost = null;
                AbilityData.Cost tuCost;

                if (ability.ResourceType != null)
                {
                    resourceCost = new AbilityData.Cost(ability.ResourceCost.ToString(), ability.ResourceType.icon_);
                }

                tuCost = new AbilityData.Cost(ability.GetTimeUnits().ToString(), AbilityData.Cost.TimeUnitIcon);
  
                var action = new ActionBar.ActionbarAbility(ability.Id, ability.ShortDesc, ability.Data.Description, () =>{PrepareAbility(ability);}, tuCost, resourceCost);
                actions.Add(action);
            }
            ActionBar.Instance.Configure(actions.ToArray());
        }

        // Memory Cell Highlights

        public void refreshMemoryCells()
        {
            UInt64 time = TurnDirector.TurnTime;

            // Removals are collected first because a Dictionary cannot be changed while it is
            // being enumerated.
            var remList = new List<Cell>();

            foreach(var entry in m_memoryCells)
            {
                // This is an unsigned difference of turn times: a cell stamped at 100 is dropped
                // at time 131 but kept at 130.
                if (time - entry.Value > 30) remList.Add(entry.Key);
            }

            for (var i = 0; i < remList.Count; i++)
            {
                m_memoryOverlay.ClearOverlayTile(remList[i]);
                m_memoryCells.Remove(remList[i]);
            }
        }

        public override void UpdateKnownCells(Cell[] cells)
        {
            // Draw our known cells that we have 
            // not explored to that specific remembered state
            foreach (Cell c in cells)
            {
                // Known cells only get a fresh timestamp. New cells are also drawn, red if
                // occupied and blue otherwise, and revealed on the map, so a cell's colour is
                // fixed when it is first added.
                if (m_memoryCells.ContainsKey(c))
                    m_memoryCells[c] = TurnDirector.TurnTime;
                else
                {
                    m_memoryCells.Add(c, TurnDirector.TurnTime);

                    Color clr = Color.blue;
                    if (c.IsOccupied) clr = Color.red;

                    m_memoryOverlay.Draw(c, clr); 

                    Level.Instance.Map.RevealTile(c);
                }
            }
        }

    }
}
