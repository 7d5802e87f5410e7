/*
 * Drives one grid actor's on-screen side: stepping its transform cell by cell along a queue of
 * path cells, playing Animator or fallback tween animations, and attaching shared particle
 * effects. Each frame Update runs handleMove, which steps toward m_targetCell and fires move
 * callbacks, then updateMoveTarget, which re-samples the current cell and dequeues the next path
 * cell once no target is set. Animation-complete and hit listeners are kept per type and cleared
 * after each invoke, so they are one-shot and must be registered before the animation reports
 * back. The actor registers with TurnDirector in Start and unregisters on death.
 */
using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame.Controller;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.ExplorationGame.Scripts.Effects;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts
{
   /// <summary>
   /// One particle object on an actor, shared by a count of instances; it is built in the
   /// constructor and destroyed only when the count falls to zero.
   /// </summary>
   public class ActorEffect
    {
        Actor m_actor;
        GameObject m_effect;
        public enum Type
        {
            None,
            BurnEffect,
            BloodHitEffect,
            BleedEffect
        }

        /// <summary>
        /// Set only for blood hit and bleed, so Replay does nothing for burn.
        /// </summary>
        bool needReplay = false;
        /// <summary>
        /// Starts at 1 because constructing the effect counts as its first instance.
        /// </summary>
        int m_instances = 1;
        /// <summary>
        /// Seconds the object stays alive after the last instance is removed, so non-looping
        /// particles can finish; createEffect sets it per type.
        /// </summary>
        float deathTime = 5f;

        public ActorEffect(Actor a, Type t)
        {
            m_actor = a;
            m_effect = createEffect(t);
        }
        
        /// <summary>
        /// Loads the prefab from Resources and parents it to the actor with worldPositionStays
        /// false, keeping the prefab's local offset relative to the actor. A ParticleEffectAttacher
        /// is pointed at the actor's "mesh" child, and a debug line is logged when that child is
        /// missing.
        /// </summary>
        GameObject createFxObject(string prefab)
        {
            GameObject ret = GameObject.Instantiate(Resources.Load<GameObject>(prefab));
            ret.transform.SetParent(m_actor.transform, false);
            
            var ppsAttacher = ret.GetComponent<ParticleEffectAttacher>();
            if (ppsAttacher != null)
            {
                var mesh = m_actor.transform.Find("mesh");
                if (mesh != null)
                {
                    ppsAttacher.mesh = mesh.gameObject;
                }
                else
                {
                    ULog.Log("Mesh Not found for actor: " + m_actor.Entity.NameId, ULog.Verbose.Debug, null);
                }
            }

            return ret;
        }
        
        /// <summary>
        /// Each case sets deathTime and needReplay before returning, so they are fixed for the
        /// effect's life. An unhandled type logs an error and returns null.
        /// </summary>
        GameObject createEffect(Type t)
        {
            GameObject ret;
            switch (t)
            {
                case Type.BurnEffect:
                    deathTime = 6;
                    ret = createFxObject("Prefabs/Effects/OnFlameEffect");
                    // Burn sits one unit up in the actor's local space.
                    ret.transform.localPosition += (Vector3.up * 1);
                    return ret;
                case Type.BloodHitEffect:
                    needReplay = true;
                    deathTime = 2;
                    return createFxObject("Prefabs/Effects/FXBloodSpray");
                case Type.BleedEffect:
                    needReplay = true;
                    ret = createFxObject("Prefabs/Effects/FXBleeding");
                    // Bleed is raised one unit in world space and tilted randomly, -90 to 0
                    // degrees on X and 0 to 360 on Z.
                    ret.transform.position += (Vector3.up * 1);
                    ret.transform.localEulerAngles = new Vector3(UnityEngine.Random.Range(-90f, 0f), 0, UnityEngine.Random.Range(0, 360));
                    deathTime = 20;
                    return ret;
            }

            ULog.Log("Effect " + t + " does not have implementation", ULog.Verbose.Error);
            return null;
        }
        /// <summary>
        /// Restarts every child particle system, but only for types flagged needReplay.
        /// </summary>
        public void Replay()
        { 
            if (needReplay)
            {
                foreach(var ps in m_effect.GetComponentsInChildren<ParticleSystem>())
                {
                    ps.Play();
                }
            }
        }

        // returns true if effect is destroyed
        public bool RemoveInstance()
        {
            // Only the step that reaches exactly zero tears down. Example: two AddEffect calls
            // give count 2; the first remove leaves 1 and returns false, the second reaches 0 and
            // returns true.
            m_instances--;
            if (m_instances == 0)
            {
                // Looping is switched off so running particles play out instead of being cut, and
                // the object is destroyed after deathTime.
                foreach(var ps in m_effect.GetComponentsInChildren<ParticleSystem>())
                {
                    var main = ps.main;
                    main.loop = false;
                }
                GameObject.Destroy(m_effect, deathTime);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used by Actor.AddEffect; adding an instance also replays the effect.
        /// </summary>
        internal void AddInstance()
        {
            m_instances++;
            Replay();
        }
    }
    /// <summary>
    /// Scene component that pairs a BaseEntity with its visual, movement and turn hooks.
    /// </summary>
    public class Actor : MonoBehaviour, IActorAnimationEvents
    {
        private VelmeLio.Entity.BaseEntity m_entity;
        private VelmeLio.ExplorationGame.Controller.Controller m_controller;

        /// <summary>
        /// Used only when an Animator is present: distance to the target at which the cell counts
        /// as reached.
        /// </summary>
        public float moveEndDistanceThreshold = .1f;

        /// <summary>
        /// Larger than the end threshold, so near-end callbacks fire before the move finishes.
        /// </summary>
        public float moveNearEndDistanceThreshold = .67f;
        /// <summary>
        /// Cells waiting to be walked; updateMoveTarget takes the next one whenever m_targetCell is
        /// null.
        /// </summary>
        private Queue<Cell> m_pathQueue = new Queue<Cell>();
        /// <summary>
        /// Cell from the previous frame's updateMoveTarget; handleMove compares it with the target
        /// to detect jumps.
        /// </summary>
        private Cell m_lastPosCell;
        private Cell m_posCell;
        /// <summary>
        /// Null while idle; handleMove then eases the actor toward its entity's cell instead.
        /// </summary>
        private Cell m_targetCell;
        private GameObject m_mesh;

        /// <summary>
        /// Keyed by type, so each effect type has at most one ActorEffect, counting repeats as
        /// instances.
        /// </summary>
        private SortedList<ActorEffect.Type, ActorEffect> m_actorEffects = new SortedList<ActorEffect.Type, ActorEffect>();
        /// <summary>
        /// When false, SetMoveTarget teleports instead of walking.
        /// </summary>
        public bool MoveAnimated = false;


        /// <summary>
        /// Triggered at the start of an action
        /// </summary>
        public event Action OnTurnStart;
        /// <summary>
        /// Triggered at the end of an action. Note that the end of an action could be a full action
        /// from the queue, or a half action based on movement
        /// </summary>
        public event Action OnTurnEnd;
        /// <summary>
        /// Triggered when the move animation to the target finishes
        /// </summary>
        private event Action m_onMoveEndEvent;

        /// <summary>
        /// Triggered when the move animation is near the end
        /// </summary>
        private event Action m_onMoveNearEndEvent;

        public enum AnimationEvent
        {
            AttackHit,
        }
        public enum AnimationType
        {
            AttackUnarmed = 0,
            Attack1HSwing = 1,
            Attack2HSwing = 2,
            AttackShootRifle = 10,
            AttackShootBow = 20,
            Move = 100,
            Hurt = 200,
            Die = 250,
        }

        /// <summary>
        /// Listeners for mid-animation events such as an attack landing; cleared after each invoke.
        /// </summary>
        private SortedList<AnimationEvent, EventHolder<AnimationEvent>> m_animEventListeners = new SortedList<AnimationEvent, EventHolder<AnimationEvent>>();
        /// <summary>
        /// Listeners for finished animations, keyed by type; cleared after each invoke.
        /// </summary>
        private SortedList<AnimationType, EventHolder<AnimationType>> m_animCompleteListeners = new SortedList<AnimationType, EventHolder<AnimationType>>();

        /// <summary>
        /// Looks up the "mesh" child lazily and caches it; while not found, each get searches again
        /// and returns null.
        /// </summary>
        public GameObject Mesh
        {
            get
            {
                if (m_mesh == null)
                {
                    var mesh = transform.Find("mesh");
                    if (mesh != null)
                    {
                        m_mesh = mesh.gameObject;
                    }
                }
                return m_mesh;
            }
        }

        /// <summary>
        /// Makes near-end callbacks fire once per target; SetMoveTarget resets it.
        /// </summary>
        private bool m_nearEndTriggered = false;
        private Animator m_animator;
        /// <summary>
        /// Difference between the last two action times from SetActionTime. Example: action times
        /// 30 then 45 give 15 here and a DeltaTU of 1.5.
        /// </summary>
        private ulong m_deltaTU;
        private ulong m_actionTime;
        private ActorAudioProfile m_audioProfile;

        /// <summary>
        /// Amount of time was between this action and the last ( - STU / + TU)
        /// </summary>
        public float DeltaTU { get { return m_deltaTU / 10.0f; } }
        /// <summary>
        /// The total units of time to complete this action
        /// </summary>
        public ulong ActionTime { get { return m_actionTime; } }

        /// <summary>
        /// Replays an existing effect without adding an instance, or creates it with one instance
        /// if absent.
        /// </summary>
        internal void PlayEffect(ActorEffect.Type t)
        {
            if (m_actorEffects.ContainsKey(t))
            {
                m_actorEffects[t].Replay();
            }
            else
            {
                m_actorEffects.Add(t, new ActorEffect(this, t));
            }
        }

        /// <summary>
        /// Unlike PlayEffect, a repeat adds an instance, so each AddEffect needs its own
        /// RemoveEffect before the effect goes away.
        /// </summary>
        internal void AddEffect(ActorEffect.Type effect)
        {
            if(!m_actorEffects.ContainsKey(effect))
            {
                m_actorEffects.Add(effect, new ActorEffect(this, effect));
            }
            else
            {
                m_actorEffects[effect].AddInstance();
            }

        }
        /// <summary>
        /// Drops the entry only when the instance count reaches zero; an absent type is ignored.
        /// </summary>
        public void RemoveEffect(ActorEffect.Type effect)
        {
            if (m_actorEffects.ContainsKey(effect))
            {
                if (m_actorEffects[effect].RemoveInstance())
                {
                    m_actorEffects.Remove(effect);
                }
            }
        }

        /// <summary>
        /// Position where the center of the mesh lies
        /// </summary>
        public Cell ActualPositionCell { get { return Level.Instance.Map.GetCell(Entity.Position); } }
        /// <summary>
        /// Target of the move
        /// </summary>
        public Cell TargetCell { get { return m_targetCell; } }

        public VelmeLio.ExplorationGame.Controller.Controller Controller
        {
            get { return m_controller; }
            set { m_controller = value; }
        }

        /// <summary>
        /// A missing Animator leaves m_animator null, which switches movement and animation to the
        /// fallback paths below.
        /// </summary>
        private void Start()
        {
            m_targetCell = null;
            TurnDirector.Instance.RegisterActor(this);
            m_animator = this.GetComponent<Animator>();
            this.Entity.OnEntityDeath += handleDeath;
        }

        /// <summary>
        /// Plays the death sound, leaves turn order, starts the Die animation and ends the game if
        /// the player died; onHandleComplete is held back until Die completes.
        /// </summary>
        private void handleDeath(BaseEntity entity, Action onHandleComplete)
        {
            AudioProfile.PlayOnDie();
            ULog.Log("Actor " + this.name + " Handle Death", ULog.Verbose.Normal, "Actor");
            TurnDirector.Instance.UnregisterActor(this);

            if (m_animator != null)
            {
                m_animator.SetTrigger("isHit");
                m_animator.SetTrigger("dead");
            }
            else
            {
                // Without an Animator no Die animation reports back, so it counts as finished on
                // the next frame.
                StartCoroutine(cr_wait(0, () => InvokeAnimationComplete(AnimationType.Die)));
            }
            // Compared by reference with the player's entity.
            if (entity == Game.Instance.Player.HumanEntity)
            {
                Game.Instance.GameOver(Game.GameOverCause.DiedInCombat);
            }


            // The entity's death completion waits until the Die animation reports finished through
            // OnAnimFinished, or the frame after without an Animator.
            this.OnAnimationComplete(AnimationType.Die, (type) =>
            {
                if (type == AnimationType.Die)
                {
                    onHandleComplete();
                }
            });
        }

        /// <summary>
        /// Creates the type's holder on first use; several actions can wait on one type.
        /// </summary>
        public void OnAnimationComplete(AnimationType t, Action<AnimationType> action)
        {
            if(!m_animCompleteListeners.ContainsKey(t))
            {
                m_animCompleteListeners.Add(t, new EventHolder<AnimationType>());
            }
            m_animCompleteListeners[t].Add(action);
        }

        /// <summary>
        /// Invokes then clears, so each listener runs at most once; a type with no holder does
        /// nothing.
        /// </summary>
        public void InvokeAnimationComplete(AnimationType type)
        {
            if(m_animCompleteListeners.ContainsKey(type))
            {
                m_animCompleteListeners[type].Invoke(type);
                m_animCompleteListeners[type].Clear();
            }
        }

        /// <summary>
        /// Same scheme as OnAnimationComplete, for mid-animation events.
        /// </summary>
        public void OnAnimationEvent(AnimationEvent e, Action<AnimationEvent> action)
        {
            if(!m_animEventListeners.ContainsKey(e))
            {
                m_animEventListeners.Add(e, new EventHolder<AnimationEvent>());
            }
            m_animEventListeners[e].Add(action);
        }
        public void InvokeAnimationEvent(AnimationEvent e)
        {
            if(m_animEventListeners.ContainsKey(e))
            {
                m_animEventListeners[e].Invoke(e);
                m_animEventListeners[e].Clear();
            }
        }

        /// <summary>
        /// Units per second for movement when there is no Animator.
        /// </summary>
        private static float moveAnimateSpeed = 10;

        private void Update()
        {
            // handleMove runs first so a target it clears is replaced from the queue by
            // updateMoveTarget in the same frame.
            handleMove();
            updateMoveTarget();
        }

        private void handleMove()
        {
            // There is a move target
            if (m_targetCell != null)
            {
                // Step towards the move target
                var delta = m_targetCell.WorldPosition - this.transform.position;
                // Without an Animator the actor moves at 10 units per second; at 60 fps that is
                // about 0.167 a frame, and once the remaining gap is shorter it snaps onto the
                // target and fires the move-end callbacks.
                if (m_animator == null)
                {
                    var speed = moveAnimateSpeed * Time.deltaTime;
                    if (delta.magnitude < speed)
                    {
                        transform.position += delta;
                        if (m_onMoveEndEvent != null)
                        {
                            m_onMoveEndEvent();
                            m_onMoveEndEvent = null;
                        }
                    }
                    else
                    {
                        transform.position += delta.normalized * speed;
                    }
                }
                else
                {
                    // Do a simple distance check to the target pos
                    var distToTarget = delta.magnitude;
                    // Distance from last frame's cell to the target; over 1 means the target is
                    // not a neighbouring step, and the target is taken as reached at once.
                    var distToLast = (m_lastPosCell.WorldPosition - m_targetCell.WorldPosition).magnitude;
                    if(distToTarget <= moveEndDistanceThreshold || distToLast > 1)
                    {
                        m_posCell = m_targetCell;
                        m_targetCell = null;

                        // With cells still queued, the Animator keeps its speed and move-end waits
                        // for the final cell.
                        if (m_pathQueue.Count == 0)
                        {
                            setMoveSpeed(0);
                            ULog.Log(" > Move End: "+this.name+" distance "+distToTarget, ULog.Verbose.Normal, this.name);
                           
                            if (m_onMoveEndEvent != null)
                            {
                                m_onMoveEndEvent();
                                m_onMoveEndEvent = null;
                            }
                        }
                    }
                    else
                    {
                        if(distToTarget <= moveNearEndDistanceThreshold || distToLast > 1)
                        {
                            if(!m_nearEndTriggered)
                            {
                                m_onMoveNearEndEvent?.Invoke();
                                m_onMoveNearEndEvent = null;
                                m_nearEndTriggered = true;
                            }
                        }

                        // The Animator's move value is the remaining distance plus one per queued
                        // cell, so it slows only on the last cell. Example: 0.4 from target with 2
                        // queued gives 2.4; on the last cell, 0.4.
                        setMoveSpeed(m_pathQueue.Count < 1 ?distToTarget : m_pathQueue.Count+distToTarget);
                    }
                }
            }
            else
            {
                // Idle: closes 3 × deltaTime of the gap to the entity's cell each frame, about 5%
                // at 60 fps, so snaps in logic are smoothed on screen.
                var delta = this.ActualPositionCell.WorldPosition - this.transform.position;
                this.transform.position += delta * Time.deltaTime * 3.0f;
            }
        }
        void setMoveSpeed(float speed)
        {
            // Needs an Animator; only the Animator branch of handleMove calls it.
            m_animator.SetFloat("move", speed);
        }
        private void updateMoveTarget()
        {
            // Record last known pos
            m_lastPosCell = m_posCell;

            // Adding 0.5 before the int cast rounds non-negative coordinates to the nearest cell,
            // e.g. x 2.6 maps to 3 and 2.4 to 2.
            m_posCell = Level.Instance.Map.GetCell((int)(this.transform.position.x + .5f), (int)(this.transform.position.z + .5f));

            if (m_targetCell == null && m_pathQueue.Count > 0)
            {
                if (m_pathQueue.Count > 0)
                {
                    var next = m_pathQueue.Dequeue();
                    this.SetMoveTarget(next);
                }
            }
        }

        /// <summary>
        /// Player outline: green at 75% alpha, drawn as a silhouette only.
        /// </summary>
        internal void ConfigureOutlineAsPlayer()
        {
            var outlineList = this.GetComponentsInChildren<Outline>();
            foreach (var outline in outlineList)
            {
                outline.OutlineColor = new Color(0f, .9f, 0f, .75f);
                outline.OutlineMode = Outline.Mode.SilhouetteOnly;
            }
        }

        /// <summary>
        /// With MoveAnimated off, the actor jumps straight to the cell and any queued path and
        /// target are dropped. Otherwise the target is set, the near-end flag reset and the actor
        /// turned to face it.
        /// </summary>
        internal void SetMoveTarget(Cell cell)
        {
            if(!MoveAnimated)
            {
                transform.position = cell.WorldPosition;
                m_pathQueue.Clear();
                m_targetCell = null;
                return;
            }

            m_targetCell = cell;
            var delta = m_targetCell.WorldPosition - this.transform.position;
            m_nearEndTriggered = false;
            this.transform.rotation = Quaternion.LookRotation(delta, Vector3.up);
        }

        public BaseEntity Entity { get => m_entity; set => m_entity = value; }
        public int MoveQueueSize { get { return m_pathQueue.Count; } }

        public ActorAudioProfile AudioProfile
        {
            get
            {
                return m_audioProfile;
            }

            internal set
            {
                m_audioProfile = value;
            }
        }

        internal void EndTurn()
        {
            OnTurnEnd?.Invoke();
        }

        /// <summary>
        /// The delta is taken before storing, so it measures time since the previous action.
        /// </summary>
        internal void SetActionTime(ulong actionTime)
        {
            m_deltaTU = actionTime - m_actionTime;
            m_actionTime = actionTime;
        }

        /// <summary>
        /// Passive abilities and afflictions tick by the elapsed time units first; their exceptions
        /// are logged so the turn still proceeds.
        /// </summary>
        internal void StartTurn()
        {
            try
            {
                this.Entity.UpdatePassiveAbilities((int)m_deltaTU);
                // Update entity afflictions (poison, etc..)
                this.Entity.UpdateAfflictions((int)m_deltaTU);
            }
            catch(Exception ex)
            {
                ULog.LogException(ex);
            }


            // A stunned entity skips OnTurnStart and hands its turn back to TurnDirector for its
            // stun time.
            if (!this.Entity.Stunned)
            {
                // Trigger the event
                OnTurnStart?.Invoke();
            }
            else
            {
                TurnDirector.Instance.FinishTurn(this, Entity.StunTime);
            }
        }


        /// <summary>
        /// Queued cells are only picked up by updateMoveTarget while no target is set.
        /// </summary>
        internal void MoveQueued(Cell cell)
        {
            m_pathQueue.Enqueue(cell);
            ULog.Log(" > Enqueue position. Queue count: "+m_pathQueue.Count, ULog.Verbose.Normal, this.name);
        }

        private IEnumerator cr_wait(float time, Action callback)
        {
            yield return new WaitForSeconds(time);
            callback();
        }

        private void playAttackAnim(int type)
        {
            m_animator.SetTrigger("attack");
            // attackType receives the enum's numeric value: 0, 1, 2, 10 or 20.
            m_animator.SetInteger("attackType", type);
        }

        /// <summary>
        /// The callback is registered before anything plays so completions raised immediately, as
        /// in the fallback and default paths, still reach it.
        /// </summary>
        public void Animate(AnimationType type, Vector3 target = default, Action<AnimationType> onCompleteCallback = null)
        {
            if(onCompleteCallback != null)
            {
                OnAnimationComplete(type, onCompleteCallback);
            }


            switch(type)
            {
                // Each attack case faces the target and fires the Animator triggers, or falls back
                // to a tween without an Animator.
                case AnimationType.AttackUnarmed:
                    if(m_animator == null)
                    {
                        this.playSimpleAttackAnimation(type, target, .5f);
                        return;
                    }
                    this.transform.rotation = Quaternion.LookRotation(target - this.transform.position);
                    playAttackAnim((int)AnimationType.AttackUnarmed);
                break;

                case AnimationType.Attack1HSwing:
                    if(m_animator == null)
                    {
                        this.playSimpleAttackAnimation(type, target, .5f);
                        return;
                    }

                    this.transform.rotation = Quaternion.LookRotation(target - this.transform.position);
                    playAttackAnim((int)AnimationType.Attack1HSwing);
                break;

                case AnimationType.Attack2HSwing:
                    if(m_animator == null)
                    {
                        this.playSimpleAttackAnimation(type, target, .5f);
                        return;
                    }
                    this.transform.rotation = Quaternion.LookRotation(target - this.transform.position);
                    playAttackAnim((int)AnimationType.Attack2HSwing);
                break;

                case AnimationType.AttackShootRifle:
                    if (m_animator == null)
                    {
                        this.playSimpleAttackAnimation(type, target, .5f);
                        return;
                    }
                    this.transform.rotation = Quaternion.LookRotation(target - this.transform.position);
                    playAttackAnim((int)AnimationType.AttackShootRifle);
                break;

                case AnimationType.AttackShootBow:
                    if (m_animator == null)
                    {
                        this.playSimpleAttackAnimation(type, target, .5f);
                        return;
                    }
                    this.transform.rotation = Quaternion.LookRotation(target - this.transform.position);
                    playAttackAnim((int)AnimationType.AttackShootBow);
                break;

                // With an Animator, Hurt's callback runs when the animator reports the Hurt
                // animation finished; without one, Hurt completes at once.
                case AnimationType.Hurt:
                    if(m_animator != null)
                    {
                        m_audioProfile.PlayOnHit();
                        m_animator.SetTrigger("isHit");
                    }
                    else
                    {
                        InvokeAnimationComplete(type);
                    }
                break;


                // Move and Die land here: an error is logged and completion fires at once so
                // waiting callbacks are not stranded.
                default:
                    ULog.Log("Actor Unhandled animation: "+type, ULog.Verbose.Error);
                    InvokeAnimationComplete(type);
                break;
            }
        }

        /// <summary>
        /// The ease curve rises from 0 to 1 at half time and back to 0, so the tween reaches the
        /// target at the midpoint and returns to the start when it ends.
        /// </summary>
        private void playSimpleAttackAnimation(AnimationType type, Vector3 target, float duration)
        {
            // Playback a simple move style animation
            // Start by putting up and forward
            var a = new Keyframe(0, 0, 0, 0);
            var b = new Keyframe(.5f, 1, 0, 0);
            var c = new Keyframe(1, 0, 0, 0);

            var curve = new AnimationCurve(a, b, c);

            // The hit lands when the actor touches the target, halfway through.
            StartCoroutine(cr_wait(duration / 2, () => InvokeAnimationEvent(AnimationEvent.AttackHit)));
            LeanTween.moveLocal(this.gameObject, target, duration).
                setEase(curve).
                setOnComplete(() =>
                {
                    // Completion fires when the tween ends, after the AttackHit event at the
                    // midpoint.
                    InvokeAnimationComplete(type);
                });
        }

        /// <summary>
        /// With no target the callback runs immediately; otherwise it joins the near-end callbacks,
        /// which fire once and are then cleared.
        /// </summary>
        public void OnNearMoveEnd( Action callback)
        {
            if(TargetCell == null)
            {
                callback();
                return;
            }

            m_onMoveNearEndEvent += callback;
        }
        /// <summary>
        /// Same as OnNearMoveEnd, but waits for the whole path to finish.
        /// </summary>
        public void OnMoveEnd(System.Action callback)
        {
            if(TargetCell == null)
            {
                callback();
                return;
            }

            m_onMoveEndEvent += callback;
        }

        /// <summary>
        /// An OutlineParent, if present, is toggled alone; otherwise every child Outline is
        /// toggled.
        /// </summary>
        public void SetOutline(bool enabled)
        {
            var op = this.GetComponent<OutlineParent>();
            if(op != null)
            {
                op.enabled = enabled;
                return;
            }

            var outlines = this.gameObject.GetComponentsInChildren<Outline>();
            foreach(var o in outlines)
            {
                o.enabled = enabled;
            }
        }

        /// <summary>
        /// The int is cast straight to AnimationType, so the caller must pass the enum's numeric
        /// values; listener exceptions are logged here rather than thrown to the caller.
        /// </summary>
        public void OnAnimFinished(int animation)
        {
            try
            {
                this.InvokeAnimationComplete((AnimationType)animation);
            }catch(Exception ex)
            {
                ULog.LogException(ex);
            }
        }

        /// <summary>
        /// The string argument is ignored; any call counts as an attack hit.
        /// </summary>
        public void OnAttackHit(string animation)
        {
            this.InvokeAnimationEvent(AnimationEvent.AttackHit);
        }

        public void OnStep()
        {
           // Plays a footstep only when an audio profile is assigned.
           AudioProfile?.PlayMoveStep();
        }
    }
}
