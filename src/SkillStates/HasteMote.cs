/*
 * Either places a haste mote or undoes the secondary override, depending on whether the secondary
 * key is still held 0.2 s after entry. On a hold the authority starts the placement animation and
 * holsters the gun; once the attack-speed-scaled animation time has passed, SpawnMote runs and the
 * state returns to main. On a tap it removes VitalityMote's override from the secondary and adds a
 * stock back. Without a placement the authority leaves at 0.3 s, and SpawnMote shares the static
 * mote count and limit with VitalityMote.
 */
using EntityStates;
using UnityEngine;
using RoR2;
using R2API;
using UnityEngine.Networking;
using WispMod.Modules.Networking;
using R2API.Networking;
using R2API.Networking.Interfaces;
using WispMod.Modules.Survivors;
using Image = UnityEngine.UI.Image;
using EmotesAPI;
using RoR2.Orbs;
using WispMod.SkillStates.Orbs;
using UnityEngine.AddressableAssets;
using WispMod.Modules;

namespace WispMod.SkillStates
{
    public class HasteMote : BaseSkillState
    {
        public static float baseDuration = 0.3f;
        /// <summary>
        /// Shorter than baseDuration, so the hold-or-tap decision is made before the 0.3 s exit.
        /// </summary>
        private float tapduration = 0.2f;
        public static float radius = StaticValues.moteRadius;

        private float moteAnimDuration;
        private float moteAnimBaseDuration = 0.9f;
        private bool hasActivated;
        private bool hasSpawned;
        /// <summary>
        /// One unit out along the aim ray at entry; the spawn effect appears here.
        /// </summary>
        public Vector3 thespot;
        private GameObject explosionPrefab = RoR2.LegacyResourcesAPI.Load<GameObject>("Prefabs/effects/MageLightningBombExplosion");
        public MoteController motecon;
        public WispController wispcon;

        public override void OnEnter()
        {
            base.OnEnter();
            this.moteAnimDuration = moteAnimBaseDuration / this.attackSpeedStat;
            this.hasActivated = false;
            this.hasSpawned = false;

            Ray aimRay = base.GetAimRay();
            thespot = aimRay.origin + aimRay.direction * 1f;
            this.wispcon = base.GetComponent<WispController>();
        }

        public override void OnExit()
        {
            base.OnExit();
            this.wispcon.SetNewTransitionTarget(WispController.GunState.RUN);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (base.fixedAge >= baseDuration && base.isAuthority && !this.hasSpawned)
            {
                this.outer.SetNextStateToMain();
            }

            // hasSpawned is only set on the authority, so this runs there only. The time counts
            // from entry, not from the decision: at attack speed 1 the mote comes at 0.9 s, while
            // at 5 moteAnimDuration is 0.18 s, so it comes on the first tick after the decision.
            if (hasSpawned && base.fixedAge >= moteAnimDuration)
            {
                    SpawnMote();
                    this.outer.SetNextStateToMain();
            }

            if (this.fixedAge >= this.tapduration && !this.hasActivated)
            {
                this.hasActivated = true;
                if (base.isAuthority)
                {
                    if (this.inputBank.skill2.down && !hasSpawned)
                    {
                        hasSpawned = true;
                        AkSoundEngine.PostEvent(2853488923u, base.gameObject);
                        PlayAnimation("FullBody, Override", "PlaceMote", "ShootGun.playbackRate", moteAnimDuration);

                        if (this.wispcon)
                        {
                            this.wispcon.SetNewTransitionTarget(WispController.GunState.HOLSTER);
                        }
                    }
                    else
                    {
                        base.skillLocator.secondary.UnsetSkillOverride(base.skillLocator.secondary, VitalityMote.secondaryDef, GenericSkill.SkillOverridePriority.Loadout);
                        base.skillLocator.secondary.AddOneStock();
                    }
                }
            }
        }

        public void SpawnMote()
        {
            // The count is static, so it is shared by every instance and both mote skills; at the
            // limit no request or effect is sent, yet the state still returns to main.
            if (WispController.currentnumberofmotes < WispController.maxnumberofmotes)
            {
                WispController.currentnumberofmotes += 1;
                // Passes false where VitalityMote passes true.
                new ClientMoteSpawnNetworkRequest(base.characterBody.masterObjectId, false, base.transform.position, wispcon.backupaddition, moteAnimDuration).Send(NetworkDestination.Clients);
                Ray aimRay = base.GetAimRay();
                EffectManager.SpawnEffect(explosionPrefab, new EffectData
                {
                    origin = thespot,
                    scale = 1f,
                    rotation = Quaternion.LookRotation(aimRay.direction),
                }, true);
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
