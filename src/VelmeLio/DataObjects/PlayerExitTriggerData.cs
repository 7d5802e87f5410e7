/*
 * Handles the player reaching a level exit. With no LevelParameters it clears the level and
 * switches to the worldmap scene. Otherwise it rebuilds the current Level from the new parameters,
 * places the player on a spawn, and restarts turns from a delayed call.
 */
using CalviLix.Util;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.Scripts;

using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using static CalviLix.Util.ULog;

namespace VelmeLio.DataObjects
{
	[CreateAssetMenu(fileName = "PlyerExitTrigger", menuName = "VelmeLio/Triggers/PlayerExitTrigger")]
	public class PlayerExitTriggerData : TriggerData
	{
		public LevelParameters LevelParameters;
		protected override void handle(Cell originCell)
		{
			if (LevelParameters == null)
			{
				Level.Instance.Clear();
				Game.Instance.SetMainScene("worldmap");
			}
			else
			{
				// Any exception during the reload is only logged, so the handler returns with the
				// level in whatever state it reached.
				try
				{
					// The order matters: clear, assign the parameters, then draw, so the spawn
					// exists before the player is moved.
					Level.Instance.Clear();
					Level.Instance.Parameters = LevelParameters;
					Level.Instance.Draw();
					Level.Instance.PlayerEntity.Relocate(Level.Instance.RandomPlayerSpawn, Vector3.forward, true);
					TurnDirector.Instance.RegisterActor(Level.Instance.PlayerEntity.Actor);
					(Level.Instance.PlayerEntity.Actor.Controller as VelmeLio.ExplorationGame.Controller.PlayerController).Reset(Level.Instance.PlayerEntity.PositionCell);

					ClayCamera.Instance.FollowTarget.enabled = true;
					log("Level Load completed");
					// Input is set to None here, and TurnDirector.Begin runs only in the deferred
					// callback.
					GeneralInput.InputMode = GeneralInput.Mode.None;
					UnityWait.Wait(() => {
						TurnDirector.Begin();
					}, 1);
				}
				catch(Exception e){
					Debug.LogError(e);
				}
			}
		}

		private void log(string s, Verbose v = Verbose.Debug)
		{

			ULog.Log(s, v, "PlayerExitTrigger");
		}

	}
}
