// Part of the plain stand-in for the game (RoR2): searches, blasts, bullets, damage over time and orbs.
// Geometry is plain: each body's HurtBox is a sphere around the body's position; there is no world to block.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoR2
{
    public class BullseyeSearch
    {
        public enum SortMode { None, Distance }
        public TeamMask teamMaskFilter = TeamMask.all;
        /// <summary>
        /// filterByLoS is never read in this stub, so no line-of-sight test is made, while the
        /// game's search drops targets that world geometry hides when it is set.
        /// </summary>
        public bool filterByLoS = true;
        public Vector3 searchOrigin;
        public Vector3 searchDirection;
        public SortMode sortMode = SortMode.Distance;
        public float maxDistanceFilter = float.PositiveInfinity;
        public float maxAngleFilter = 180f;
        private List<HurtBox> candidates = new List<HurtBox>();

        public void RefreshCandidates()
        {
            candidates = new List<HurtBox>();
            for (TeamIndex team = TeamIndex.Neutral; team < TeamIndex.Count; team++)
            {
                if (!teamMaskFilter.HasTeam(team)) continue;
                foreach (TeamComponent member in TeamComponent.GetTeamMembers(team))
                {
                    CharacterBody body = member.body;
                    HurtBox hurtBox = body ? body.mainHurtBox : null;
                    if (!hurtBox || !body.healthComponent || !body.healthComponent.alive) continue;
                    Vector3 to = hurtBox.transform.position - searchOrigin;
                    float distance = to.magnitude;
                    if (distance > maxDistanceFilter) continue;
                    if (maxAngleFilter < 180f && distance > 0f && Vector3.Angle(searchDirection, to) > maxAngleFilter) continue;
                    candidates.Add(hurtBox);
                }
            }
            if (sortMode != SortMode.None)
                candidates = candidates.OrderBy(h => (h.transform.position - searchOrigin).sqrMagnitude).ToList();
        }

        public void FilterOutGameObject(GameObject gameObject) => candidates.RemoveAll(h => h.healthComponent && h.healthComponent.gameObject == gameObject);
        public IEnumerable<HurtBox> GetResults() => candidates;
    }

    public class BlastAttack
    {
        public enum FalloffModel { None }
        public struct Result { }
        public GameObject attacker, inflictor;
        public TeamIndex teamIndex;
        public AttackerFiltering attackerFiltering;
        public Vector3 position;
        public float radius;
        public FalloffModel falloffModel;
        public float baseDamage, baseForce, procCoefficient = 1f;
        public Vector3 bonusForce;
        public bool crit;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;

        /// <summary>Hits each body of another team within the radius once.</summary>
        public Result Fire()
        {
            for (TeamIndex team = TeamIndex.Neutral; team < TeamIndex.Count; team++)
            {
                if (team == teamIndex) continue;
                foreach (TeamComponent member in TeamComponent.GetTeamMembers(team))
                {
                    HealthComponent health = member.body ? member.body.healthComponent : null;
                    // The attacker itself is always skipped and attackerFiltering is never read,
                    // unlike the game, where that field decides whether the attacker can hit
                    // itself.
                    if (!health || !health.alive || member.gameObject == attacker) continue;
                    Vector3 to = member.transform.position - position;
                    // Reach is measured to the body's center only and ignores the HurtBox radius,
                    // so a body whose sphere crosses the blast edge while its center lies outside
                    // is missed; the game tests hurtbox colliders against the blast sphere.
                    if (to.magnitude > radius) continue;
                    health.TakeDamage(new DamageInfo
                    {
                        attacker = attacker, inflictor = inflictor, crit = crit, damage = baseDamage, damageType = damageType,
                        damageColorIndex = damageColorIndex, procChainMask = procChainMask, procCoefficient = procCoefficient,
                        position = member.transform.position, force = to.normalized * baseForce + bonusForce,
                    });
                }
            }
            return new Result();
        }
    }

    public class BulletAttack
    {
        public enum FalloffModel { None, DefaultBullet }

        public struct BulletHit
        {
            public Vector3 direction, point;
            public float distance;
            public HurtBox hitHurtBox;
            public GameObject entityObject;
        }

        public delegate bool HitCallback(BulletAttack bulletAttack, ref BulletHit hitInfo);
        public delegate bool FilterCallback(BulletAttack bulletAttack, ref BulletHit hitInfo);

        public GameObject owner, weapon, tracerEffectPrefab, hitEffectPrefab;
        public Vector3 origin, aimVector;
        public int bulletCount = 1;
        public float damage = 1f, force, procCoefficient = 1f, radius, maxDistance = 200f, minSpread, maxSpread, spreadPitchScale = 1f, spreadYawScale = 1f;
        public bool isCrit, sniper, smartCollision;
        public string muzzleName;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public FalloffModel falloffModel = FalloffModel.DefaultBullet;
        public ProcChainMask procChainMask;
        public LayerMask hitMask, stopperMask;
        public QueryTriggerInteraction queryTriggerInteraction;
        public HitCallback hitCallback = defaultHitCallback;
        public FilterCallback filterCallback = defaultFilterCallback;

        public static readonly FilterCallback defaultFilterCallback = (BulletAttack attack, ref BulletHit hit) => hit.entityObject != attack.owner;

        public static readonly HitCallback defaultHitCallback = (BulletAttack attack, ref BulletHit hit) =>
        {
            if (!hit.hitHurtBox) return false;
            HealthComponent health = hit.hitHurtBox.healthComponent;
            if (health && TeamComponent.GetObjectTeam(health.gameObject) != TeamComponent.GetObjectTeam(attack.owner))
            {
                health.TakeDamage(new DamageInfo
                {
                    damage = attack.damage * attack.Falloff(hit.distance), crit = attack.isCrit, attacker = attack.owner, inflictor = attack.weapon ?? attack.owner,
                    position = hit.point, force = hit.direction * attack.force, procCoefficient = attack.procCoefficient, damageType = attack.damageType,
                    damageColorIndex = attack.damageColorIndex, procChainMask = attack.procChainMask,
                });
            }
            if (attack.hitEffectPrefab) EffectManager.SpawnEffect(attack.hitEffectPrefab, new EffectData { origin = hit.point }, false);
            return true;
        };

        private float Falloff(float distance) =>
            falloffModel == FalloffModel.DefaultBullet ? 0.5f + 0.5f * Mathf.Clamp01(Mathf.InverseLerp(60f, 25f, distance)) : 1f;

        public void Fire()
        {
            Vector3 up = Mathf.Abs(Vector3.Dot(aimVector.normalized, Vector3.up)) > 0.99f ? Vector3.forward : Vector3.up;
            for (int i = 0; i < bulletCount; i++)
            {
                float spread = UnityEngine.Random.Range(minSpread, maxSpread);
                float around = UnityEngine.Random.Range(0f, 360f);
                // spreadPitchScale and spreadYawScale are never read, so the spread is the same
                // all around the aim, while the game uses them to stretch the spread on each axis.
                Vector3 direction = Quaternion.AngleAxis(around, aimVector) * (Quaternion.AngleAxis(spread, Vector3.Cross(aimVector, up)) * aimVector);
                FireSingle(direction.normalized);
            }
        }

        private void FireSingle(Vector3 direction)
        {
            var hits = new List<BulletHit>();
            // hitMask and queryTriggerInteraction are never read here, so every active HurtBox is
            // a candidate whatever its layer, unlike the game's raycast, which applies both.
            foreach (HurtBox hurtBox in UnityEngine.Object.FindObjectsOfType<HurtBox>())
            {
                if (!hurtBox.healthComponent || !hurtBox.healthComponent.alive) continue;
                Vector3 to = hurtBox.transform.position - origin;
                float along = Vector3.Dot(to, direction);
                if (along < 0f || along > maxDistance) continue;
                if ((to - direction * along).magnitude > radius + hurtBox.radius) continue;
                hits.Add(new BulletHit { direction = direction, point = origin + direction * along, distance = along, hitHurtBox = hurtBox, entityObject = hurtBox.healthComponent.gameObject });
            }
            Vector3 end = origin + direction * maxDistance;
            foreach (BulletHit sorted in hits.OrderBy(h => h.distance))
            {
                BulletHit hit = sorted;
                if (!filterCallback(this, ref hit)) continue;
                // A body stops the bullet only when its layer is in the stopper mask.
                if (hitCallback(this, ref hit) && (stopperMask & LayerIndex.entityPrecise.mask) != 0) { end = hit.point; break; }
            }
            if (tracerEffectPrefab) EffectManager.SpawnEffect(tracerEffectPrefab, new EffectData { origin = end, start = origin }, true);
        }
    }

    public struct InflictDotInfo
    {
        public GameObject attackerObject, victimObject;
        public DotController.DotIndex dotIndex;
        public float duration, damageMultiplier;
    }

    /// <summary>Keeps the damage-over-time stacks (index, time left) on its body.</summary>
    public class DotController : MonoBehaviour
    {
        public enum DotIndex { Bleed, Burn }

        public class DotStack { public DotIndex dotIndex; public float timer; }

        public readonly List<DotStack> dotStackList = new List<DotStack>();

        public static DotController FindDotController(GameObject victim) => victim ? victim.GetComponent<DotController>() : null;
        public int GetStackCount(DotIndex index) => dotStackList.Count(s => s.dotIndex == index);

        public static void InflictDot(ref InflictDotInfo info)
        {
            if (!info.victimObject) return;
            DotController controller = FindDotController(info.victimObject) ?? info.victimObject.AddComponent<DotController>();
            controller.dotStackList.Add(new DotStack { dotIndex = info.dotIndex, timer = info.duration });
        }

        /// <summary>
        /// Stacks only count down and are removed at zero or below, and damageMultiplier was
        /// dropped when they were added; no damage is dealt here, while the game's controller
        /// damages the victim at intervals for each active stack.
        /// </summary>
        public void FixedUpdate()
        {
            foreach (DotStack stack in dotStackList) stack.timer -= Time.fixedDeltaTime;
            dotStackList.RemoveAll(s => s.timer <= 0f);
        }
    }
}

namespace RoR2.Orbs
{
    public abstract class Orb
    {
        public Vector3 origin;
        public HurtBox target;
        public float duration;
        public float age;
        public virtual void Begin() { }
        public virtual void OnArrival() { }
    }

    /// <summary>Runs orbs: each arrives after its duration and gets OnArrival.</summary>
    public class OrbManager : MonoBehaviour
    {
        private static OrbManager _instance;
        public static OrbManager instance => _instance ? _instance : (_instance = new GameObject("OrbManager").AddComponent<OrbManager>());
        public readonly List<Orb> orbs = new List<Orb>();

        public void AddOrb(Orb orb)
        {
            orb.Begin();
            orbs.Add(orb);
        }

        public void FixedUpdate()
        {
            foreach (Orb orb in orbs.ToArray())
            {
                orb.age += Time.fixedDeltaTime;
                if (orb.age < orb.duration) continue;
                orbs.Remove(orb);
                orb.OnArrival();
            }
        }
    }
}
