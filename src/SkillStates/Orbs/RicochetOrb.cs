/*
 * An orb that hits its target on arrival and then sends a copy of itself on to the next enemy.
 * Begin only draws the tracer from origin to the target. OnArrival deals the damage and, if
 * bounces are left, picks the next target through PickNextTarget and queues a clone. All hops of
 * one chain share a single bouncedObjects list, so it must be set before the first arrival that
 * bounces.
 */
using RoR2;
using RoR2.Orbs;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WispMod.SkillStates.Orbs
{
    /// <summary>
    /// Nukor's hop: deals damageValue to its target on arrival, then goes on to the nearest enemy
    /// within range that it has not bounced off yet, while bounces remain (bouncesRemaining counts this hop).
    /// </summary>
    public class RicochetOrb : Orb
    {
        public int bouncesRemaining;
        public bool resetBouncedObjects;
        public float damageValue;
        public bool isCrit;
        public TeamIndex teamIndex;
        public DamageType damageType;
        public GameObject attacker;
        public CharacterBody attackerBody;
        public float procCoefficient = 1f;
        public ProcChainMask procChainMask;
        public List<HealthComponent> bouncedObjects;
        public float range = 30f;
        public GameObject tracerEffectPrefab;
        public GameObject hitEffectPrefab;

        public override void Begin()
        {
            if (target && tracerEffectPrefab)
            {
                EffectManager.SpawnEffect(tracerEffectPrefab, new EffectData
                {
                    origin = target.transform.position,
                    start = origin
                }, true);
            }
        }

        public override void OnArrival()
        {
            if (!target)
            {
                // Without a target there is no damage and no further hop, so the chain ends here.
                return;
            }
            HealthComponent healthComponent = target.healthComponent;
            if (healthComponent)
            {
                healthComponent.TakeDamage(new DamageInfo
                {
                    damage = damageValue,
                    attacker = attacker,
                    inflictor = null,
                    force = Vector3.zero,
                    crit = isCrit,
                    procChainMask = procChainMask,
                    procCoefficient = procCoefficient,
                    position = target.transform.position,
                    damageColorIndex = DamageColorIndex.Default,
                    damageType = damageType
                });
                if (hitEffectPrefab)
                {
                    EffectManager.SpawnEffect(hitEffectPrefab, new EffectData { origin = target.transform.position }, true);
                }
            }

            // Example: with bouncesRemaining 3, this hop queues a hop with 2, which queues one
            // with 1; that last hop only deals damage, so three enemies are hit in all.
            if (bouncesRemaining > 1)
            {
                if (resetBouncedObjects)
                {
                    // Clearing the list on every hop leaves only the current target excluded, so
                    // the chain can go back to an earlier enemy, for instance bouncing between
                    // two.
                    bouncedObjects.Clear();
                }
                bouncedObjects.Add(healthComponent);
                HurtBox nextTarget = PickNextTarget(target.transform.position);
                if (nextTarget)
                {
                    // MemberwiseClone copies every field, so damage, crit, team, proc values and
                    // effects carry over unchanged. bouncedObjects is copied as a reference, which
                    // is why the list is shared along the chain.
                    RicochetOrb next = (RicochetOrb)MemberwiseClone();
                    next.bouncesRemaining = bouncesRemaining - 1;
                    next.origin = target.transform.position;
                    next.target = nextTarget;
                    // The age is reset so the clone starts its own flight from zero instead of
                    // inheriting the age of the arrived hop.
                    next.age = 0f;
                    OrbManager.instance.AddOrb(next);
                }
            }
        }

        public HurtBox PickNextTarget(Vector3 position)
        {
            BullseyeSearch search = new BullseyeSearch
            {
                searchOrigin = position,
                searchDirection = Vector3.zero,
                teamMaskFilter = TeamMask.allButNeutral,
                filterByLoS = false,
                sortMode = BullseyeSearch.SortMode.Distance,
                maxDistanceFilter = range,
                maxAngleFilter = 360f
            };
            // Removing the attacker's team from allButNeutral leaves only the other non-neutral
            // teams as candidates.
            search.teamMaskFilter.RemoveTeam(teamIndex);
            search.RefreshCandidates();
            // Results are sorted by distance, so the first one not bounced off yet is the nearest
            // valid enemy. The result is null when none is within range, and then no hop is
            // queued.
            return search.GetResults().FirstOrDefault(hurtBox => !bouncedObjects.Contains(hurtBox.healthComponent));
        }
    }
}
