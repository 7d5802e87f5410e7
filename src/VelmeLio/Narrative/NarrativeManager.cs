/*
 * Runs narrative encounters through a lazily created singleton whose state sits in static fields:
 * the current narrative, the cached panels and the completed list, all of which outlive scene
 * changes. LoadEncounter can switch to the fullscreen scene first, then StartNarrative initialises
 * the data and the encounter panel. When an option is picked, ResolveNarrativeOption chooses its
 * outcome with CheckPlayerCondition. FinishNarrative then either chains into another narrative on
 * the same panel or calls the panel's EncounterFinished, and the listener from startEncounter runs
 * onFinished when the panel raises onEncounterFinished.
 */
using System.Collections.Generic;
using CalviLix.Util;
using VelmeLio.DataObjects;
using UnityEngine;
using UnityEngine.Events;

namespace VelmeLio.Narrative {
	public class NarrativeManager : Object {
		public static readonly string FullscreenScene = "fullscreen_narrative_scene";

		public static bool showAllDialogOptionConditions = true;

		private static NarrativeManager _Instance;
		private string panelprefabstring_ = "NarrativePrefabs/prefab_EncounterPanel";
		private static NarrativeEncounterPanel panel_;

		private string fullscreenpanelprefabstring_ = "NarrativePrefabs/prefab_FullScreenNarrativePanel";
		private static FullScreenNarrativePanel fullscreenpanel_;

		private static NarrativeData currentNarrative_;
		private string narrativeObjectstring_ = "NarrativeData";

		/// <summary>
		/// Static, so completions persist across scenes for the whole run; completeNarrative adds
		/// each narrative at most once.
		/// </summary>
		private static List<NarrativeData> completedNarrativeObjects_ = new List<NarrativeData>();
		private static NarrativeData[] narrativeObjects_;
		public static NarrativeManager instance_ {
			get {
				if (_Instance == null) {
					_Instance = new NarrativeManager();
				}

				return _Instance;
			}
		}

		public NarrativeEncounterPanel encounterPanel {
			get {
				// Lookup order is the cached panel, then one already in the scene, then a new
				// instance of the prefab from Resources. A prefab without the component logs a
				// warning and yields null.
				if (panel_ == null) {
					panel_ = FindObjectOfType<NarrativeEncounterPanel>();
					if (panel_ == null) {
						var go = Instantiate(Resources.Load(panelprefabstring_, typeof(GameObject))) as GameObject;
						panel_ = go.GetComponent<NarrativeEncounterPanel>();
						if (panel_ == null) {
							Debug.LogWarning("Cannot find NarrativeEncounterPanel component on prefab!");
							return null;
						}
					}
				}

				return panel_;
			}
			private set { panel_ = value; }
		}

		public NarrativeData narrativeData {
			get { return currentNarrative_; }
			set { currentNarrative_ = value; }
		}

		public NarrativeData[] allNarrativeObjects {
			get {
				if (narrativeObjects_ == null) {
					// Loaded once from the Resources folder named by narrativeObjectstring_ and
					// kept for later calls.
					narrativeObjects_ = Resources.LoadAll<NarrativeData>(narrativeObjectstring_);
				}

				return narrativeObjects_;
			}
		}

		public List<NarrativeData> completedNarrativeObjects {
			get {
				return completedNarrativeObjects_;
			}
		}


		public void completeNarrative(NarrativeData target) {
			log("Narrative Completed: " + target.Id, CalviLix.Util.ULog.Verbose.Debug);
			if (!completedNarrativeObjects.Contains(target)) {
				completedNarrativeObjects.Add(target);
			}
		}

		public bool narrativeIsComplete(NarrativeData narrative) {
			return completedNarrativeObjects.Contains(narrative);
		}

		public bool narrativeIsComplete(string NarrativeId) {
			foreach (NarrativeData d in completedNarrativeObjects) {
				// Matches by Id, so a different asset sharing the Id also counts as complete.
				if (d.Id == NarrativeId) {
					return true;
				}
			}

			return false;
		}

		public void
			LoadEncounter(NarrativeData data, System.Action onFinished,
			              bool                              fullScreen = false) {
			log("LOAD ENCOUNTER: " + data.Id + " Fullscreen: " + fullScreen, ULog.Verbose.Debug);

			System.Action startAction = () => {
				log("Invoking Load Encounter Action", ULog.Verbose.Debug);
				startEncounter(data, onFinished);
			};

			if (fullScreen) {

				// Fullscreen runs the encounter only after the new main scene reports loaded,
				// since the panel must come from that scene.
				Game.Instance.SetMainScene(FullscreenScene);

				Game.Instance.OnSceneLoaded(() => {
					// Clears the cached panel from the previous scene so the getter finds or
					// creates one in the loaded scene.
					encounterPanel = null;

					log("Scene Loaded", ULog.Verbose.Debug);

					startAction.Invoke();
					
					Scripts.GeneralInput.ShowUI(false);
					Scripts.ScreenFade.FadeToVisible(1f);
				});
			}
			else {
				startAction.Invoke();
			}
		}

		private void startEncounter(NarrativeData data, System.Action onFinished) {
			StartNarrative(data);

			// Each listener unregisters itself through its own local, even once a newer encounter
			// has overwritten the field.
			UnityAction action = null;
			encounterAction = action = () => {
				if(onFinished != null)
					onFinished.Invoke();

				encounterPanel.onEncounterFinished.RemoveListener(action);
			};
			// encounterAction always points at the latest listener; a null onFinished is skipped.
			encounterPanel.onEncounterFinished.AddListener(encounterAction);
		}

		private UnityAction encounterAction = null;

		internal void ResolveNarrativeOption(NarrativeData.Option option) {
			ULog.Log("Resolve option: " + option.name, ULog.Verbose.Normal, nameof(NarrativeManager));
			FinishNarrative(getOutcome(option));
		}

		/// <summary>
		/// Get outcome depending if any condition is met
		/// </summary>
		/// <param name="option"></param>
		/// <returns></returns>
		private NarrativeData.Outcome getOutcome(NarrativeData.Option option) {
			// An option with no conditions always succeeds, and nothing is charged.
			if (option.successConditionList == null || option.successConditionList.Length == 0) {
				log("No Conditions => Outcome Success");
				return option.successOutcome;
			}

			// Conditions are alternatives: the first that passes wins and, because charge is true,
			// only its consumable resources are spent; later ones are not checked.
			foreach (NarrativeData.Condition c in option.successConditionList) {
				if (CheckPlayerCondition(c, true)) {
					return option.successOutcome;
				}
			}

			return option.failedOutcome;
		}

		public void FinishNarrative(NarrativeData.Outcome outcome) {
			// Every ending branch uses panel_ directly, so it relies on StartNarrative having
			// resolved the panel through encounterPanel; a type with no case does nothing.
			switch (outcome.type) {
				case NarrativeData.Outcome.Type.ExplorationLevel:

					panel_.EncounterFinished();

					if (outcome.explorationLevel != null) {
						Game.Instance.LoadExplorationLevel(outcome.explorationLevel);
					}

					break;

				case NarrativeData.Outcome.Type.LoadSceneAdditive:

					log("LoadScene add: " + outcome.scene);
                    panel_.EncounterFinished();

                    Game.Instance.AddScene(outcome.scene);
                    

					break;

				case NarrativeData.Outcome.Type.LoadSceneReplace:
					log("LoadScene replace: " + outcome.scene);
					panel_.EncounterFinished();

					Game.Instance.SetMainScene(outcome.scene);

					break;

				// Chaining re-initialises the open panel through StartNarrative and skips
				// EncounterFinished, so the encounter stays open; with no next narrative it ends.
				case NarrativeData.Outcome.Type.Narrative:

					if (outcome.nextNarrative != null) {
						log("Starting next narrative: " + outcome.nextNarrative.Id);
						StartNarrative(outcome.nextNarrative);
					} else {
						log("No narrative, finishing encounter");
						panel_.EncounterFinished();
					}

					break;

				case NarrativeData.Outcome.Type.Nothing:
					log("No Outcome, finishing encounter");
					panel_.EncounterFinished();
					break;
			}
		}

		public void StartNarrative(NarrativeData data) {
			log("START NARRATIVE: " + data.Id);


			// Init runs before the narrative becomes current and before the panel is initialised
			// with it.
			data.Init();

			log("Data initialized");


			if (currentNarrative_ != null) {
				log("Current Narrative exists? " + currentNarrative_.Id);
			}
			
			currentNarrative_ = data;

			log("init encounter panel");
			encounterPanel.Init(data);

			
			// Narratives with completeOnExit are recorded as complete as soon as they start, not
			// when the encounter ends.
			if (currentNarrative_ != null && currentNarrative_.completeOnExit) {
				completeNarrative(currentNarrative_);
				log("Completed narrative: " + currentNarrative_);
			} else {
				log("Failed to complete narrative: " + currentNarrative_);
			}
			
		}

		/// <summary>
		/// A null condition, or a player that has not been created, passes. Traits, journal entries
		/// and resources must all hold. Resources marked consume are charged only when charge is
		/// set, as when the option is chosen.
		/// </summary>
		public static bool CheckPlayerCondition(NarrativeData.Condition cond, bool charge = false) {
			if (cond == null) {
				return true;
			}

			ULog.Log("Check Condition " + cond.name, ULog.Verbose.Debug);

			// Checks run against Game.Instance.Player in the order traits, journal, resources, and
			// the first miss returns false.
			if (!Game.Instance.Player.IsCreated) {
				ULog.Log("Player not created -> Passing Condition", ULog.Verbose.Debug);
				return true;
			}

			// Charges are queued and run only after every check passes. For example, needing 3
			// wood to consume and 5 stone, with 10 wood and 2 stone held, fails at stone and keeps
			// all the wood.
			List<System.Action> resourceConsumerList = new List<System.Action>();


			var playerData = Game.Instance.Player;


			var characteristics = playerData.HumanEntity.Characteristics;

			foreach (TraitData d in cond.requiredTraits) {
				if (!characteristics.HasTrait(d.Id)) {
					log(playerData.HumanEntity.Name + " Does not have trait: " + d.Id + " -> FAIL", ULog.Verbose.Normal);
					return false;
				}
			}

			foreach (NarrativeData n in cond.requiredJournalData) {
				if (!instance_.narrativeIsComplete(n))
					return false;
			}

			if (cond.requiredResources != null) {
				foreach (NarrativeData.Condition.ResourceCheck rc in cond.requiredResources) {
					// Holding exactly the amount passes: 3 required and 3 held is not less.
					if (playerData.InventoryManager.GetResource(rc.resource) < rc.amount) {
						log(playerData.HumanEntity.Name + " Does not have Enough Resources: " + rc.resource.name +
						    ": " + rc.amount +
						    " -> FAIL", ULog.Verbose.Normal);
						return false;
					}

					if (rc.consume && charge) {
						// Each closure captures its own rc because the foreach variable is fresh
						// per iteration.
						resourceConsumerList.Add(() => {
							Game.Instance.Player.InventoryManager.ConsumeResource(rc.resource, rc.amount);
						});
					}
				}
			}

			log("Condition passed, actions remain: " + resourceConsumerList.Count);

			resourceConsumerList.ForEach((System.Action a) => a());

			return true;
		}

		/// <summary>
		/// Tags every message with the class name and defaults to Debug verbosity.
		/// </summary>
		private static void log(string s, ULog.Verbose verbose = ULog.Verbose.Debug) {
			ULog.Log(s, verbose, nameof(NarrativeManager));
		}
	}
}
