/*
 * Casts the scepter form of Gloom. It plays the cast animation and sound and holsters the gun.
 * Once baseDuration divided by attack speed has passed, it asks the server to spawn gloom with the
 * flag set to true, stops the cast sound and returns to the main state. Leaving the state sets the
 * gun back to its run pose.
 */
using EntityStates;
using EntityStates.Commando.CommandoWeapon;
using RoR2;
using R2API.Networking.Interfaces;
using R2API.Networking;
using WispMod.Modules.Networking;
using WispMod;
using UnityEngine;
using WispMod.Modules.Survivors;
using UnityEngine.Networking;
using WispMod.Modules;

namespace WispMod.SkillStates.Wisp
{
    internal class GloomScepterState : BaseSkillState
    {
        public float baseDuration = StaticValues.gloomActionDelay;

        public WispMod.Modules.Survivors.WispController wispCon;

        public uint castSoundID;

        public override void OnEnter()
        {
            base.OnEnter();
            // The crossfade length is one fifth of the scaled duration: if baseDuration were 1 s
            // at attack speed 2, the cast would take 0.5 s and the crossfade 0.1 s.
            base.PlayCrossfade("Fullbody, Override", "BreachSurge", "ShootGun.playbackRate", this.baseDuration / this.attackSpeedStat, this.baseDuration / this.attackSpeedStat / 5f);
            // The playing ID is kept so this sound can be stopped when the cast completes.
            this.castSoundID = AkSoundEngine.PostEvent(2000232110, gameObject);

            wispCon = gameObject.GetComponent<WispMod.Modules.Survivors.WispController>();
            if (wispCon)
            {
                wispCon.SetNewTransitionTarget(WispController.GunState.HOLSTER);
            }
        }

        public override void OnExit()
        {
            PlayAnimation("FullBody, Override", "BufferEmpty");
            base.OnExit();
            wispCon.SetNewTransitionTarget(WispMod.Modules.Survivors.WispController.GunState.RUN);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.fixedAge >= this.baseDuration / this.attackSpeedStat)
            {
                GloomSpawnNetworkRequest gloomSpawn = new GloomSpawnNetworkRequest(base.characterBody.masterObjectId, true);
                gloomSpawn.Send(R2API.Networking.NetworkDestination.Server);

                AkSoundEngine.StopPlayingID(this.castSoundID);
                this.outer.SetNextStateToMain();
            }
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return base.GetMinimumInterruptPriority();
        }
    }
}
