/*
 * Moves a projectile toward a target each frame at a speed scaled by frame time, setting its
 * height from the distance travelled according to the chosen arc. Once IsProximity finds it near
 * the target, it invokes the registered callbacks once, clears them and disables itself. Create
 * spawns the projectile from a prefab and ensures a Projectile component, and Perish schedules
 * destruction after ten seconds while stopping a child particle loop.
 */
using CalviLix.Util;
using System;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts {
    public class Projectile : MonoBehaviour {
        private Vector3 m_target;

        private readonly float PROXIMITY_DISTANCE_THRESHOLD = 0.5f;
        private float m_speed;
        private Vector3 m_origin;
        private event Action m_onProximityEvent;

		public enum Arc { LINE, PARABOLA, SINE, BEZIEL }
		public Arc ProjectileArc = Arc.BEZIEL;


		public Vector3 Target { get => m_target; set => m_target = value; }
        /// <summary>
        /// Every read returns the per-frame distance, multiplied by Time.deltaTime.
        /// </summary>
        public float Speed { get => this.m_speed *Time.deltaTime; set => m_speed = value; }


        /// <summary>
        /// Height is a ramp that goes from 2 at the origin to 0 at the target, plus an extra term
        /// chosen by the arc.
        /// </summary>
        public float getArcHeight(Vector3 origin,Vector3 target, Vector3 position) {

			var originalPos = position;

			var totalDist = (target - origin).magnitude;
			var distFromOrigin = (position - origin).magnitude;

			// Progress falls from 1 to 0 as the projectile flies.
			var progress = 1-distFromOrigin / totalDist;
			var height = progress*2;

			originalPos.y = 0;



			// With totalDist 10 at halfway, progress is 0.5 and the ramp is 1. PARABOLA adds
			// -0.1*25 + 5 = 2.5 for 3.5, SINE adds sin(0.5π)*2 = 2 for 3, and BEZIEL adds
			// 12*0.5*0.25 = 1.5 for 2.5.
			switch(ProjectileArc) {
				case Arc.LINE:
					return height;
				case Arc.PARABOLA:
					var a = -(1 / totalDist);
					var b = 1;
					var c = (a * distFromOrigin * distFromOrigin + b * distFromOrigin);
					return c+height; 
				case Arc.SINE:

					
					originalPos.y = 0;
					var amplitude = 2;
					double d = Math.Sin(progress * Math.PI);
					
					return (float)d*amplitude+height;
				case Arc.BEZIEL:
					// Measures from the position with y zeroed, unlike distFromOrigin, which keeps
					// the position's height.
					var progressToTarget = (originalPos - origin).magnitude / (target - origin).magnitude;
					var bezielHeight = 12 * (1 - progressToTarget) * progressToTarget * progressToTarget;
					return bezielHeight+height;
				default:
					return height;
			}

		}

        /// <summary>
        /// The origin is captured on the first frame, and both the arc and proximity are measured
        /// from it.
        /// </summary>
        void Start() {
            this.m_origin = transform.position;
        }

		void Update() {
            Debug.DrawLine(this.transform.position, Target);
            var dir = (Target - transform.position);
            dir.y = 0;

			// Once less than one frame's step remains horizontally, the projectile snaps to
			// Target, including its y.
			if (dir.magnitude < Speed) {
				this.transform.position = Target; 

			} else {
                var newPos = transform.position + dir.normalized * Speed;
                // Height is taken from the position before this frame's move.
                newPos.y = getArcHeight(m_origin,m_target,this.transform.position);
                transform.position = newPos;
            }

            if (IsProximity(m_target)) {
                Debug.Log("Projectile reached proximity at " + transform.position + "vs. " + m_target);

                if (m_onProximityEvent != null)
                    m_onProximityEvent();
                // Clearing the callbacks means each one runs at most once.
                m_onProximityEvent = null;
                Debug.Log("Disabling projectile");
                this.enabled = false;
            }
		}

		/// <summary>
		/// Compares the horizontal distance travelled from origin with the full origin-to-target
		/// distance, and returns true once within 0.5 of it, regardless of direction.
		/// </summary>
		public bool IsProximity(Vector3 targetPosition) {
			var target = targetPosition - m_origin;

			var pos = this.transform.position - m_origin;
            pos.y = 0;

            return target.magnitude - pos.magnitude <= PROXIMITY_DISTANCE_THRESHOLD;
        } 

        /// <summary>
        /// Adds a Projectile component when the loaded prefab lacks one.
        /// </summary>
        internal static Projectile Create(GameObject prefab, Vector3 origin) {
            var res = PrefabLoader.Load(prefab);
            res.transform.position = origin;
            var proj = res.GetComponent<Projectile>();
            if (proj == null)
                proj = res.AddComponent<Projectile>();
            return proj;
        }

        internal void OnProximity(Action action) {
            m_onProximityEvent += action;
        }

        /// <summary>
        /// Turning off looping lets the particles already emitted finish during the ten-second
        /// delay.
        /// </summary>
        public void Perish() {
            Debug.Log("Projectile: "+ name +" set to perish in 10 seconds");
            Destroy(this.gameObject,10);

            var particle = GetComponentInChildren<ParticleSystem>();
            if (particle != null) {
                var main = particle.main;
                main.loop = false;
            }

            
        }
    }
}
