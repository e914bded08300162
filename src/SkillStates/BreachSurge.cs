/*
 * Runs a timed skill state that can move the character onto a targeted mote, plays the surge
 * animation and explosion effect, and on the server gives nearby Monster-team bodies a timed
 * debuff. Once a share of the duration has passed, the authority fires a zero-damage blast that
 * carries stun, ignite and bleed. It then fires stun-only pulses about every half second until the
 * state ends. A ground indicator appears at the same moment and is placed by a downward raycast.
 * The WispController switches to the holster gun state on entry and back to run on exit.
 */
using EntityStates;
using EntityStates.Huntress;
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.Modules;
using WispMod.Modules.Survivors;

namespace WispMod.SkillStates
{
    public class BreachSurge : BaseSkillState
    {
        private GameObject explosionPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/effects/MageLightningBombExplosion");
        private float baseDuration = 2f;
        private float duration;
        private float triggerTimer;
        private float debuffduration = StaticValues.breachSurgeDebuffDuration;
        public BuffDef buffDef = Buffs.breachsurgeDebuff;
        protected DamageType damageType = DamageType.Stun1s | DamageType.IgniteOnHit | DamageType.BleedOnHit;
        public static float blastRadius = StaticValues.breachSurgeRadius;
        private RoR2.BlastAttack blastAttack;
        /// <summary>
        /// Seconds counted toward the next follow-up pulse. FixedUpdate adds to it on every tick
        /// that no pulse fires, including ticks before the surge, and each pulse resets it to zero.
        /// </summary>
        public float breachage;
        public bool hasSurged;
        public float breachfiretime;
        private Ray downRay;
        private Transform IndicatorInstance;
        private WispMod.Modules.Survivors.WispController wispCon;
        /// <summary>
        /// When true and the controller has a targeted mote, OnEnter moves the body onto that mote.
        /// </summary>
        public bool shouldTeleport;

        public override void OnEnter()
        {
            base.OnEnter();
            hasSurged = false;
            // Both timings shrink as attack speed rises. At attack speed 1 the state lasts 2 s and
            // the surge comes after about 0.57 s; at 2 it lasts 1 s and the surge comes after
            // about 0.29 s.
            duration = baseDuration / attackSpeedStat;
            breachfiretime = duration / 3.5f;
            AkSoundEngine.PostEvent(1394878156, base.gameObject);
            //sfx
            blastAttack = new RoR2.BlastAttack();
            blastAttack.radius = blastRadius;
            blastAttack.procCoefficient = 1f;
            blastAttack.attacker = base.gameObject;
            blastAttack.crit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master);
            // The blast has no base damage, so what it does on hit comes from its damage-type
            // flags.
            blastAttack.baseDamage = 0;
            blastAttack.falloffModel = RoR2.BlastAttack.FalloffModel.None;
            blastAttack.baseForce = 0f;
            blastAttack.teamIndex = TeamComponent.GetObjectTeam(blastAttack.attacker);
            blastAttack.damageType = damageType;
            blastAttack.attackerFiltering = AttackerFiltering.Default;

            wispCon = base.gameObject.GetComponent<WispMod.Modules.Survivors.WispController>();
            if (wispCon)
            {
                if (shouldTeleport)
                {
                    if (wispCon.targettedMote)
                    {
                        // Velocity is cleared so the body does not keep its old momentum after
                        // moving to the mote.
                        base.characterMotor.velocity = Vector3.zero;
                        base.characterMotor.Motor.SetPositionAndRotation(wispCon.targettedMote.position, wispCon.targettedMote.rotation);
                    }
                }
                wispCon.SetNewTransitionTarget(WispController.GunState.HOLSTER);
            }

            base.PlayCrossfade("Fullbody, Override", "BreachSurge", "ShootGun.playbackRate", this.duration, this.duration/ 5);
            
            // Built after the optional teleport and never rebuilt, so every indicator raycast
            // starts from this position.
            downRay = new Ray
            {
                direction = Vector3.down,
                origin = base.transform.position
            };


            EffectManager.SpawnEffect(explosionPrefab, new EffectData
            {
                origin = base.characterBody.corePosition,
                scale = blastRadius
            }, true);
            // Only the server applies buffs. Every Monster-team member in range gets
            // breachsurgeDebuff for 8 s, and TakeDamage doubles attacked damage on anyone holding
            // it.
            if (NetworkServer.active)
            {
                // BuffTeam gets the squared radius so it can compare squared distances without a
                // square root.
                this.BuffTeam(TeamComponent.GetTeamMembers(TeamIndex.Monster), blastRadius * blastRadius, base.transform.position);
            }
        }
        private void BuffTeam(IEnumerable<TeamComponent> recipients, float radiusSqr, Vector3 currentPosition)
        {
            if (NetworkServer.active)
            {
                foreach (TeamComponent teamComponent in recipients)
                {
                    // For example, with a radius of 10, a body 9 units away gives 81 ≤ 100 and
                    // gets the debuff, while one 11 units away gives 121 and does not.
                    if ((teamComponent.transform.position - currentPosition).sqrMagnitude <= radiusSqr)
                    {
                        CharacterBody body = teamComponent.body;
                        if (body)
                        {
                            if (buffDef)
                            {
                                AkSoundEngine.PostEvent(4284703427, teamComponent.body.gameObject);
                                body.AddTimedBuff(buffDef, debuffduration);
                            }
                        }
                    }
                }
            }
        }

        public override void Update()
        {
            base.Update();
            if (IndicatorInstance) UpdateSlamIndicator();
        }

        private void UpdateSlamIndicator()
        {
            if (IndicatorInstance)
            {
                float distance = 250f;
                RaycastHit raycastHit;
                // Only the world layer counts, up to 250 units below. If nothing is hit, the
                // indicator keeps its last placement.
                if (Physics.Raycast(this.downRay, out raycastHit, distance, LayerIndex.world.mask))
                {
                    IndicatorInstance.transform.position = raycastHit.point;
                    IndicatorInstance.transform.up = raycastHit.normal;
                }
            }
        }

        private void CreateIndicator()
        {
            if (ArrowRain.areaIndicatorPrefab)
            {
                IndicatorInstance = Object.Instantiate(ArrowRain.areaIndicatorPrefab).transform;
                IndicatorInstance.localScale = Vector3.one * blastRadius;
            }
        }

        public override void OnExit()
        {
            PlayAnimation("FullBody, Override", "BufferEmpty");
            if (IndicatorInstance) Destroy(IndicatorInstance.gameObject);
            base.OnExit();
            wispCon.SetNewTransitionTarget(WispController.GunState.RUN);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // hasSurged makes this block run once. The position is set only here, so every later
            // pulse stays centred where the surge went off.
            if (base.fixedAge > breachfiretime && !hasSurged)
            {
                hasSurged = true;                
                blastAttack.position = base.characterBody.corePosition;
                if (base.isAuthority)
                {
                    // The opening blast fires three times in the same tick.
                    for (int i = 0; i <= 2; i++)
                    {
                        blastAttack.Fire();
                    }
                }
            }

            if (base.fixedAge >= breachfiretime && !IndicatorInstance)
            {
                CreateIndicator();
            }

            // This check runs after the surge block in the same tick, and breachage keeps growing
            // before the surge. So when the surge comes after 0.5 s, as at attack speed 1, the
            // first stun pulse fires on that very tick, and more follow near 1.07 s and 1.57 s,
            // before the 2 s end.
            if (breachage >= 0.5f && base.isAuthority && hasSurged)
            {
                breachage = 0f;
                // This permanently changes the shared blast, so every pulse after the opening
                // blast only stuns.
                blastAttack.damageType = DamageType.Stun1s;
                blastAttack.Fire();
            }
            else breachage += Time.fixedDeltaTime;

            if (base.fixedAge >= duration && base.isAuthority)
            {
                // Only the authority ends the state; OnExit then restores the run gun state.
                this.outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
