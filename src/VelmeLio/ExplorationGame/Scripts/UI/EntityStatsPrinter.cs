/*
 * Builds hover info text for the actor on this object: name id, condition as a percentage, action
 * time, characteristics and afflictions. A coroutine refreshes the text every quarter second. When
 * the entity dies, the periodic refresh stops, one final refresh captures the death state, and a
 * kill achievement is counted unless the dead entity is the player's.
 */
using VelmeLio.Entity;
using VelmeLio.ExplorationGame.Scripts.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    public class EntityStatsPrinter : MouseOverTextInfoPrinter
    {
        private Actor m_actor;
        private string print;

        protected override void Start()
        {
            m_actor = GetComponent<Actor>();
            base.Start();
            if (m_actor != null)
            {
                StartCoroutine(Refresh(0.25f));

                m_actor.Entity.OnEntityDeath += (e, a) =>
                {
                    // Stops every coroutine on this component, including Refresh, so the text
                    // stays at the state reached at death.
                    StopAllCoroutines();
                    RefreshString();
                    if (e != Game.Instance.Player.HumanEntity) AchievementManager.Instance.Update(Achievement.Type.KILL);
                };
            }
            else
            {
                Debug.LogError("Actor null for Entity Stats printer");
            }
        }

        protected IEnumerator Refresh(float interval)
        {
            while (true)
            {
                RefreshString();
                yield return new WaitForSeconds(interval);
            }
        }


        protected override void RefreshString()
        {
            if (m_actor != null)
            {
                print = m_actor.Entity.NameId;
                // "P0" formats the fraction as a percentage with no decimals, so 0.75 shows as 75
                // percent.
                print += ("\nCondition: " + m_actor.Entity.Condition.ToString("P0"));
                print += ("\nActionTime: " + m_actor.ActionTime);
                print += "\n" + m_actor.Entity.Characteristics.ToRichTextString();
                var afflictionColor = new Color(1, 0.2f, 0.2f);
                print += new ColorizedString( "\nAFFLICTIONS", afflictionColor).ToColorRichText();
                foreach (string s in m_actor.Entity.GetAfflictionStringList())
                {
                    print += "\n" + s;
                }
                Text.text = print;
            }
        }

    }
}
