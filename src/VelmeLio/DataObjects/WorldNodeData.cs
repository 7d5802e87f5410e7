using CalviLix.Util;
using VelmeLio.Narrative;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.DataObjects
{
	/**
	 * World Node Data Object
	 * Contains Encounter links, Exploration links, events, and prereq requirements
	 */
	[CreateAssetMenu(fileName = "newNode", menuName = "VelmeLio/World Node")]
	public class WorldNodeData : DescriptiveObject
	{
		public class Loader : DataObjectLoader<WorldNodeData>
		{
			/// <summary>
			/// Created lazily on first access; this is not thread safe.
			/// </summary>
			public static Loader m_instance;

			public static Loader Instance
			{
				get
				{
					if (m_instance == null)
					{
						m_instance = new Loader();
					}
					return m_instance;
				}
			}

			protected override void LoadAll()
			{
				// Every node asset under Resources/Data/Node is loaded.
				LoadedData = new List<WorldNodeData>(Resources.LoadAll<WorldNodeData>("Data/Node/"));
			}
		}

		public enum NarrativeType
		{
			Encounter,
			FullscreenNarrative
		}

		public World.Node.Type nodeType;
		[Header("Node Data")]
		[Tooltip("parameters for narrative scene, triggered via an Enter action")]
		public NarrativeData narrativeParameters;
		public NarrativeType narrativeType;
		public LevelParameters explorationParameters;

		

		/// <summary>
		/// Load the node's encounter, wait until the encounter is finished before triggering the callback
		/// </summary>
		/// <param name="onFinished">callback on end of encounter</param>
		internal void LoadNarrative(Action onFinished)
		{
			// The FullscreenNarrative type sets the fullscreen flag; an Encounter does not.
			NarrativeManager.instance_.LoadEncounter(narrativeParameters, onFinished, narrativeType == NarrativeType.FullscreenNarrative);
		}
	}
}
