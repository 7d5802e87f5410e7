/*
 * Asset holding an actor's four sound clips and playing them through the shared SoundPlayer. Each
 * Play method checks its own clip first. An unassigned clip is logged at Debug level under the
 * asset's Id, and nothing plays. Otherwise the clip goes to SoundPlayer.Instance with a fixed
 * priority.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VelmeLio;

namespace VelmeLio.DataObjects
{
    [CreateAssetMenu(fileName = "newAudioProfile", menuName = "VelmeLio/ActorAudioProfile")]
    public class ActorAudioProfile : ClayScriptableObject
    {
        public AudioClip alert;
        public AudioClip moveStep;
        public AudioClip onHitByDamage;
        public AudioClip onDie;
        
        /// <summary>
        /// Tags every message with "AAP: " plus the Id, so a missing-clip report names the asset
        /// that lacks it.
        /// </summary>
        void log(string s, CalviLix.Util.ULog.Verbose v = CalviLix.Util.ULog.Verbose.Debug)
        {
            CalviLix.Util.ULog.Log(s, v, "AAP: " + Id);
        }

        public void PlayAlert()
        {
            if (alert == null)
            {
                log("Missing Alert audio!", CalviLix.Util.ULog.Verbose.Debug);
                return;
            }
            // Priorities differ per clip: Alert and OnDie pass Queue, OnHit passes Immediate and
            // MoveStep passes Skip.
            SoundPlayer.Instance.PlayClip(alert, priority: SoundPlayer.Priority.Queue);
        }

        
        public void PlayMoveStep()
        {
            if (moveStep == null)
            {
                log("Missing MoveStep sound!", CalviLix.Util.ULog.Verbose.Debug);
                return;
            }
            SoundPlayer.Instance.PlayClip(moveStep, priority: SoundPlayer.Priority.Skip);
        }

        public void PlayOnHit()
        {
            if (onHitByDamage == null)
            {
                log("Missing HitByDamage sound!", CalviLix.Util.ULog.Verbose.Debug);
                return;

            }
            SoundPlayer.Instance.PlayClip(onHitByDamage, priority: SoundPlayer.Priority.Immediate);
        }

        
        public void PlayOnDie()
        {
            if (onDie == null)
            {
                log("Missing Death sound", CalviLix.Util.ULog.Verbose.Debug);
                return;

            }
            SoundPlayer.Instance.PlayClip(onDie, priority: SoundPlayer.Priority.Queue);
        }
    }
}
