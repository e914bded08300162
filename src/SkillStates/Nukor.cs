/*
 * Fires one short hitscan shot per run of the state and lets a hit ricochet to further targets.
 * OnEnter picks the running or standing shoot gesture from the animator's isMoving flag, sends the
 * beam-on request and start sound only while the controller's isShootingNukor flag is false, and
 * resets the controller's shot timers for its SHOOT pose. At a fifth of the duration, Fire builds
 * the bullet with callbacks that record any body hit. If one was struck, a RicochetOrb starts from
 * the hit point at half the bullet's damage. Whenever the authority sees the primary key up,
 * FixedUpdate and OnExit send the beam-off request.
 */
using EntityStates;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RoR2;
using RoR2.Orbs;
using R2API;
using UnityEngine.Networking;
using WispMod.Modules;
using WispMod.Modules.Networking;
using R2API.Networking;
using R2API.Networking.Interfaces;
using WispMod.Modules.Survivors;
using Image = UnityEngine.UI.Image;
using EmotesAPI;
using WispMod.Modules.Networking.Nukor;
using WispMod.SkillStates.Orbs;

namespace WispMod.SkillStates
{
    public class Nukor : BaseSkillState
    {
        public static float damageCoefficient = StaticValues.nukorAutoDamageCoefficient;
        public static float procCoefficient = StaticValues.nukorAutoProcCoefficient;
        /// <summary>
        /// At attack speed 1 the state lasts 0.05 s and fires at 0.01 s; both shrink as attack
        /// speed rises.
        /// </summary>
        public static float baseDuration = 0.05f;
        public static float force = 0f;
        public static float recoil = StaticValues.nukorAutoRecoil;
        public static float range = StaticValues.nukorAutoRange;
        public static bool resetBouncedObjects = true;

        private float duration;
        private float fireTime;
        private bool hasFired;
        private string muzzleString;
        private WispController wispCon;
        /// <summary>
        /// Written by the hit callback and read after bulletAttack.Fire returns to seed the
        /// ricochet.
        /// </summary>
        private HealthComponent hitHealthComponent;
        public Animator anim;

        public override void OnEnter()
        {
            base.OnEnter();
            this.wispCon = base.gameObject.GetComponent<WispController>();
            this.duration = baseDuration / this.attackSpeedStat;
            this.fireTime = 0.2f * this.duration;
            base.characterBody.SetAimTimer(2f);
            this.muzzleString = "NukorMuzzle";
            // The animator is used without a check, so the model must have an Animator.
            this.anim = base.GetModelAnimator();
            if(this.anim.GetBool("isMoving"))
            {
                PlayCrossfade("Gesture, Override", "RunNukorShoot", "ShootGun.playbackRate", duration, duration / 3f);

            }
            else
            {
                PlayCrossfade("Gesture, Override", "NukorShoot", "ShootGun.playbackRate", duration, duration / 3f);

            }
            // Skipping the request while the flag is true means the on effect and start sound are
            // not repeated while it stays set.
            if(!this.wispCon.isShootingNukor)
            {
                new NukorEffectOnNetworkRequest(base.characterBody.masterObjectId).Send(NetworkDestination.Clients);
                AkSoundEngine.PostEvent(4290280854u, base.gameObject);

            }

             this.wispCon.firedRecently = true;
             this.wispCon.stopwatch = 0f;
             this.wispCon.resetToRunStopwatch = 0f;
             this.wispCon.gunHoldStateTime = 0f;
             this.wispCon.gunTransitionTime = 0f;
             this.wispCon.SetNewTransitionTarget(WispController.GunState.SHOOT);
            
        }

        public override void OnExit()
        {
            // OnExit repeats the key check from FixedUpdate, so releasing the key on the last tick
            // still sends the off request.
            if(base.isAuthority && !base.inputBank.skill1.down)
            {
                new NukorEffectOffNetworkRequest(base.characterBody.masterObjectId).Send(NetworkDestination.Clients);
            }
            base.OnExit();
            this.wispCon.gunHoldStateTime = 0.15f;
            this.wispCon.gunTransitionTime = 0.1f;
        }

        private void Fire()
        {
            if (!this.hasFired)
            {
                this.hasFired = true;
                
                // These locals are captured by the hit callback and checked right after Fire, so
                // they reflect only this one shot.
                bool hasHit = false;
                Vector3 hitPoint = Vector3.zero;
                float hitDistance = 0f;
                Ray aimRay = base.GetAimRay();
                BulletAttack bulletAttack = new BulletAttack
                {
                    bulletCount = 1,
                    aimVector = aimRay.direction,
                    origin = aimRay.origin,
                    damage = Nukor.damageCoefficient * this.damageStat,
                    damageColorIndex = DamageColorIndex.Default,
                    damageType = DamageType.Generic,
                    falloffModel = BulletAttack.FalloffModel.DefaultBullet,
                    maxDistance = Nukor.range,
                    force = Nukor.force,
                    hitMask = LayerIndex.CommonMasks.bullet,
                    minSpread = 0f,
                    maxSpread = 0f,
                    isCrit = base.RollCrit(),
                    owner = base.gameObject,
                    muzzleName = this.muzzleString,
                    smartCollision = false,
                    procChainMask = default(ProcChainMask),
                    procCoefficient = Nukor.procCoefficient,
                    radius = 0.25f,
                    sniper = false,
                    stopperMask = LayerIndex.CommonMasks.bullet,
                    weapon = null,
                    spreadPitchScale = 0f,
                    spreadYawScale = 0f,
                    queryTriggerInteraction = QueryTriggerInteraction.UseGlobal,
                    hitEffectPrefab = EntityStates.Commando.CommandoWeapon.FirePistol2.hitEffectPrefab,
                };

                //we need to create this lambda aka anonymous function here because we have to override the hitCallback delegate with a specific call, so we create a method in an anonymous way for the usage of just once, which is here when the hitCallback is invoked with our method logic inserted
                bulletAttack.hitCallback = delegate (BulletAttack bulletAttackRef, ref BulletAttack.BulletHit hitInfo)
                {
                    // The standard hit handling still runs and its result is returned unchanged;
                    // the extra code only records the hit.
                    bool result = BulletAttack.defaultHitCallback(bulletAttackRef, ref hitInfo);
                    // Only hits on a hurtbox count, so striking world geometry leaves hasHit false
                    // and no ricochet follows.
                    if (hitInfo.hitHurtBox)
                    {
                        hasHit = true;
                        hitPoint = hitInfo.point;
                        hitDistance = hitInfo.distance;
                        this.hitHealthComponent = hitInfo.hitHurtBox.healthComponent;
                    }
                    return result;
                };

                bulletAttack.filterCallback = delegate (BulletAttack bulletAttackRef, ref BulletAttack.BulletHit info)
                {
                    // Drops any hit whose entity is the bullet's owner, then defers to the default
                    // filter.
                    return (!info.entityObject || info.entityObject != bulletAttack.owner) && BulletAttack.defaultFilterCallback(bulletAttackRef, ref info);
                };

                // Only the authority fires, so other peers running this state add no second shot
                // and no second ricochet.
                if (base.isAuthority)
                {
                    bulletAttack.Fire();
                }
                if (hasHit)
                {
                    if (this.hitHealthComponent)
                    {
                        RicochetOrb ricochetOrb = new RicochetOrb();
                        ricochetOrb.bouncesRemaining = 5;
                        ricochetOrb.resetBouncedObjects = Nukor.resetBouncedObjects;
                        // Half the bullet's damage: damageStat 12 with a coefficient of 1 gives a
                        // 12 bullet and a 6 orb; crit is rolled again, apart from the bullet's
                        // roll.
                        ricochetOrb.damageValue = bulletAttack.damage / 2f;
                        ricochetOrb.isCrit = base.RollCrit();
                        ricochetOrb.teamIndex = TeamComponent.GetObjectTeam(base.gameObject);
                        ricochetOrb.damageType = bulletAttack.damageType;
                        ricochetOrb.attacker = base.gameObject;
                        ricochetOrb.attackerBody = base.characterBody;
                        ricochetOrb.procCoefficient = bulletAttack.procCoefficient;
                        ricochetOrb.duration = 0.2f;
                        ricochetOrb.bouncedObjects = new List<HealthComponent>();
                        // Range is at least 30, or the shot's own distance if longer: a hit at 45
                        // units gives 45, one at 10 gives 30.
                        ricochetOrb.range = Mathf.Max(30f, hitDistance);
                        ricochetOrb.tracerEffectPrefab = Assets.NukorBeamNoLoop;
                        ricochetOrb.hitEffectPrefab = EntityStates.Commando.CommandoWeapon.FireBarrage.hitEffectPrefab;
                        ricochetOrb.origin = hitPoint;
                        // The body already struck is put in bouncedObjects before PickNextTarget
                        // is asked for a target from the hit point.
                        ricochetOrb.bouncedObjects.Add(this.hitHealthComponent);
                        HurtBox hurtBox = ricochetOrb.PickNextTarget(hitPoint);
                        // With no next target the orb is dropped and the shot does not bounce.
                        if (hurtBox)
                        {
                            ricochetOrb.target = hurtBox;
                            OrbManager.instance.AddOrb(ricochetOrb);
                        }
                    }
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Fire is called before the exit check so the shot is not lost when duration is under
            // one tick.
            if (base.fixedAge >= this.fireTime)
            {
                this.Fire();
            }
            // Sent on every tick the authority sees the primary up, not once.
            if (base.isAuthority && !base.inputBank.skill1.down)
            {
                new NukorEffectOffNetworkRequest(base.characterBody.masterObjectId).Send(NetworkDestination.Clients);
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
