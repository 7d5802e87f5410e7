/*
 * Routes combat log text to the HeadsUp display, replacing or appending as the log reports, and
 * announces developer mode changes there.
 */
using UnityEngine;
using VelmeLio;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    public class CombatLogInit : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            // The first callback receives replacement text and the second receives appended text.
            CombatLog.Instance.AddTextChangeListener((s) => { onTextReplace(s); }, (s) => { onTextAdd(s); });
            Game.OnDeveloperModeChanged += Game_OnDeveloperModeChanged;
        }

        private void Game_OnDeveloperModeChanged(bool state)
        {
            // Written without clearing or a line break, so "Enabled" or "Disabled" follows on the
            // same line.
            HeadsUp.Write(new ColorizedString("Developer mode ", new Color(0.9f, 0.1f, 0.9f)).ToColorRichText(), clear: false, enter: false);
            if (state)
            {
                HeadsUp.Write(new ColorizedString("Enabled", Color.blue).ToColorRichText());
            }
            else
            {
                HeadsUp.Write(new ColorizedString("Disabled", Color.red).ToColorRichText());
            }
        }

        private void onTextAdd(string text)
        {
            HeadsUp.Write(text, false);
        }

        private void onTextReplace(string text)
        {
            HeadsUp.WriteClear(text);
        }
    }
}
