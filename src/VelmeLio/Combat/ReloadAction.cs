/*
 * Action that only logs the ability's preparation text, with %a replaced by the actor's name and
 * %t by the ability's short description, then reports itself complete in the same call.
 */
using VelmeLio;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Controller;
using VelmeLio.ExplorationGame.Scripts;
using UnityEngine;

namespace VelmeLio.Combat
{
   public class ReloadAction : ExecutableAction
   {
      private Actor m_actor;
      private CombatAbilityData m_ability;
      public ReloadAction(Actor actor, CombatAbilityData ability)
      {
         m_actor = actor;
         m_ability = ability;
      }

      public override void Execute()
      {
         string actionDesc = m_ability.prepareActionDescription;
         actionDesc = actionDesc.Replace("%a", m_actor.name);
         actionDesc = actionDesc.Replace("%t", m_ability.ShortDesc);
         CombatLog.Log(actionDesc, "n");
         complete();
      }
   }
}
