/*
 * Either places a vitality mote or switches the secondary slot to hastemoteSkillDef, depending on
 * whether the secondary key is still held 0.2 s after entry. On a hold the authority plays the
 * placement animation and holsters the gun; after the attack-speed-scaled animation time it spawns
 * the mote and returns to main. On a tap it sets secondaryDef as a Loadout-priority override on
 * the secondary and adds a stock back. HasteMote's tap removes that same override through this
 * class's secondaryDef.
 */
using EntityStates;
using UnityEngine;
using RoR2;
using RoR2.Skills;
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
    public class VitalityMote : BaseSkillState
    {
        public static float baseDuration = 0.3f;
        /// <summary>
        /// A static initializer, so the skill def is read once when this type is first initialized
        /// and not again.
        /// </summary>
        public static SkillDef secondaryDef = WispMod.Modules.Survivors.Wisp.hastemoteSkillDef;
        /// <summary>
        /// Shorter than baseDuration, so the hold-or-tap decision is made before the 0.3 s exit.
        /// </summary>
        private float tapduration = 0.2f;
        private float moteAnimBaseDuration = 0.9f;
        public float radius = StaticValues.moteRadius;

        private float moteAnimDuration;
        private bool hasActivated;
        private bool hasSpawned;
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

            // Runs only on the authority, where hasSpawned is set; time counts from entry, so at
            // attack speed 2 the mote spawns at 0.45 s, 0.25 s after the decision.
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
                        AkSoundEngine.PostEvent(1744278690u, base.gameObject);
                        hasSpawned = true;
                        PlayAnimation("FullBody, Override", "PlaceMote", "ShootGun.playbackRate", moteAnimDuration);

                        if (this.wispcon)
                        {
                            this.wispcon.SetNewTransitionTarget(WispController.GunState.HOLSTER);
                        }
                    }
                    else
                    {
                        base.skillLocator.secondary.SetSkillOverride(base.skillLocator.secondary, secondaryDef, GenericSkill.SkillOverridePriority.Loadout);
                        base.skillLocator.secondary.AddOneStock();
                    }
                }
            }
        }

        public void SpawnMote()
        {
            // Shares the static count and limit with HasteMote; once the limit is reached, a hold
            // still plays the sound and animation but no mote or effect is made.
            if (WispController.currentnumberofmotes < WispController.maxnumberofmotes)
            {
                WispController.currentnumberofmotes += 1;
                // Passes true where HasteMote passes false.
                new ClientMoteSpawnNetworkRequest(base.characterBody.masterObjectId, true, base.transform.position, wispcon.backupaddition, moteAnimDuration).Send(NetworkDestination.Clients);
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
