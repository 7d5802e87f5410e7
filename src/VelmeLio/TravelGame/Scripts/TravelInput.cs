using System;
using System.Collections.Generic;
using VelmeLio.Scripts;
using UnityEngine;

namespace VelmeLio.TravelGame.Scripts {
	/*
	 Script for handling input in the travel / world map
	*/
	public class TravelInput : MonoBehaviour {
		private static TravelInput m_instance;

		/**
		 * List of blocking coliders - any object collided with  these colliders is considered a
		 * Blocked Movement
		 */
		public List<Collider2D> blockingColliders = new List<Collider2D>();
		public static TravelInput Instance {
			get {
				if( m_instance == null ) {
					// If no instance is in the scene, a new one is created so callers never get
					// null; its Awake still needs SeaMask.
					m_instance = FindObjectOfType<TravelInput>();
					if( m_instance == null ) {
						Debug.LogError("TravelInput Instance Not Found");
						GameObject go = new GameObject("TravelInput");
						m_instance = go.AddComponent<TravelInput>();
					}
				}
				return m_instance;
			}
		}

		/**
		 * Get the screen position of the mouse cursor in 2D (vec3 to vec2) World coordinates
		 */
		public static Vector2 CursorScreenPoint {
			get {
				// This needs a main camera; the z part is dropped in the Vector2 result.
				return Camera.main.ScreenToWorldPoint(Input.mousePosition);
			}
		}

		private void Awake() {
			// set up item group for controller - might be another gameobject in the scene
			blockingColliders.Add(GameObject.Find("SeaMask").GetComponent<Collider2D>());
		}

		// Start is called before the first frame update
		private void Start() {
			GeneralInput.InputMode = GeneralInput.Mode.Game;
		}

		// Update is called once per frame
		private void Update() {
		}

		/** Valid for input FROM THE GAME MAP! */
		public bool IsMapClickPoint(Vector2 point) {
			bool isClick = false;
			if(  Input.GetMouseButtonDown(0) && GeneralInput.InputMode == GeneralInput.Mode.Game ) {
				var collider = Physics2D.OverlapPoint(point);
				// A click on empty space counts; only the topmost collider at the point is checked
				// against the blocking list.
				isClick = collider == null || !blockingColliders.Contains(collider);
			}
			return isClick;
		}
	}
}
