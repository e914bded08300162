/*
 * A one-tick pull skill. On entry it plays a sound and holsters the gun, and on the authority it
 * spawns a burst of blast effects ahead of the aim origin. On the first fixed tick, the authority
 * sends the aim ray's origin and direction to the server in a pull request and returns to the main
 * state. Exiting puts the gun back in its run pose.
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

namespace WispMod.SkillStates.Wisp
{
    internal class PullState : BaseSkillState
    {
        public GameObject blastEffectPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/effects/SonicBoomEffect");
        private WispMod.Modules.Survivors.WispController wispCon;

        public override void OnEnter()
        {
            base.OnEnter();
            this.wispCon = base.gameObject.GetComponent<WispMod.Modules.Survivors.WispController>();
            AkSoundEngine.PostEvent(1908999728, base.gameObject);
            if (wispCon)
            {
                wispCon.SetNewTransitionTarget(WispController.GunState.HOLSTER);
            }

            Ray ray = base.GetAimRay();
            if (base.isAuthority)
            {
                // The bound is inclusive, so eleven effects spawn, each one unit along the aim ray
                // at a tenth of the effect's scale.
                for (int i = 0; i <= 10; i++)
                {
                    float jitterScale = 60f;
                    Quaternion rotation = Util.QuaternionSafeLookRotation(base.characterDirection.forward.normalized);
                    float jitterRange = 0.01f;
                    // The quaternion's x and y components each get a random offset of up to 0.01 ×
                    // 60 = 0.6 either way, added to the components directly, which scatters the
                    // copies.
                    rotation.x += UnityEngine.Random.Range(-jitterRange, jitterRange) * jitterScale;
                    rotation.y += Random.Range(-jitterRange, jitterRange) * jitterScale;

                    // The final false means this call does not send the effect over the network.
                    EffectManager.SpawnEffect(this.blastEffectPrefab, new EffectData
                    {
                        origin = ray.origin + ray.direction,
                        scale = 0.10f,
                        rotation = rotation
                    }, false);
                }
            }

        }

        public override void OnExit()
        {
            base.OnExit();
            wispCon.SetNewTransitionTarget(WispController.GunState.RUN);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.isAuthority)
            {
                PerformPullNetworkRequest pullRequest = new PerformPullNetworkRequest(base.characterBody.masterObjectId, base.GetAimRay().origin, base.GetAimRay().direction);
                pullRequest.Send(R2API.Networking.NetworkDestination.Server);
                this.outer.SetNextStateToMain();
            }

        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
