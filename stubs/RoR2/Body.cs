// Part of the plain stand-in for the game (RoR2): bodies, health, teams, input and models.
using System;
using System.Collections.Generic;
using System.Linq;
using KinematicCharacterController;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class CharacterBody : NetworkBehaviour
    {
        public BodyIndex bodyIndex = BodyIndex.None;
        public string baseNameToken;
        public string subtitleNameToken;
        public Color bodyColor = Color.white;
        public float baseMaxHealth = 100f, levelMaxHealth, baseRegen, levelRegen, baseMaxShield, levelMaxShield;
        public float baseMoveSpeed = 7f, levelMoveSpeed;
        public float baseDamage = 12f, levelDamage, baseAttackSpeed = 1f, levelAttackSpeed, baseCrit = 1f, levelCrit;
        public float baseArmor, levelArmor;
        public int baseJumpCount = 1;
        public float level = 1f;

        public float maxHealth { get; set; }
        public float regen { get; set; }
        public float maxShield { get; set; }
        public float moveSpeed { get; set; }
        public float damage { get; set; }
        public float attackSpeed { get; set; }
        public float crit { get; set; }
        public float armor { get; set; }
        public int maxJumpCount { get; set; }
        public bool hasOneShotProtection { get; set; }
        public float visionDistance { get; set; } = float.PositiveInfinity;
        public float outOfDangerStopwatch;
        public bool statsDirty = true;

        private int[] buffs = new int[0];
        private readonly List<(BuffIndex index, float timer)> timedBuffs = new List<(BuffIndex, float)>();
        private EquipmentIndex lastEquipment = EquipmentIndex.None;

        public CharacterMaster master { get; set; }
        public Inventory inventory => master ? master.inventory : null;
        public HealthComponent healthComponent => GetComponent<HealthComponent>();
        public TeamComponent teamComponent => GetComponent<TeamComponent>();
        public InputBankTest inputBank => GetComponent<InputBankTest>();
        public SkillLocator skillLocator => GetComponent<SkillLocator>();
        public CharacterMotor characterMotor => GetComponent<CharacterMotor>();
        public ModelLocator modelLocator => GetComponent<ModelLocator>();
        public EquipmentSlot equipmentSlot => GetComponent<EquipmentSlot>();
        public HurtBox mainHurtBox => GetComponentInChildren<HurtBox>();
        public bool isPlayerControlled => master && master.GetComponent<PlayerCharacterMasterController>();
        /// <summary>
        /// This is always true here, while in the game it depends on which peer controls the body.
        /// </summary>
        public bool hasEffectiveAuthority => true;
        public NetworkInstanceId masterObjectId => master ? master.netId : NetworkInstanceId.Invalid;
        public Vector3 corePosition => transform.position;
        /// <summary>
        /// This stub gives the same point as corePosition, while the game puts the foot position at
        /// the bottom of the body's collider.
        /// </summary>
        public Vector3 footPosition => transform.position;

        public void Start()
        {
            RecalculateStats();
            if (healthComponent) { healthComponent.health = maxHealth; healthComponent.shield = maxShield; }
        }

        public void FixedUpdate()
        {
            for (int i = timedBuffs.Count - 1; i >= 0; i--)
            {
                var timed = timedBuffs[i];
                timed.timer -= Time.fixedDeltaTime;
                if (timed.timer <= 0f) { timedBuffs.RemoveAt(i); RemoveBuff(timed.index); }
                else timedBuffs[i] = timed;
            }
            outOfDangerStopwatch += Time.fixedDeltaTime;
            if (statsDirty) RecalculateStats();
            HealthComponent hc = healthComponent;
            if (hc && hc.alive && regen > 0f) hc.Heal(regen * Time.fixedDeltaTime, default, false);
        }

        public void RecalculateStats() => On.RoR2.CharacterBody.Call_RecalculateStats(this, RecalculateStatsOrig);

        private static void RecalculateStatsOrig(CharacterBody self) => self.RecalculateStatsInternal();

        /// <summary>
        /// Stats here come only from base and per-level values, while the game's version also adds
        /// items and buffs.
        /// </summary>
        private void RecalculateStatsInternal()
        {
            statsDirty = false;
            float l = level - 1f;
            float oldMax = maxHealth;
            maxHealth = baseMaxHealth + levelMaxHealth * l;
            regen = baseRegen + levelRegen * l;
            maxShield = baseMaxShield + levelMaxShield * l;
            moveSpeed = baseMoveSpeed + levelMoveSpeed * l;
            damage = baseDamage + levelDamage * l;
            attackSpeed = baseAttackSpeed + levelAttackSpeed * l;
            crit = baseCrit + levelCrit * l;
            armor = baseArmor + levelArmor * l;
            maxJumpCount = baseJumpCount;
            visionDistance = float.PositiveInfinity;
            hasOneShotProtection = isPlayerControlled;
            HealthComponent hc = healthComponent;
            if (hc && oldMax > 0f && maxHealth > oldMax) hc.health += maxHealth - oldMax;
            if (hc) hc.health = Mathf.Min(hc.health, maxHealth);
        }

        public int GetBuffCount(BuffIndex index) => index >= 0 && (int)index < buffs.Length ? buffs[(int)index] : 0;
        public bool HasBuff(BuffIndex index) => GetBuffCount(index) > 0;
        public bool HasBuff(BuffDef def) => def && HasBuff(def.buffIndex);
        public void AddBuff(BuffDef def) { if (def) AddBuff(def.buffIndex); }
        public void RemoveBuff(BuffDef def) { if (def) RemoveBuff(def.buffIndex); }
        public void AddBuff(BuffIndex index) => SetBuffCount(index, GetBuffCount(index) + 1);
        public void RemoveBuff(BuffIndex index) { if (HasBuff(index)) SetBuffCount(index, GetBuffCount(index) - 1); }

        private void SetBuffCount(BuffIndex index, int count)
        {
            if (index < 0) return;
            if ((int)index >= buffs.Length) Array.Resize(ref buffs, (int)index + 1);
            int old = buffs[(int)index];
            buffs[(int)index] = count;
            BuffDef def = BuffCatalog.GetBuffDef(index);
            if (old == 0 && count > 0) OnBuffFirstStackGained(def);
            if (old > 0 && count == 0) OnBuffFinalStackLost(def);
            statsDirty = true;
        }

        public void AddTimedBuff(BuffDef def, float duration) { if (def) AddTimedBuff(def.buffIndex, duration); }
        public void AddTimedBuffAuthority(BuffIndex index, float duration) => AddTimedBuff(index, duration);

        public void AddTimedBuff(BuffIndex index, float duration)
        {
            BuffDef def = BuffCatalog.GetBuffDef(index);
            if (!def) return;
            if (!def.canStack && HasBuff(index))
            {
                int i = timedBuffs.FindIndex(t => t.index == index);
                if (i >= 0) timedBuffs[i] = (index, Mathf.Max(timedBuffs[i].timer, duration));
                return;
            }
            timedBuffs.Add((index, duration));
            AddBuff(index);
        }

        private void OnBuffFirstStackGained(BuffDef buffDef) => On.RoR2.CharacterBody.Call_OnBuffFirstStackGained(this, buffDef, (s, b) => { });
        private void OnBuffFinalStackLost(BuffDef buffDef) => On.RoR2.CharacterBody.Call_OnBuffFinalStackLost(this, buffDef, (s, b) => { });

        internal void OnInventoryChanged()
        {
            statsDirty = true;
            EquipmentIndex now = inventory ? inventory.currentEquipmentIndex : EquipmentIndex.None;
            if (now == lastEquipment) return;
            EquipmentDef oldDef = EquipmentCatalog.GetEquipmentDef(lastEquipment);
            lastEquipment = now;
            if (oldDef) OnEquipmentLost(oldDef);
            EquipmentDef newDef = EquipmentCatalog.GetEquipmentDef(now);
            if (newDef) OnEquipmentGained(newDef);
        }

        private void OnEquipmentGained(EquipmentDef equipmentDef) => On.RoR2.CharacterBody.Call_OnEquipmentGained(this, equipmentDef,
            (s, e) => { if (e.passiveBuffDef) s.AddBuff(e.passiveBuffDef); });

        private void OnEquipmentLost(EquipmentDef equipmentDef) => On.RoR2.CharacterBody.Call_OnEquipmentLost(this, equipmentDef,
            (s, e) => { if (e.passiveBuffDef) s.RemoveBuff(e.passiveBuffDef); });

        public bool RollCrit() => Util.CheckRoll(crit, master);
        /// <summary>
        /// This is empty here, while in the game it keeps the body facing its aim direction for the
        /// given time.
        /// </summary>
        public void SetAimTimer(float duration) { }
        public void AddSpreadBloom(float value) { }
    }

    public class HealthComponent : NetworkBehaviour
    {
        public float health;
        public float shield;
        public CharacterBody body => GetComponent<CharacterBody>();
        public bool alive => health > 0f;
        public float fullHealth => body ? body.maxHealth : 0f;
        public float combinedHealth => health + shield;

        public static class AssetReferences
        {
            public static GameObject bearEffectPrefab => LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/BearProc");
        }

        public void TakeDamage(DamageInfo damageInfo) => On.RoR2.HealthComponent.Call_TakeDamage(this, damageInfo, (s, d) => s.TakeDamageInternal(d));

        private void TakeDamageInternal(DamageInfo damageInfo)
        {
            if (!alive || damageInfo.rejected) return;
            float damage = damageInfo.crit ? damageInfo.damage * 2f : damageInfo.damage;
            float before = combinedHealth;
            // Armor is never applied here, so BypassArmor changes nothing, while the game reduces
            // damage by armor first.
            float fromShield = Mathf.Min(shield, damage);
            shield -= fromShield;
            health -= damage - fromShield;
            if ((damageInfo.damageType & DamageType.NonLethal) != 0 && health < 1f) health = 1f;
            if (body) body.outOfDangerStopwatch = 0f;
            CharacterMotor motor = GetComponent<CharacterMotor>();
            if (motor && damageInfo.force != Vector3.zero) motor.ApplyForce(damageInfo.force);
            if (!alive)
            {
                health = 0f;
                GlobalEventManager.instance.OnCharacterDeath(new DamageReport(damageInfo, this, damage, before));
                Destroy(gameObject);
            }
        }

        public float Heal(float amount, ProcChainMask procChainMask, bool nonRegen = true)
        {
            // procChainMask and nonRegen are ignored here, while the game passes them on to heal
            // effects.
            if (!alive || amount <= 0f) return 0f;
            float healed = Mathf.Min(amount, fullHealth - health);
            health += healed;
            return healed;
        }

        public void Suicide(GameObject killerOverride = null, GameObject inflictorOverride = null, DamageType damageType = DamageType.Generic)
        {
            if (alive) TakeDamageInternal(new DamageInfo { damage = combinedHealth, attacker = killerOverride, inflictor = inflictorOverride, damageType = damageType | DamageType.BypassArmor, procCoefficient = 0f });
        }
    }

    public class TeamComponent : MonoBehaviour
    {
        private static readonly List<TeamComponent>[] members = Enumerable.Range(0, (int)TeamIndex.Count).Select(_ => new List<TeamComponent>()).ToArray();
        public TeamIndex _teamIndex = TeamIndex.None;
        private bool started;
        public CharacterBody body => GetComponent<CharacterBody>();

        public TeamIndex teamIndex
        {
            get => _teamIndex;
            set { Leave(); _teamIndex = value; if (started) Join(); }
        }

        public void Start() { started = true; Join(); }
        public void OnDestroy() => Leave();
        private void Join() { if (_teamIndex >= 0) members[(int)_teamIndex].Add(this); }
        private void Leave() { if (_teamIndex >= 0) members[(int)_teamIndex].Remove(this); }

        public static IReadOnlyCollection<TeamComponent> GetTeamMembers(TeamIndex teamIndex) =>
            teamIndex >= 0 && teamIndex < TeamIndex.Count ? members[(int)teamIndex].Where(m => m).ToList() : new List<TeamComponent>();

        public static TeamIndex GetObjectTeam(GameObject gameObject)
        {
            TeamComponent team = gameObject ? gameObject.GetComponent<TeamComponent>() : null;
            return team ? team.teamIndex : TeamIndex.None;
        }
    }

    public class InputBankTest : MonoBehaviour
    {
        public struct ButtonState
        {
            public bool down;
            public bool wasDown;
            public bool justPressed => down && !wasDown;
        }

        public ButtonState skill1, skill2, skill3, skill4, activateEquipment;
        public Vector3 aimDirection = Vector3.forward;
        public Vector3 aimOrigin => transform.position;
        public Ray GetAimRay() => new Ray(aimOrigin, aimDirection);

        public void LateUpdate()
        {
            skill1.wasDown = skill1.down; skill2.wasDown = skill2.down; skill3.wasDown = skill3.down; skill4.wasDown = skill4.down;
            activateEquipment.wasDown = activateEquipment.down;
        }
    }

    public class CharacterMotor : MonoBehaviour
    {
        public Vector3 velocity;
        public float mass = 100f;
        public KinematicCharacterMotor Motor => GetComponent<KinematicCharacterMotor>();
        /// <summary>
        /// Only force over mass is added, and alwaysApply and disableAirControlUntilCollision are
        /// ignored, unlike in the game.
        /// </summary>
        public void ApplyForce(Vector3 force, bool alwaysApply = false, bool disableAirControlUntilCollision = false) => velocity += force / mass;
    }

    public class CharacterDirection : MonoBehaviour
    {
        public Vector3 forward { get => transform.forward; set => transform.forward = value; }
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
        public Transform modelBaseTransform;
    }

    public class ChildLocator : MonoBehaviour
    {
        [Serializable]
        public struct NameTransformPair { public string name; public Transform transform; }
        public NameTransformPair[] transformPairs = new NameTransformPair[0];

        public Transform FindChild(string childName)
        {
            foreach (NameTransformPair pair in transformPairs) if (pair.name == childName) return pair.transform;
            return null;
        }
    }

    public class HurtBox : MonoBehaviour
    {
        public HealthComponent healthComponent;
        public float radius = 1f;
    }

    public class CharacterModel : MonoBehaviour
    {
        [Serializable]
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
        }

        public const int maxOverlays = 6;
        public CharacterBody body;
        public ItemDisplayRuleSet itemDisplayRuleSet;
        public RendererInfo[] baseRendererInfos = new RendererInfo[0];
        public Material[] currentOverlays = new Material[maxOverlays];
        public int activeOverlayCount;

        public void Start() => On.RoR2.CharacterModel.Call_Start(this, s => { });
        private EquipmentIndex shownEquipment = EquipmentIndex.None;
        private readonly List<GameObject> equipmentDisplays = new List<GameObject>();

        public void LateUpdate()
        {
            UpdateOverlays();
            UpdateEquipmentDisplay();
        }

        /// <summary>Shows the display prefab of each rule for the equipment the body holds, at the rule's child.</summary>
        private void UpdateEquipmentDisplay()
        {
            EquipmentIndex now = body && body.inventory ? body.inventory.currentEquipmentIndex : EquipmentIndex.None;
            if (now == shownEquipment) return;
            shownEquipment = now;
            foreach (GameObject display in equipmentDisplays) Destroy(display);
            equipmentDisplays.Clear();
            EquipmentDef def = EquipmentCatalog.GetEquipmentDef(now);
            ChildLocator locator = GetComponent<ChildLocator>();
            if (!def || !itemDisplayRuleSet || !locator) return;
            foreach (ItemDisplayRule rule in itemDisplayRuleSet.FindDisplayRuleGroup(def).rules ?? new ItemDisplayRule[0])
            {
                Transform child = locator.FindChild(rule.childName);
                if (!child || !rule.followerPrefab) continue;
                GameObject display = Instantiate(rule.followerPrefab, child);
                display.transform.position = child.TransformPoint(rule.localPos);
                display.transform.localRotation = Quaternion.Euler(rule.localAngles);
                display.transform.localScale = rule.localScale;
                equipmentDisplays.Add(display);
            }
        }

        private void UpdateOverlays() => On.RoR2.CharacterModel.Call_UpdateOverlays(this, s =>
        {
            s.activeOverlayCount = 0;
            // Only the cloak buff gives an overlay in this stub, while the game sets overlays for
            // many more states.
            if (s.body && s.body.HasBuff(RoR2Content.Buffs.Cloak)) s.currentOverlays[s.activeOverlayCount++] = LegacyResourcesAPI.Load<Material>("Materials/matCloakedEffect");
        });
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins = new SkinDef[0];
    }

    public class ItemDisplay : MonoBehaviour
    {
        public CharacterModel.RendererInfo[] rendererInfos = new CharacterModel.RendererInfo[0];
    }

    public class ItemFollower : MonoBehaviour
    {
        public GameObject followerPrefab;
        public GameObject targetObject;
        public float distanceDampTime;
        public float distanceMaxSpeed;

        /// <summary>Plain: the follower stays on its target instead of trailing it.</summary>
        public void Start() => Instantiate(followerPrefab, targetObject.transform);
    }

    public enum ItemDisplayRuleType { ParentedPrefab }

    [Serializable]
    public struct ItemDisplayRule
    {
        public ItemDisplayRuleType ruleType;
        public GameObject followerPrefab;
        public string childName;
        public Vector3 localPos;
        public Vector3 localAngles;
        public Vector3 localScale;
    }

    [Serializable]
    public struct DisplayRuleGroup { public ItemDisplayRule[] rules; }

    public class ItemDisplayRuleSet : ScriptableObject
    {
        public readonly Dictionary<UnityEngine.Object, DisplayRuleGroup> keyAssetRuleGroups = new Dictionary<UnityEngine.Object, DisplayRuleGroup>();
        public void SetDisplayRuleGroup(UnityEngine.Object keyAsset, DisplayRuleGroup group) => keyAssetRuleGroups[keyAsset] = group;
        public DisplayRuleGroup FindDisplayRuleGroup(UnityEngine.Object keyAsset) => keyAssetRuleGroups.TryGetValue(keyAsset, out var g) ? g : default;
    }

    public class EquipmentSlot : MonoBehaviour
    {
        /// <summary>
        /// This stub holds at most one charge and refills it when the cooldown runs out, while the
        /// game's slot can hold more charges.
        /// </summary>
        public int stock = 1;
        public float cooldownTimer;
        public CharacterBody characterBody => GetComponent<CharacterBody>();
        public EquipmentIndex equipmentIndex => characterBody && characterBody.inventory ? characterBody.inventory.currentEquipmentIndex : EquipmentIndex.None;

        public void FixedUpdate()
        {
            if (stock > 0) return;
            cooldownTimer -= Time.fixedDeltaTime;
            if (cooldownTimer <= 0f) stock = 1;
        }

        public bool ExecuteIfReady()
        {
            EquipmentDef def = EquipmentCatalog.GetEquipmentDef(equipmentIndex);
            if (!def || stock <= 0 || !PerformEquipmentAction(def)) return false;
            stock--;
            cooldownTimer = def.cooldown;
            return true;
        }

        /// <summary>
        /// The fallback does nothing and returns false, so equipment fires only when a hook handles
        /// it, while the game runs the equipment's own effect.
        /// </summary>
        private bool PerformEquipmentAction(EquipmentDef equipmentDef) => On.RoR2.EquipmentSlot.Call_PerformEquipmentAction(this, equipmentDef, (s, e) => false);
    }
}
