/*
 * Runs a short area skill whose length scales with attack speed. OnEnter holsters the gun, can
 * move the body onto the controller's targeted mote, spawns an explosion effect and, on the
 * server, puts a timed debuff on nearby Monster-team bodies. FixedUpdate fires a stun, ignite and
 * bleed blast once the fire time passes, shows a ground indicator from then on, and keeps firing
 * stun-only blasts until the authority returns to main. Update only keeps the indicator on the
 * ground, and OnExit removes it and sets the gun back to its run pose.
 */
using EntityStates;
using System;
using System.Collections.Generic;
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
    public class BreachSurgeScepter : BaseSkillState
    {
        /// <summary>
        /// Seconds this state lasts: baseDuration divided by attack speed, e.g. 2 / 1.25 = 1.6 s.
        /// </summary>
        private float duration;
        /// <summary>
        /// One value drives the blast radius, the explosion effect scale, the debuff range check
        /// and the indicator scale.
        /// </summary>
        public static float blastRadius = 30f;
        private BlastAttack blastAttack;
        /// <summary>
        /// Seconds counted toward the next repeat blast; once it reaches 0.5 after the surge it is
        /// reset to zero and a stun-only blast fires.
        /// </summary>
        public float breachage;
        private GameObject explosionPrefab = RoR2.LegacyResourcesAPI.Load<GameObject>("Prefabs/effects/MageLightningBombExplosion");
        private float baseDuration = 2f;
        private float debuffduration = StaticValues.breachSurgeDebuffDuration;
        public float breachfiretime = 0f;
        public BuffDef buffDef = Buffs.breachsurgescepterDebuff;
        /// <summary>
        /// Flags for the first volley only; FixedUpdate overwrites the shared blast's damage type
        /// with Stun1s before the repeat blasts.
        /// </summary>
        protected DamageType damageType = DamageType.Stun1s | DamageType.IgniteOnHit | DamageType.BleedOnHit;
        /// <summary>
        /// Built once in OnEnter, so the indicator is placed below that point rather than following
        /// the body.
        /// </summary>
        private Ray downRay;
        private Transform IndicatorInstance;
        public WispController wispCon;
        public bool hasSurged;
        public bool shouldTeleport;

        public override void OnEnter()
        {
            base.OnEnter();

            this.hasSurged = false;

            this.duration = this.baseDuration / this.attackSpeedStat;
            this.breachfiretime = this.duration / 3.5f;
            AkSoundEngine.PostEvent(1394878156u, base.gameObject);

            this.blastAttack = new BlastAttack();
            this.blastAttack.radius = BreachSurgeScepter.blastRadius;
            this.blastAttack.procCoefficient = 1f;
            this.blastAttack.attacker = base.gameObject;
            // Crit is rolled once here and reused by every Fire of this blast, repeats included.
            this.blastAttack.crit = Util.CheckRoll(this.characterBody.crit, this.characterBody.master);
            this.blastAttack.baseDamage = 0f;
            this.blastAttack.falloffModel = BlastAttack.FalloffModel.None;
            this.blastAttack.baseForce = 0f;
            this.blastAttack.teamIndex = TeamComponent.GetObjectTeam(this.blastAttack.attacker);
            this.blastAttack.damageType = this.damageType;
            this.blastAttack.attackerFiltering = AttackerFiltering.Default;

            PlayCrossfade("Fullbody, Override", "BreachSurge", "ShootGun.playbackRate", duration, duration / 5);

            this.wispCon = base.gameObject.GetComponent<WispController>();
            if (wispCon)
            {
                this.wispCon.SetNewTransitionTarget(WispController.GunState.HOLSTER);

                if (shouldTeleport)
                {
                    // Moving onto the targeted mote needs both the flag and a target; velocity is
                    // zeroed first so the body does not carry its old motion to the new spot.
                    if (wispCon.targettedMote)
                    {
                        base.characterMotor.velocity = Vector3.zero;
                        base.characterMotor.Motor.SetPositionAndRotation(wispCon.targettedMote.position, wispCon.targettedMote.rotation);
                    }
                }
            }

            this.downRay = new Ray
            {
                direction = Vector3.down,
                origin = transform.position,
            };

            EffectManager.SpawnEffect(explosionPrefab, new EffectData
            {
                origin = base.characterBody.corePosition,
                scale = blastRadius,
            }, true);

            if (NetworkServer.active)
            {
                float blastRadiusSqr = blastRadius * blastRadius;
                Vector3 currentPosition = this.transform.position;
                // Only the Monster team is scanned, whatever team the caster is on.
                BuffTeam(TeamComponent.GetTeamMembers(TeamIndex.Monster), blastRadiusSqr, currentPosition);
            }
        }

        /// <summary>
        /// Debuffs each listed member whose transform is within the radius; the test uses &lt;=, so
        /// with a radius of 30 a member exactly 30 units away (900 &lt;= 900) is included.
        /// </summary>
        private void BuffTeam(IEnumerable<TeamComponent> recipients, float radiusSqr, Vector3 currentPosition)
        {
            if (!NetworkServer.active)
            {
                return;
            }
            foreach (TeamComponent teamComponent in recipients)
            {
                if ((teamComponent.transform.position - currentPosition).sqrMagnitude <= radiusSqr)
                {
                    CharacterBody body = teamComponent.body;
                    if (body)
                    {
                        if (this.buffDef)
                        {
                            AkSoundEngine.PostEvent(4284703427u, body.gameObject);
                            body.AddTimedBuff(this.buffDef, this.debuffduration);
                        }
                    }
                }
            }
        }

        public override void Update()
        {
            base.Update();
            if (IndicatorInstance)
                UpdateSlamIndicator();
        }

        private void UpdateSlamIndicator()
        {
            if (!this.IndicatorInstance)
                return;
            // Looks up to 250 units down against world geometry only; on a miss the indicator
            // keeps its last position.
            float distance = 250f;
            RaycastHit raycastHit;
            if (!Physics.Raycast(this.downRay, out raycastHit, distance, LayerIndex.world.mask))
                return;
            this.IndicatorInstance.transform.position = raycastHit.point;
            this.IndicatorInstance.transform.up = raycastHit.normal;
        }

        private void CreateIndicator()
        {
            // If the prefab is missing nothing is made, and FixedUpdate retries on every later
            // tick.
            if (!EntityStates.Huntress.ArrowRain.areaIndicatorPrefab)
                return;
            this.IndicatorInstance = UnityEngine.Object.Instantiate(EntityStates.Huntress.ArrowRain.areaIndicatorPrefab).transform;
            IndicatorInstance.localScale = Vector3.one * blastRadius;
        }

        public override void OnExit()
        {
            PlayAnimation("FullBody, Override", "BufferEmpty");

            if (IndicatorInstance)
                Destroy(this.IndicatorInstance.gameObject);
            base.OnExit();
            wispCon.SetNewTransitionTarget(WispController.GunState.RUN);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // The first volley uses a strict comparison and fires the blast three times in one
            // tick; the position is set on every peer but only the authority fires.
            if (base.fixedAge > this.breachfiretime && !this.hasSurged)
            {
                hasSurged = true;
                this.blastAttack.position = base.characterBody.corePosition;
                if (base.isAuthority)
                {
                    for (int i = 0; i <= 2; i++)
                    {
                        this.blastAttack.Fire();
                    }
                }
            }

            if (base.fixedAge >= this.breachfiretime && !this.IndicatorInstance)
            {
                CreateIndicator();
            }

            // breachage grows on every tick it does not fire, even before the surge, so at attack
            // speed 1 it is already past 0.5 when the surge lands near 0.57 s and a stun-only
            // blast follows in that same tick; after that, repeats come about every half second.
            if (this.breachage >= 0.5f && base.isAuthority && this.hasSurged)
            {
                this.breachage = 0f;
                this.blastAttack.damageType = DamageType.Stun1s;
                this.blastAttack.Fire();
            }
            else
            {
                this.breachage += Time.fixedDeltaTime;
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
