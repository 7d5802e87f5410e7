/*
 * Authored data for one narrative encounter, kept as a ScriptableObject asset: title, images,
 * music, a base description with conditional alternates and a closing text, the options offered,
 * and a reward. A Condition names required traits, resources with an amount and a consume flag,
 * and journal entries. An Option has a success Outcome and a failed Outcome, which may lead to
 * nothing, another narrative, a scene load that replaces or adds, or an exploration level.
 * NarrativeEncounterPanel reads these fields to build its text and buttons.
 */
using System;
using System.Collections.Generic;
using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.ExplorationGame;
using VelmeLio.Inventory;
using VelmeLio.Scripts;
using UnityEngine;

namespace VelmeLio.Narrative
{

    [CreateAssetMenu(fileName = "NarrativeData", menuName = "VelmeLio/Narrative Data", order = 1)]
    public class NarrativeData : ClayScriptableObject
    {
        [Serializable] public class Condition
        {
            [Serializable] public class ResourceCheck
            {
                public ResourceData resource;
                public int amount;
                public bool consume;
            }
            
            public string name = "a condition";
            public bool hidden = false;
            public TraitData[] requiredTraits;
            public ResourceCheck[] requiredResources;
            public NarrativeData[] requiredJournalData;
        }
        
        [Serializable] public class Outcome
        {
            public enum Type {Nothing, Narrative, LoadSceneReplace, LoadSceneAdditive, ExplorationLevel}
            public Type type;
            public LevelParameters explorationLevel;
            public string scene;
            public NarrativeData nextNarrative;
        }

        [Serializable] public class AltDescription
        {
            public string name;
            [TextArea(2,5)]public string description;
            public Condition[] conditions;
            /// <summary>
            /// When set, the panel drops the base text and any alternate added before this one;
            /// alternates listed after it still append.
            /// </summary>
            [Tooltip("replace any descriptions before this. Be careful!")] public bool replace;
            public RewardData altReward;
        }
        
        [Serializable] public class Option
        {
            public string name = "Choice";
            /// <summary>
            /// Only acts when the option has at least one condition; an option with none is always
            /// shown.
            /// </summary>
            public bool visibleOnlyOnConditionPassed;

            [Tooltip("Pass Conditions are mutually inclusive, i.e. if any condition is filled, option becomes available")] 
            public Condition[] successConditionList;
            [Tooltip("Outcome if any conditionsa are met, or there aren't any conditions at all")] 
            public Outcome successOutcome;
            [Tooltip("Outcome if none of the conditions are met")]
            public Outcome failedOutcome;
            
            /// <summary>
            /// Both outcomes start as new Outcome objects whose type is Nothing, the enum's first
            /// value.
            /// </summary>
            public Option()
            {
                successOutcome = new Outcome();
                failedOutcome = new Outcome();
            }

            /// <summary>
            /// Builds the button text: the option name, then a smaller tinted line with the names
            /// of the conditions that are not hidden, or all of them when
            /// NarrativeManager.showAllDialogOptionConditions is set.
            /// </summary>
            public string ButtonString
            {
                get
                {
                    var str = name;
                    var conditionstring = string.Empty;
                    foreach( var c in successConditionList ) {
                        ULog.Log("Condition: " + name + " hidden ? " + ( c.hidden || NarrativeManager.showAllDialogOptionConditions), ULog.Verbose.Normal);
                        if( c.hidden && !NarrativeManager.showAllDialogOptionConditions ) {
                        } else {
                            conditionstring += c.name + ", ";
                        }
                    }
                    if( conditionstring != string.Empty) {
                        // Drops the trailing comma and space, so "Strong, Brave, " becomes
                        // "Strong, Brave".
                        conditionstring = conditionstring.Remove( conditionstring.Length - 2 , 2);
                        str += new ColorizedString( "\n<size=12>" + conditionstring + "</size>", new Color( 1, 1, 0.2f, .75f ) ).ToColorRichText();
                    }

                    ULog.Log("ButtonString: " + str, ULog.Verbose.Normal);
                    
                    return str;
                }
            }
        }

        public bool playMusic = false;
        public MusicController.Track musicTrack;
        public string Title = "The Attack of the Narrative";
        public bool revertOriginalMusicWhenDone = true;
        public Sprite Image;
        public Sprite HalfImage;
        /// <summary>
        /// When set, the panel leaves its current images in place and ignores Image, HalfImage and
        /// usePlayerHumanPortrait.
        /// </summary>
        public bool keepPreviousImage;
        public bool usePlayerHumanPortrait;
        
        [TextArea(5,25)] public string baseDescription = "Short description of the encounter";
        [Tooltip("Alternate descriptions are shown only if conditions are passed")]
        public AltDescription[] alternateDescriptions;
        [TextArea(5,25)]public string postDescription = "Description added after alternates";
        
        public Option[] encounterOptions;
        public RewardData sceneResult_;
        public bool completeOnExit = false;
        
        private NarrativeEncounterPanel panel_; 

        public void Init()
        {
            // Parses the scene reward only when one is assigned.
            if (sceneResult_ != null)
            {
                sceneResult_.ParseReward();
                ULog.Log("Rewards parsed", ULog.Verbose.Debug, "NarrativeData");
            }
        }
    }
   
}
