/*
 * Performs the same delayed roar as Roar, but grants roarScepterBuff to nearby allies: once
 * roarActionDelay passes, the shockwave plays everywhere, and the server gathers enemies, bleeds
 * them, knocks them back and buffs the player team. WispController is cached in OnEnter to holster
 * the gun and is used again in FixedUpdate and OnExit. GetSearchTargets must run before
 * ApplyBleed, which iterates the list it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using RoR2;
using EntityStates;
using HG;
using R2API;
using WispMod.Modules.Survivors;


namespace WispMod.Modules
{
    public class RoarScepter : BaseSkillState
    {
        public WispController wispCon;
        public float stopwatch;
        private bool animationPlayed;
        private float maxWeight;
        private bool checkedWeight;
        /// <summary>
        /// Holds the search results between GetSearchTargets and ApplyBleed within the same tick;
        /// it is null before the search.
        /// </summary>
        private List<HurtBox> hurtBoxesInRange;

        public override void OnEnter()
        {
            base.OnEnter();
            stopwatch = 0f;
            animationPlayed = false;
            this.checkedWeight = false;

            AkSoundEngine.PostEvent(2110808665u, gameObject);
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
            // Counts elapsed seconds in fixed steps, so the delay does not depend on frame rate.
            stopwatch += Time.fixedDeltaTime;

            // Fires once after 0.2 s: the shockwave on every instance, the effects on the server.
            // The state change queued in the same tick, on every instance, stops them repeating.
            if (stopwatch >= StaticValues.roarActionDelay)
            {
                wispCon.roarShockwaveParticle.Play();
                if (NetworkServer.active)
                {
                    GetSearchTargets();
                    ApplyBleed();
                    SearchToForceBack();
                    // The 256 squared-distance limit means allies up to 16 units away get the
                    // scepter buff, independent of roarRadius.
                    BuffTeam(TeamComponent.GetTeamMembers(TeamIndex.Player), 256f, gameObject.transform.position, Buffs.roarScepterBuff, StaticValues.roarAttackBuffDuration);
                }
                outer.SetNextStateToMain();
            }
        }
        public void SearchToForceBack()
        {
            // A damage-free blast used only for its force: FalloffModel.None gives the full
            // roarForceBack at any distance within roarRadius, and bonusForce adds an upward push.
            BlastAttack blastAttack = new BlastAttack
            {
                damageType = DamageType.Generic,
                position = transform.position,
                attacker = base.gameObject,
                inflictor = base.gameObject,
                teamIndex = base.teamComponent.teamIndex,
                falloffModel = BlastAttack.FalloffModel.None,
                baseDamage = 0f,
                procCoefficient = 1f, // 1
                radius = StaticValues.roarRadius,
                bonusForce = Vector3.up,
                baseForce = StaticValues.roarForceBack,
                crit = false
            };
            blastAttack.Fire();

        }
        public void GetSearchTargets()
        {
            // The full 360-degree angle filter makes the search a sphere around the caster, so
            // searchDirection does not matter; line of sight is not required.
            BullseyeSearch search = new BullseyeSearch
            {
                teamMaskFilter = TeamMask.GetEnemyTeams(GetTeam()),
                filterByLoS = false,
                searchOrigin = transform.position,
                searchDirection = UnityEngine.Random.onUnitSphere,
                sortMode = BullseyeSearch.SortMode.Distance,
                maxDistanceFilter = StaticValues.roarRadius, // 16
                maxAngleFilter = 360f // 360
            };
            search.RefreshCandidates();
            search.FilterOutGameObject(base.gameObject);
            this.maxWeight = 4000;

            this.checkedWeight = true;

            // Results are ordered nearest first; ToList copies them into a new list that
            // ApplyBleed iterates.
            hurtBoxesInRange = search.GetResults().ToList();
        }
        public void ApplyBleed()
        {
            foreach (HurtBox hurtBox in this.hurtBoxesInRange)
            {
                // Skips hurt boxes that are gone or lack a health component, because the victim is
                // read through healthComponent.body.
                if (hurtBox)
                {
                    if (hurtBox.healthComponent)
                    {
                        InflictDotInfo inflictDotInfo = default(InflictDotInfo);
                        inflictDotInfo.attackerObject = base.characterBody.gameObject;
                        inflictDotInfo.victimObject = hurtBox.healthComponent.body.gameObject;
                        inflictDotInfo.duration = 5;
                        inflictDotInfo.damageMultiplier = 1f;
                        inflictDotInfo.dotIndex = DotController.DotIndex.Bleed;

                        // Truncating division sets the stack count: attackSpeedStat 1.9 with a
                        // divider of 1 gives 1, and 3.4 gives 3; anything under 1 becomes 1.
                        int amt = (int)(attackSpeedStat / StaticValues.roarBleedDivider);
                        if (amt < 1)
                        {
                            amt = 1;
                        }
                        for (int i = 0; i < amt; i++)
                        {
                            DotController.InflictDot(ref inflictDotInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the buff for debuffDuration to each recipient whose squared distance is at most
        /// radiusSqr, for example 12 units (144) passes against 256; members without a body are
        /// skipped.
        /// </summary>
        private void BuffTeam(IEnumerable<TeamComponent> recipients, float radiusSqr, Vector3 currentPosition, BuffDef buffDef, float debuffDuration)
        {
            if (!NetworkServer.active) return;
            foreach (TeamComponent teamComponent in recipients)
            {
                if ((teamComponent.transform.position - currentPosition).sqrMagnitude <= radiusSqr)
                {
                    CharacterBody component = teamComponent.body;
                    if (component)
                    {
                        component.AddTimedBuff(buffDef, debuffDuration);
                    }
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
