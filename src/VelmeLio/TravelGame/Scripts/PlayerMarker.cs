using CalviLix.Util;
using VelmeLio.Combat;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.Inventory;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.TravelGame.Scripts {
	public class PlayerMarker : MonoBehaviour {

		public ResourceData consumeType;
		public float ConsumePerDay = 1.0f;
		public float StarvationDamage = 5.0f;

		/**
		 * Speed of player movement on foot.
		 */
		public float speed = 1.0f;

		public float MoveSpeed {
			get { return speed; }
		}

		private Vector2 m_moveTarget;
		private List<Collider2D>	m_collisionList = new List<Collider2D>();
		private float m_consume;

		private ParticleSystem m_playerParts;
		private float m_activeTime; // secondss that have elapsed

		private void log(string s, ULog.Verbose v = ULog.Verbose.Debug) {
			ULog.Log(s,v,"PlayerMarker");
		}

		// Start is called before the first frame update
		private void Start() {
			log("Start");
			m_playerParts = GetComponentInChildren<ParticleSystem>();
			if( VelmeLio.Game.Instance.World.PlayerNode != null) {
				log("Relocating");
				transform.position = VelmeLio.Game.Instance.World.PlayerPosition;
			}
			m_moveTarget = transform.position;
		}

		// Update is called once per frame
		private void Update() {
			// check for movement updates
			if( VelmeLio.Scripts.GeneralInput.InputMode == VelmeLio.Scripts.GeneralInput.Mode.Game &&
				TravelInput.Instance.IsMapClickPoint(TravelInput.CursorScreenPoint) ) {
				Move(TravelInput.CursorScreenPoint);
			}

			// check if we have collided with a blocking object (simple collider version);
			if( checkCollision() ) {
				handleMove();
			}
			else {
				// While blocked the marker stays put, but time still passes in real seconds.
				UpdateTime();
			}

			UpdateWorldTime();
		}

		private void UpdateWorldTime() {
			// All time gathered this frame, walking or waiting, goes to the calendar and to food
			// use together, then the counter is cleared.
			World.WorldCalendar.TimeSpan timespan = new World.WorldCalendar.TimeSpan(0);
			timespan.AddSeconds(m_activeTime);
			Game.Instance.World.Calendar.UpdateTime(timespan);

			UpdateConsume(m_activeTime);

			// for now reset time here.
			m_activeTime = 0;
		}

		/** do we collide with any object that blocks us? */
		private bool checkCollision() {
			bool canMove = true;

			// The 0.2-unit probe looks only in the walking direction, so blockers behind or beside
			// the marker never stop it.
			RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, (m_moveTarget - (Vector2)transform.position).normalized, 0.2f);
			foreach(var h in hits) {
				if(h.collider != null ) {
					if( TravelInput.Instance.blockingColliders.Contains(h.collider) ) {
						canMove = false;
					}
					checkNode(h.collider);
				}
			}
			return canMove;
		}

		/**
		 * If we hit a NodeObject, show a travel menu
		 */
		private void checkNode(Collider2D collider) {
			NodeObject o = collider.gameObject.GetComponent<NodeObject>();
			if( o != null) {
				o.SetPlayerVicinity(transform.position);
			}
		}

		private void handleMove() {
			Vector2 diff = (m_moveTarget - (Vector2)transform.position);
			var delta = Time.deltaTime * MoveSpeed;
			if( diff.magnitude > 0.01f ) {
				// Snapping to the target when it is closer than one step keeps it from
				// overshooting and jittering.
				if( diff.magnitude < delta ) {
					transform.position = m_moveTarget;
					SetTravelTime(diff.magnitude);
				}
				else {
					transform.Translate(diff.normalized * delta);
					SetTravelTime(delta);
				}
			}
			else {
				UpdateTime();
			}
			Game.Instance.World.PlayerPosition = transform.position;
		}

		/**
		 * When traveling from one position to another how much time as elapsed with the distance and
		 * speed of travel vs time.
		 */
		private void SetTravelTime(float distance) {
			if( distance > 0) {
				// how far did we travel
				float miles = Game.Instance.World.MapUnit.Scale * distance;
				float vel = 1.25f;// how fast did we travel
				float hrs = miles / vel; // total hours it took to travel this distance
				m_activeTime +=  hrs * World.WorldCalendar.HOUR;
			}
		}

		/**
		 * updates the time as if we had passed on this spot for a second, use for non-moving
		 * updates, (i.e. time passing while stopped
		 */
		private void UpdateTime() {
			m_activeTime += Time.deltaTime;
		}

		private void UpdateConsume(float seconds) {
			// Whole units build up as a fraction: one unit per day is 1/86400 per game second.
			m_consume += seconds / World.WorldCalendar.HOUR / 24.0f * ConsumePerDay;
			if(m_consume >= 1.0f) {
				int qty = (int)(m_consume);
				// Only whole units are consumed, and the fraction carries over to later frames.
				if(!Game.Instance.Player.InventoryManager.ConsumeResource(consumeType, qty)) {
					// starvation
					float starvation = qty * StarvationDamage;
					// When starvation damage is under 1, m_consume is not lowered, so the shortage
					// grows until the damage reaches a whole number.
					if( starvation >= 1.0f) {
						int damage = (int) starvation;
						var pc = Game.Instance.Player.HumanEntity;
						pc.AddDamage(damage, DamageType.Starvation,true);
						if( pc.HasStatus(EntityStatus.Dead)) {
							Stop();
							Game.Instance.GameOver(Game.GameOverCause.Starvation);
							var pm = m_playerParts.main;
							pm.loop = false;
						}
						m_consume -= qty;
					}
				}
				else {
					m_consume -= qty;
				}
			}
		}

		/**
		 * Stop movement
		 */
		public void Stop() {
			Move(transform.position);
		}

		/// <summary>
		/// Move the player marker to the given point. This will not happen instantaneously, the marker
		/// will move at the given speed per that speed.
		/// </summary>
		/// <param name="point">Target</param>
		private void Move(Vector3 point) {
			m_moveTarget = point;
		}
	}
}
