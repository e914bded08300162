/*
 * Runs the gloom cast as a skill state. On entry it plays the cast animation scaled by attack
 * speed, starts the cast sound and asks WispController to holster the gun. After the scaled delay
 * it sends a gloom spawn request to the clients, stops the cast sound and returns to the main
 * state. On exit it sets the gun back to running.
 */
using EntityStates;
using R2API.Networking.Interfaces;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.Modules;
using WispMod.Modules.Networking;
using WispMod.Modules.Survivors;
using R2API.Networking;

namespace WispMod.SkillStates.Wisp.Gloom
{
    internal class GloomState : BaseSkillState
    {

        /// <summary>
        /// The effective delay is baseDuration divided by attackSpeedStat. For example, a delay of
        /// 1 at attack speed 2 gives 0.5 seconds and a 0.1-second crossfade.
        /// </summary>
        public float baseDuration = StaticValues.gloomActionDelay;
        public WispController wispCon;

        /// <summary>
        /// Keeps the playing ID so FixedUpdate can stop this one cast sound without affecting other
        /// sounds.
        /// </summary>
        public uint castSoundID;
        public override void OnEnter()
        {
            base.OnEnter();
            PlayCrossfade("Fullbody, Override", "BreachSurge", "ShootGun.playbackRate", baseDuration / attackSpeedStat, baseDuration / attackSpeedStat / 5);
            castSoundID = AkSoundEngine.PostEvent(2000232110, gameObject);
            wispCon = gameObject.GetComponent<WispController>();
            if (wispCon)
            {
                wispCon.SetNewTransitionTarget(WispController.GunState.HOLSTER);
            }
        }

        public override void OnExit()
        {
            PlayAnimation("FullBody, Override", "BufferEmpty");
            base.OnExit();
            wispCon.SetNewTransitionTarget(WispController.GunState.RUN);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.fixedAge >= baseDuration / attackSpeedStat)
            {
                
                // Identifies the caster to the clients by its master's network ID.
                new GloomSpawnNetworkRequest(base.characterBody.masterObjectId, false).Send(NetworkDestination.Clients); //gloom scepter = false
                AkSoundEngine.StopPlayingID(castSoundID);
                // Leaving for the main state triggers OnExit, which resets the animation layer and
                // the gun state.
                outer.SetNextStateToMain();
                
            }


        }

        /// <summary>
        /// Only states of PrioritySkill or higher can interrupt this cast.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
