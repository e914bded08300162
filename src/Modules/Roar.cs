/*
 * Performs a short roar skill: after roarActionDelay the shockwave particle plays on every
 * instance, and on the server, enemies within roarRadius are found, given bleed scaled by attack
 * speed and pushed back by a zero-damage blast, while nearby player-team bodies get a timed buff.
 * OnEnter posts a sound and holsters the gun through WispController, and OnExit sets the gun back
 * to RUN. The server steps depend on their order, because ApplyBleed reads the list that
 * GetSearchTargets fills.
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
    public class Roar : BaseSkillState
    {
        public WispController wispCon;
        public float stopwatch;
        private bool animationPlayed;
        private float maxWeight;
        private bool checkedWeight;
        /// <summary>
        /// Filled by GetSearchTargets and read by ApplyBleed; it stays null until the search runs,
        /// so ApplyBleed must not be called first.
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
            stopwatch += Time.fixedDeltaTime;

            // Everything below runs in a single tick: the shockwave shows on every instance, the
            // effects apply only on the server, then every instance leaves the state, which keeps
            // them from firing again.
            if (stopwatch >= StaticValues.roarActionDelay)
            {
                wispCon.roarShockwaveParticle.Play();
                if (NetworkServer.active)
                {
                    GetSearchTargets();
                    ApplyBleed();
                    SearchToForceBack();
                    // 256 is a squared distance, so the buff reaches allies within 16 units; it is
                    // set here rather than taken from roarRadius, so changing that constant leaves
                    // the buff area as it is.
                    BuffTeam(TeamComponent.GetTeamMembers(TeamIndex.Player), 256f, gameObject.transform.position, Buffs.roarBuff, StaticValues.roarAttackBuffDuration);
                }
                outer.SetNextStateToMain();
            }
        }
        public void SearchToForceBack()
        {
            // With zero damage and no falloff, every body the blast hits inside roarRadius gets
            // the full roarForceBack push plus an upward bonus; teamIndex tells the blast which
            // team the caster is on.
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
            // A maxAngleFilter of 360 accepts every direction, so the random searchDirection does
            // not change which targets are found; with line of sight off, enemies behind walls
            // count too.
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

            hurtBoxesInRange = search.GetResults().ToList();
        }
        public void ApplyBleed()
        {
            foreach (HurtBox hurtBox in this.hurtBoxesInRange)
            {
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
                        // Stacks equal attack speed divided by roarBleedDivider, truncated toward
                        // zero: attackSpeedStat 2.7 with a divider of 1 gives 2; any result below
                        // 1 is raised to 1, so every target bleeds at least once.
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
        /// Checks each given team member by squared distance from currentPosition rather than by a
        /// physics query, so the caster itself counts at distance zero: a member 15 units away
        /// (225) is buffed, while one 17 away (289) is not.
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

        /// <summary>
        /// Only states of PrioritySkill or higher can cut the roar short before it fires.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
