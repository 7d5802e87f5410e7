using UnityEngine;
using CalviLix.Util;
using VelmeLio.DataObjects;

namespace VelmeLio.TravelGame.Scripts
{
	/// <summary>
	/// Runs once per world map scene load and builds the player character only if one doesn't exist
	/// yet.
	/// </summary>
	public class WorldMapInit : MonoBehaviour
	{

		public CharacterTemplate characterTemplate;

		public string mapUnit = "km";

		
		/// <summary>
		/// Example: with 55, a distance of 2 Unity units is shown as 110 of mapUnit.
		/// </summary>
		[Tooltip("Measure units per Unity unit")]
		public float unitScale = 55f;

		private void log(string s, ULog.Verbose verbose = ULog.Verbose.Debug)
		{
			ULog.Log(s, verbose, "WorlMapInit");
		}

		void Awake()
		{
			// Set in Awake so the map unit exists before any Start or scene-loaded callback reads
			// it.
			Game.Instance.World.MapUnit = new MapUnit(mapUnit, unitScale);
			// Init is deferred until the scene-loaded callback instead of running here in Awake.
			Game.Instance.OnSceneLoaded(Init);
		}

		private void Init()
		{
			Debug.Log("WorldMap Scene loaded *INIT*");
			//check if map character object exists, create if not
			if (!Game.Instance.Player.IsCreated)
			{
				//add starting inventory
				bool addstarting = false;
				log("Player Character not found, looking for character selection...", ULog.Verbose.Debug);
				CharacterTemplate playTemp = characterTemplate;
				//check the narrative variables and override the character select
				if (Narrative.NarrativeManager.instance_.narrativeIsComplete("ChargenBruteSelect"))
				{
					log("Found Brute Character", ULog.Verbose.Debug);
					// The chargen checks run in order Brute, Hunter, Mage, so if more than one is
					// complete the first match wins.
					playTemp = CharacterTemplate.Loader.Instance.GetData("BruteTemplate");
				}
				else if (Narrative.NarrativeManager.instance_.narrativeIsComplete("ChargenHunterSelect"))
				{
					log("Found Hunter Character", ULog.Verbose.Debug);
					playTemp = CharacterTemplate.Loader.Instance.GetData("HunterTemplate");
				}
				else if (Narrative.NarrativeManager.instance_.narrativeIsComplete("ChargenMageSelect"))
				{
					log("Found Mage Character", ULog.Verbose.Debug);
					playTemp = CharacterTemplate.Loader.Instance.GetData("MageTemplate");
				}
				else
				{
					log("Player Character not created, using default template from scene...", ULog.Verbose.Debug);
					// Starting rewards are granted here only on the fallback path that uses the scene's
					// template; a story-selected character gets them from its narrative's scene result.
					addstarting = true;
				}
				//create the player character
				Game.Instance.Player.CreateCharacter(playTemp);
				if (addstarting)
				{
					// Runs after CreateCharacter so the rewards have a created player to go to.
					Inventory.RewardData.Loader.Instance.GetData("StartingRewards").ParseReward();
				}

			}
		}

		// Use this for initialization
		void Start()
		{
			//do some debugging
			Debug.Log("World Map Start");
			//update stuff
			Game.Instance.World.Reload();
            

			// The heads-up message appears only once the one-second fade has finished.
			VelmeLio.Scripts.ScreenFade.FadeToVisible(1).OnComplete(() =>
			{
				HeadsUp.Write("World Map Initialized");
			});
		}
	}
}
