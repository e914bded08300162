// Part of the plain stand-in for the game (RoR2): indices, enums and small value types.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public enum BodyIndex { None = -1 }
    public enum BuffIndex { None = -1 }
    public enum EquipmentIndex { None = -1 }
    public enum ItemIndex { None = -1 }
    public enum DifficultyIndex { Normal = 1, Hard }
    public enum TeamIndex : sbyte { None = -1, Neutral, Player, Monster, Lunar, Void, Count }
    public enum DamageColorIndex { Default }
    public enum AttackerFiltering { Default }
    public enum SkillSlot { Primary, Secondary, Utility, Special }

    [Flags]
    public enum DamageType : uint
    {
        Generic = 0, NonLethal = 1, BypassArmor = 2, Stun1s = 16,
        IgniteOnHit = 32, BleedOnHit = 64, FallDamage = 128, BypassOneShotProtection = 256
    }

    public struct ProcChainMask { }

    public struct TeamMask
    {
        public byte a;
        public static TeamMask all { get { TeamMask m = default; for (var i = TeamIndex.Neutral; i < TeamIndex.Count; i++) m.AddTeam(i); return m; } }
        public static TeamMask allButNeutral { get { var m = all; m.RemoveTeam(TeamIndex.Neutral); return m; } }
        public bool HasTeam(TeamIndex t) => t >= 0 && t < TeamIndex.Count && (a & (1 << (int)t)) != 0;
        public void AddTeam(TeamIndex t) { if (t >= 0) a |= (byte)(1 << (int)t); }
        public void RemoveTeam(TeamIndex t) { if (t >= 0) a &= (byte)~(1 << (int)t); }
        public static TeamMask AllExcept(TeamIndex t) { var m = all; m.RemoveTeam(t); return m; }
        public static TeamMask GetEnemyTeams(TeamIndex t) { var m = allButNeutral; m.RemoveTeam(t); return m; }
        public static TeamMask GetUnprotectedTeams(TeamIndex t) => AllExcept(t);
    }

    public struct LayerIndex
    {
        public int intVal;
        public LayerMask mask => 1 << intVal;
        /// <summary>Plain: a layer collides with itself only.</summary>
        public LayerMask collisionMask => mask;
        public static readonly LayerIndex world = new LayerIndex { intVal = 11 };
        public static readonly LayerIndex noCollision = new LayerIndex { intVal = 4 };
        /// <summary>The layer every HurtBox stands on.</summary>
        public static readonly LayerIndex entityPrecise = new LayerIndex { intVal = 14 };
        public static class CommonMasks { public static readonly LayerMask bullet = ~0; }
    }

    public class DamageInfo
    {
        public float damage;
        public bool crit;
        public GameObject attacker;
        public GameObject inflictor;
        public Vector3 position;
        public Vector3 force;
        public bool rejected;
        public bool canRejectForce = true;
        public float procCoefficient = 1f;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
    }

    public class DamageReport
    {
        public HealthComponent victim;
        public CharacterBody victimBody;
        public GameObject attacker;
        public CharacterBody attackerBody;

        /// <summary>
        /// damageDealt and combinedHealthBeforeDamage are dropped, unlike the game's report, which
        /// keeps them as fields.
        /// </summary>
        public DamageReport(DamageInfo damageInfo, HealthComponent victim, float damageDealt, float combinedHealthBeforeDamage)
        {
            this.victim = victim;
            victimBody = victim ? victim.body : null;
            attacker = damageInfo.attacker;
            attackerBody = attacker ? attacker.GetComponent<CharacterBody>() : null;
        }
    }

    public static class Util
    {
        public static GameObject FindNetworkObject(NetworkInstanceId id) => NetworkServer.FindLocalObject(id);

        public static Quaternion QuaternionSafeLookRotation(Vector3 forward) =>
            forward == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(forward);

        /// <summary>
        /// master is ignored, so luck never adds rolls; the game uses the master's luck to take the
        /// best or worst of extra rolls.
        /// </summary>
        public static bool CheckRoll(float percentChance, CharacterMaster master = null) =>
            percentChance > 0f && UnityEngine.Random.Range(0f, 100f) <= percentChance;
    }

    public class EffectData
    {
        public Vector3 origin;
        public Vector3 start;
        public Quaternion rotation = Quaternion.identity;
        public float scale = 1f;
    }

    /// <summary>Spawns an effect prefab as an object in the scene; nothing is drawn.</summary>
    public static class EffectManager
    {
        /// <summary>
        /// transmit, scale and start are ignored here, while the game sends a transmitted effect to
        /// the clients.
        /// </summary>
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit)
        {
            if (!effectPrefab) return;
            GameObject effect = UnityEngine.Object.Instantiate(effectPrefab, effectData.origin, effectData.rotation);
        }

        public static void SimpleMuzzleFlash(GameObject effectPrefab, GameObject obj, string muzzleName, bool transmit)
        {
            ModelLocator locator = obj ? obj.GetComponent<ModelLocator>() : null;
            ChildLocator childLocator = locator && locator.modelTransform ? locator.modelTransform.GetComponent<ChildLocator>() : null;
            Transform muzzle = childLocator ? childLocator.FindChild(muzzleName) : null;
            SpawnEffect(effectPrefab, new EffectData { origin = muzzle ? muzzle.position : obj.transform.position }, transmit);
        }
    }

    public class Tracer : MonoBehaviour
    {
        public GameObject beamObject;
    }

    public class BuffWard : NetworkBehaviour
    {
        public float radius;
        public float Networkradius { get => radius; set => radius = value; }
    }

    public class StrengthenBurnUtils
    {
        /// <summary>The stand-in has no item that strengthens burns, so the dot stays as given.</summary>
        public static void CheckDotForUpgrade(Inventory inventory, ref InflictDotInfo dotInfo) { }
    }
}

namespace HG
{
    public struct ReadOnlyArray<T>
    {
        /// <summary>
        /// The array is not kept, so the value holds nothing, unlike HG's ReadOnlyArray, which
        /// wraps the given array.
        /// </summary>
        public ReadOnlyArray(T[] src) { }
    }
}

namespace KinematicCharacterController
{
    public class KinematicCharacterMotor : MonoBehaviour
    {
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation, bool bypassInterpolation = true)
        {
            transform.position = position;
            transform.rotation = rotation;
        }
    }
}

/// <summary>Part of the plain stand-in for the sound engine: each posted event gets a new playing id; nothing is heard.</summary>
public static class AkSoundEngine
{
    private static uint lastId;
    public static readonly HashSet<uint> playing = new HashSet<uint>();
    public static uint PostEvent(uint eventId, GameObject gameObject) { playing.Add(++lastId); return lastId; }
    public static void StopPlayingID(uint playingId) => playing.Remove(playingId);
    public static void StopPlayingID(uint playingId, int transitionDuration) => playing.Remove(playingId);
}
