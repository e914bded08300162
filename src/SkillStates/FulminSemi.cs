/*
 * Fires one spread of pellets each time the state runs, following the same flow as FulminAuto but
 * with a longer base duration, a larger recoil gesture and its own sound. OnEnter scales the
 * duration by attack speed and switches the WispController into its SHOOT pose. FixedUpdate calls
 * Fire at a fifth of the duration, and the authority returns to main at the end. Only the
 * authority fires the pellets, which split the total damage evenly and lose none over distance.
 */
using EntityStates;
using UnityEngine;
using RoR2;
using R2API;
using UnityEngine.Networking;
using WispMod.Modules;
using WispMod.Modules.Networking;
using R2API.Networking;
using WispMod.Modules.Survivors;
using Image = UnityEngine.UI.Image;
using EmotesAPI;

namespace WispMod.SkillStates
{
    public class FulminSemi : BaseSkillState
    {
        public static float damageCoefficient = StaticValues.fulminSemiDamageCoefficient;
        public static float procCoefficient = StaticValues.fulminSemiProcCoefficient;
        /// <summary>
        /// At attack speed 1 the state lasts 0.5 s and fires at 0.1 s; at 2 it lasts 0.25 s and
        /// fires at 0.05 s.
        /// </summary>
        public static float baseDuration = 0.5f;
        public static float force = 100f;
        public static float recoil = StaticValues.fulminSemiRecoil;
        public static float range = StaticValues.fulminSemiRange;

        private float duration;
        private float fireTime;
        /// <summary>
        /// Guards against a second volley, since FixedUpdate keeps calling Fire after the fire
        /// time.
        /// </summary>
        private bool hasFired;
        private string muzzleString;
        private WispController wispCon;

        public override void OnEnter()
        {
            base.OnEnter();
            this.duration = baseDuration / this.attackSpeedStat;
            this.fireTime = 0.2f * this.duration;
            base.characterBody.SetAimTimer(2f);
            this.muzzleString = "Muzzle";

            PlayCrossfade("Gesture, Override", "ShootLargeRecoil", "ShootGun.playbackRate", duration, duration / 3f);

            // Used here and in OnExit without a check, so the body must carry a WispController.
            this.wispCon = base.gameObject.GetComponent<WispController>();
            this.wispCon.firedRecently = true;
            this.wispCon.stopwatch = 0f;
            this.wispCon.resetToRunStopwatch = 0f;
            this.wispCon.gunHoldStateTime = 0f;
            this.wispCon.gunTransitionTime = 0f;
            this.wispCon.SetNewTransitionTarget(WispController.GunState.SHOOT);
        }

        public override void OnExit()
        {
            base.OnExit();
            this.wispCon.gunHoldStateTime = 0.15f;
            this.wispCon.gunTransitionTime = 0.1f;
        }

        private void Fire()
        {
            if (!this.hasFired)
            {
                this.hasFired = true;
                base.characterBody.AddSpreadBloom(1.5f);
                EffectManager.SimpleMuzzleFlash(EntityStates.Commando.CommandoWeapon.FirePistol2.muzzleEffectPrefab, base.gameObject, this.muzzleString, false);
                AkSoundEngine.StopPlayingID(3828622232u);
                AkSoundEngine.PostEvent(51683977u, base.gameObject);

                if (base.isAuthority)
                {
                    Ray aimRay = base.GetAimRay();

                    // Vertical kick falls between -1 and -2 times recoil, horizontal between -0.5
                    // and 0.5 times.
                    base.AddRecoil(-1f * recoil, -2f * recoil, -0.5f * recoil, 0.5f * recoil);

                    new BulletAttack
                    {
                        // Total damage is divided across the pellets: with a coefficient of 4 and
                        // 8 pellets, each would deal 0.5 × damageStat, and the full amount lands
                        // only if every pellet hits.
                        bulletCount = StaticValues.fulminSemiBulletCount,
                        aimVector = aimRay.direction,
                        origin = aimRay.origin,
                        damage = FulminSemi.damageCoefficient * this.damageStat / StaticValues.fulminSemiBulletCount,
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = DamageType.Generic,
                        falloffModel = BulletAttack.FalloffModel.None,
                        maxDistance = FulminSemi.range,
                        force = FulminSemi.force,
                        hitMask = LayerIndex.CommonMasks.bullet,
                        minSpread = 1f,
                        maxSpread = 2f,
                        isCrit = base.RollCrit(),
                        owner = base.gameObject,
                        muzzleName = this.muzzleString,
                        smartCollision = false,
                        procChainMask = default(ProcChainMask),
                        procCoefficient = FulminSemi.procCoefficient,
                        radius = 0.25f,
                        sniper = false,
                        stopperMask = LayerIndex.world.collisionMask,
                        weapon = null,
                        tracerEffectPrefab = Assets.tracerEffectPrefab,
                        spreadPitchScale = 1f,
                        spreadYawScale = 1f,
                        queryTriggerInteraction = QueryTriggerInteraction.UseGlobal,
                        hitEffectPrefab = EntityStates.Commando.CommandoWeapon.FirePistol2.hitEffectPrefab,
                    }.Fire();
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Fire runs before the exit check so a volley is not lost when duration is shorter
            // than one tick.
            if (base.fixedAge >= this.fireTime)
            {
                this.Fire();
            }
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
            }
        }


        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
