/*
 * Runs a narrative encounter on screen. Init takes the given NarrativeData, or the one already
 * set, switches input to narrative mode, may start the encounter's music, and sets the images and
 * title. It then builds the description text and has a Fungus Writer type it into the right-hand
 * box. When writing ends, FadeInChoices adds a button for each option on offer, and each button
 * sends its option to NarrativeManager. Option buttons under ButtonContainer are pooled by
 * position. Cancel and EncounterFinished hide the panel, clear the current data here and on
 * NarrativeManager, and hand input back to game mode.
 */
using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.ExplorationGame;
using VelmeLio.MainMenu;
using VelmeLio.Scripts;
using Fungus;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VelmeLio.Narrative
{
    public class NarrativeEncounterPanel : MonoBehaviour
    {
        private NarrativeData narrativeData_;
        public NarrativeData narrativeData { 
            get {
                return narrativeData_;
            }
            set {
                narrativeData_ = value;
            }
        }

        public CanvasGroup canvasGroup_;
        public TextMeshProUGUI titleText_;
        public TextMeshProUGUI descriptionTextRight_;
        public TextMeshProUGUI descriptionTextMiddle_;
        public GameObject descriptionRightObject_, descriptionMiddleObject_;
        public Image imageFull_;
        public Image imageHalf_;
        public GameObject ButtonContainer;
        public GameObject NarrativeOptionButtonPrefab;
        public Button cornerXCancel_;
        public Writer writer;
        public UnityEvent onClickCancel, onClickEncounter01, onClickEncounter02, onEncounterFinished;
        
        
        private EventDispatcher eventDispatcher;

        /// <summary>
        /// The number of pooled buttons in use since the last ClearButtons, which is also the index
        /// of the next child that AddButton reuses.
        /// </summary>
        private int m_buttonCount;

        /// <summary>
        /// Never assigned.
        /// </summary>
        private static System.Func<string, string> no;
        
        #region monobehavior
        
        private void Awake()
        {
            
            // The corner close button cancels the encounter.
            cornerXCancel_.onClick.AddListener(() => { Cancel(); });
            
            writer = GetComponent<Writer>();
            eventDispatcher = FungusManager.Instance.EventDispatcher;
            SetActive(false);
        }
        
        #endregion

        private static void log( string s, ULog.Verbose verbose = ULog.Verbose.Debug ) {
            ULog.Log(s, verbose, "Narrative" );
        }
        #region encounter
        
        public void Init(NarrativeData target_ = null)
        {
            log("Init Narrative Encounter Panel: " + name);

            // The panel is shown and cleared before the data check, so a missing encounter leaves
            // it hidden again with no buttons.
            SetActive(true);

            ClearButtons();

            // Init() with no argument reuses the data already set; Init(x) replaces it.
            target_ = (target_ != null) ? target_ : narrativeData_;
            narrativeData_ = target_;
            if (target_ == null)
            {
                Debug.LogError("No narrative object set for encounter panel!");
                SetActive(false);
                return;
            }
            // Input switches to narrative mode only once there is an encounter to show.
            GeneralInput.InputMode = GeneralInput.Mode.Narrative;

            if (target_.playMusic)
            {
                MusicController.Instance.PlayTrack(target_.musicTrack, MusicController.FadeType.Crossfade, 1.0f);
            }
            
            string descriptiontext = resolveDescriptionText(target_);
            
            if (!target_.keepPreviousImage)
            {
                if (target_.usePlayerHumanPortrait)
                    imageHalf_.sprite = Game.Instance.Player.HumanEntity.Portrait;
                else
                    imageHalf_.sprite = target_.HalfImage;
                imageFull_.sprite = target_.Image;
               
            }
            // Visibility follows the current sprites even when they are kept from before, so a
            // null sprite hides its image.
            imageFull_.enabled = imageFull_.sprite != null;  
            imageHalf_.enabled = imageHalf_.sprite != null;
            titleText_.text = target_.Title;
            
            // fungus dialog makes me sad, so lots of trickery here
            descriptionTextRight_.text = string.Empty;
            descriptionRightObject_.SetActive(true);
            descriptionMiddleObject_.SetActive(false);
            writer.TargetTextObject = descriptionTextRight_.gameObject;
            // The last argument runs FadeInChoices when writing completes, so the choices appear
            // only after the text is written.
            StartCoroutine(writer.Write(descriptiontext, true, false, true, false, null,
                () => { FadeInChoices( target_ ); } ));
            
        }

        private void ClearButtons() {
            m_buttonCount = 0;
            // Every child of ButtonContainer must carry a SimpleButton. Listeners are removed so
            // that a reused button cannot also fire an earlier encounter's option.
            for( int i = 0; i < ButtonContainer.transform.childCount; ++i ) {
                var button = ButtonContainer.transform.GetChild( i ).gameObject.GetComponent<SimpleButton>();
                button.ClickHandler.ClearListeners();
                button.gameObject.SetActive( false );
            }
        }

        private string resolveDescriptionText( NarrativeData target_ ) {
            log( "Resolve Description for " + target_.Id );
            var ret = target_.baseDescription;

            // Within each alternate, conditions are tried in order, and the first one that passes
            // adds the alternate's text, tagged with that condition's name, and ends the search.
            // For example, base text A with a passing Brave alternate B gives A, a blank line,
            // then [Brave] B.
            foreach( var alt in target_.alternateDescriptions ) {
                foreach( var cond in alt.conditions){
                    if (NarrativeManager.CheckPlayerCondition(cond))                {
                 
                        // match
                        log("Pass Condition: " + cond.name);
                        var addition = "\n\n[" +cond.name + "] "+ alt.description;

                        if (alt.replace)
                        {
                            ret = addition;
                        }
                        else
                        {
                            ret = ret + addition;
                        }

                        if (alt.altReward != null)
                        {
                            // Rewards of passing alternates are parsed here, when the text is
                            // built, before any option is picked.
                            alt.altReward.ParseReward();
                        }
                        break;
                    }
                    else
                    {
                        log("Fail Condition: " + cond.name);
                    }
                }
            }

            // The closing text follows a blank line and is skipped when null or empty.
            if( target_.postDescription != null && target_.postDescription != string.Empty) {
                ret = ret + "\n\n" + target_.postDescription;
            }

            System.Func<string, string> Proper = (x) =>
            {
                // Capitalises the first character, so her becomes Her. Null or empty gives null,
                // and Replace with null removes the placeholder.
                if (string.IsNullOrEmpty(x)) return null;
                return x[0].ToString().ToUpper() + x.Substring(1, x.Length - 1);
            };

            // When no player is created, the placeholders stay in the text as written.
            if (Game.Instance.Player.IsCreated)
            {
                ret = ret.Replace("$name", Game.Instance.Player.HumanEntity.Name);
                // $Xer must be replaced before $Xe, which is its prefix: with she, replacing $Xe
                // first would turn $Xer into Sher. The same holds for $xer and $xe.
                ret = ret.Replace("$Xer", Proper(Game.Instance.Player.HumanEntity.Pronoun.hisher));
                ret = ret.Replace("$xer", Game.Instance.Player.HumanEntity.Pronoun.hisher);
                ret = ret.Replace("$Xe", Proper(Game.Instance.Player.HumanEntity.Pronoun.heshe));
                ret = ret.Replace("$xe", Game.Instance.Player.HumanEntity.Pronoun.heshe);
                ret = ret.Replace("$Xim", Proper(Game.Instance.Player.HumanEntity.Pronoun.himher));
                ret = ret.Replace("$xim", Game.Instance.Player.HumanEntity.Pronoun.himher);
            }
            
            return ret;
        }
        #endregion

        public void FadeInChoices(NarrativeData target_)
        {

         
            foreach( NarrativeData.Option option in target_.encounterOptions) {
                // Conditional options marked visibleOnlyOnConditionPassed get one button if any
                // condition passes and none otherwise; every other option gets a button whatever
                // its conditions give.
                if(option.successConditionList.Length > 0 && option.visibleOnlyOnConditionPassed ) {
                log( "Option " + option.name + " has " + option.successConditionList.Length + " conditions: " ); 
                    foreach ( var condition in option.successConditionList) {
                        if (NarrativeManager.CheckPlayerCondition(condition))
                        {
                            // Captures this iteration's option, so each button resolves its own
                            // choice.
                            void Handler() {
                                resolveNarrativeOption(option);
                            }

                            AddButton(option.ButtonString)
                                .ClickHandler.AddListener(Handler);
                            break;
                        }
                    }
                } else {
                    log( "Handle option without conditions");
                    AddButton(option.ButtonString)
                        .ClickHandler.AddListener(() => resolveNarrativeOption(option));
                }
                
            }
            writer.Stop();
            
        }

        #region Buttons

        private SimpleButton AddButton(string name) {
            log( "Add Button: " + name + " Count: " + m_buttonCount + " Existiing: "+ ButtonContainer.transform.childCount );
            GameObject button;
            // Reuses children by position before making new ones. With three children and two in
            // use, the third is reactivated; with all three in use, the prefab is instantiated.
            if( ButtonContainer.transform.childCount <= m_buttonCount ) {
                button = Instantiate( NarrativeOptionButtonPrefab, ButtonContainer.transform );
            } else {
                button = ButtonContainer.transform.GetChild( m_buttonCount ).gameObject;
                button.SetActive( true );
            }
            ++m_buttonCount;
            // The prefab needs a TextMeshProUGUI on itself or a child, and a SimpleButton on its
            // root.
            TextMeshProUGUI text = button.GetComponentInChildren<TextMeshProUGUI>();
            text.text = name;
            return button.GetComponent<SimpleButton>();
        }
        #endregion
        
        private void resolveNarrativeOption(NarrativeData.Option option)
        {
            NarrativeManager.instance_.ResolveNarrativeOption(option);
            return;
        }

        #region Button events
        public void Cancel() {
            // onClickCancel fires before the finish steps and onEncounterFinished.
            onClickCancel.Invoke();
            EncounterFinished();
        }
        #endregion

        public void EncounterFinished()
        {
            onEncounterFinished.Invoke();
            SetActive(false);
            // With narrativeData cleared, a later Init() without an argument finds no data and
            // hides the panel again.
            NarrativeManager.instance_.narrativeData = null;
            narrativeData = null;
            GeneralInput.InputMode = GeneralInput.Mode.Game;
            // The UI that a full-screen encounter hid comes back, whatever scene comes next.
            GeneralInput.ShowUI(true);
        }
        
        #region Canvas

        /// <summary>
        /// Defaults to hiding, so SetActive() with no argument hides this panel, unlike
        /// FullScreenNarrativePanel, where it shows.
        /// </summary>
        public void SetActive(bool active = false)
        {
            
           
            // use a flat set
            if (!active) {  
                canvasGroup_.alpha = 0;
                canvasGroup_.interactable = false;
                canvasGroup_.blocksRaycasts = false;
            } else {
                canvasGroup_.alpha = 1;
                canvasGroup_.interactable = true;
                canvasGroup_.blocksRaycasts = true;
            }

        }
        #endregion
    }
}
