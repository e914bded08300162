/*
 * Fires one straight hitscan shot each time the state runs. OnEnter scales a very short duration
 * by attack speed, plays the recoil gesture and resets the WispController's shot timers before
 * asking for its SHOOT pose. FixedUpdate calls Fire once a fifth of the duration has passed, and
 * the authority returns to main at the end. Every peer plays the flash, sound and spread bloom,
 * but only the authority rolls crit, adds recoil and fires the bullet; OnExit hands the controller
 * its hold and transition times.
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
    public class FulminAuto : BaseSkillState
    {
        public static float damageCoefficient = StaticValues.fulminAutoDamageCoefficient;
        public static float procCoefficient = StaticValues.fulminAutoProcCoefficient;
        /// <summary>
        /// At attack speed 1.5 the state lasts 0.111 / 1.5 = 0.074 s and fires at 0.0148 s.
        /// </summary>
        public static float baseDuration = 0.111f;
        public static float force = 50f;
        public static float recoil = StaticValues.fulminAutoRecoil;
        public static float range = StaticValues.fulminAutoRange;

        private float duration;
        private float fireTime;
        /// <summary>
        /// Keeps Fire to one shot, since FixedUpdate calls it on every tick past the fire time.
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

            PlayCrossfade("Gesture, Override", "ShootSmallRecoil", "ShootGun.playbackRate", duration, duration / 3f);

            // wispCon is used here and in OnExit without a check, so the body must carry a
            // WispController.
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
                AkSoundEngine.StopPlayingID(3828622232u);
                base.characterBody.AddSpreadBloom(1.5f);
                EffectManager.SimpleMuzzleFlash(EntityStates.Commando.CommandoWeapon.FirePistol2.muzzleEffectPrefab, base.gameObject, this.muzzleString, false);
                AkSoundEngine.PostEvent(3435608004u, base.gameObject);

                if (base.isAuthority)
                {
                    Ray aimRay = base.GetAimRay();

                    // Vertical kick falls between -1 and -2 times recoil and horizontal between
                    // -0.5 and 0.5 times, so a recoil of 2 gives -2 to -4 vertically and -1 to 1
                    // horizontally.
                    base.AddRecoil(-1f * recoil, -2f * recoil, -0.5f * recoil, 0.5f * recoil);

                    // Zero spread with zero pitch and yaw scale keeps the shot exactly on the aim
                    // ray; damage is the coefficient times damageStat, reduced over distance by
                    // DefaultBullet falloff.
                    new BulletAttack
                    {
                        bulletCount = 1,
                        aimVector = aimRay.direction,
                        origin = aimRay.origin,
                        damage = FulminAuto.damageCoefficient * this.damageStat,
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = DamageType.Generic,
                        falloffModel = BulletAttack.FalloffModel.DefaultBullet,
                        maxDistance = FulminAuto.range,
                        force = FulminAuto.force,
                        hitMask = LayerIndex.CommonMasks.bullet,
                        minSpread = 0f,
                        maxSpread = 0f,
                        isCrit = base.RollCrit(),
                        owner = base.gameObject,
                        muzzleName = this.muzzleString,
                        smartCollision = false,
                        procChainMask = default(ProcChainMask),
                        procCoefficient = FulminAuto.procCoefficient,
                        radius = 0.25f,
                        sniper = false,
                        stopperMask = LayerIndex.CommonMasks.bullet,
                        weapon = null,
                        tracerEffectPrefab = Assets.tracerEffectPrefab,
                        spreadPitchScale = 0f,
                        spreadYawScale = 0f,
                        queryTriggerInteraction = QueryTriggerInteraction.UseGlobal,
                        hitEffectPrefab = EntityStates.Commando.CommandoWeapon.FirePistol2.hitEffectPrefab,
                    }.Fire();
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Fire is checked before the exit so that, when attack speed makes duration shorter
            // than a tick, the shot still goes out on the same tick the state ends.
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
