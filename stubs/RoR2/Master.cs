// Part of the plain stand-in for the game (RoR2): masters, inventories, summons, runs and global events.
using System;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class CharacterMaster : NetworkBehaviour
    {
        public GameObject bodyPrefab;
        public TeamIndex teamIndex = TeamIndex.Monster;
        public float luck;
        public Loadout loadout = new Loadout();
        public GameObject bodyInstanceObject { get; private set; }
        public Inventory inventory => GetComponent<Inventory>();
        public MinionOwnership minionOwnership => GetComponent<MinionOwnership>() ?? gameObject.AddComponent<MinionOwnership>();
        /// <summary>
        /// Fixed at true here for every master, unlike the game, where it depends on whether this
        /// peer has authority over the master.
        /// </summary>
        public bool hasEffectiveAuthority => true;

        public void Awake() { if (!GetComponent<Inventory>()) gameObject.AddComponent<Inventory>(); }
        public void Start() => On.RoR2.CharacterMaster.Call_Start(this, s => { });
        public CharacterBody GetBody() => bodyInstanceObject ? bodyInstanceObject.GetComponent<CharacterBody>() : null;
        public GameObject GetBodyObject() => bodyInstanceObject ? bodyInstanceObject : null;

        public CharacterBody SpawnBody(Vector3 position, Quaternion rotation)
        {
            bodyInstanceObject = UnityEngine.Object.Instantiate(bodyPrefab, position, rotation);
            CharacterBody body = bodyInstanceObject.GetComponent<CharacterBody>();
            body.master = this;
            TeamComponent team = body.teamComponent;
            if (team) team.teamIndex = teamIndex;
            GenericSkill[] skills = bodyInstanceObject.GetComponents<GenericSkill>();
            // A player's locked choice (the profile lacks its unlockable) is not used: the family's default stays.
            UserProfile profile = GetComponent<PlayerCharacterMasterController>() ? LocalUserManager.GetFirstLocalUser()?.userProfile : null;
            for (int i = 0; i < skills.Length; i++)
            {
                SkillFamily family = skills[i].skillFamily;
                uint variant = loadout.bodyLoadoutManager.GetSkillVariant(body.bodyIndex, i);
                if (family && variant < family.variants.Length && (profile == null || profile.HasUnlockable(family.variants[variant].unlockableDef)))
                    skills[i].SetBaseSkill(family.variants[variant].skillDef);
            }
            NetworkServer.Spawn(bodyInstanceObject);
            inventory.Changed();
            return body;
        }

        internal void OnInventoryChanged() => On.RoR2.CharacterMaster.Call_OnInventoryChanged(this, s => { CharacterBody b = s.GetBody(); if (b) b.OnInventoryChanged(); });

        public void TrueKill()
        {
            CharacterBody body = GetBody();
            if (body && body.healthComponent) body.healthComponent.Suicide();
            if (bodyInstanceObject) Destroy(bodyInstanceObject);
            bodyInstanceObject = null;
        }
    }

    public class PlayerCharacterMasterController : MonoBehaviour { }

    public class MinionOwnership : MonoBehaviour
    {
        public CharacterMaster ownerMaster;
    }

    public class Inventory : NetworkBehaviour
    {
        private int[] items = new int[0];
        public EquipmentIndex currentEquipmentIndex { get; private set; } = EquipmentIndex.None;
        public static event Action<Inventory> onInventoryChangedGlobal;

        public int GetItemCount(ItemIndex index) => index >= 0 && (int)index < items.Length ? items[(int)index] : 0;
        public int GetItemCount(ItemDef def) => def ? GetItemCount(def.itemIndex) : 0;
        public void GiveItem(ItemDef def, int count = 1) { if (def) GiveItem(def.itemIndex, count); }

        public void GiveItem(ItemIndex index, int count = 1)
        {
            if (index < 0) return;
            if ((int)index >= items.Length) Array.Resize(ref items, (int)index + 1);
            items[(int)index] += count;
            Changed();
        }

        public void SetEquipmentIndex(EquipmentIndex index) { currentEquipmentIndex = index; Changed(); }
        public void GiveEquipmentString(string equipmentString) => SetEquipmentIndex(EquipmentCatalog.FindEquipmentIndex(equipmentString));

        internal void Changed()
        {
            CharacterMaster master = GetComponent<CharacterMaster>();
            if (master) master.OnInventoryChanged();
            onInventoryChangedGlobal?.Invoke(this);
        }
    }

    public class MasterSummon
    {
        public GameObject masterPrefab;
        public Vector3 position;
        public Quaternion rotation;
        public GameObject summonerBodyObject;
        public TeamIndex? teamIndexOverride;
        /// <summary>
        /// Never read by this stub: Perform checks no team member limit, unlike the game's
        /// MasterSummon, which can refuse a summon when the team is full unless this flag is set.
        /// </summary>
        public bool ignoreTeamMemberLimit;

        public CharacterMaster Perform()
        {
            GameObject masterObject = UnityEngine.Object.Instantiate(masterPrefab, position, rotation);
            CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
            CharacterMaster summoner = summonerBodyObject ? summonerBodyObject.GetComponent<CharacterMaster>()
                ?? summonerBodyObject.GetComponent<CharacterBody>()?.master : null;
            master.teamIndex = teamIndexOverride ?? (summoner ? summoner.teamIndex : master.teamIndex);
            master.minionOwnership.ownerMaster = summoner;
            NetworkServer.Spawn(masterObject);
            master.SpawnBody(position, rotation);
            return master;
        }
    }

    public class GlobalEventManager : MonoBehaviour
    {
        public static GlobalEventManager instance;
        public void Awake() => instance = this;
        /// <summary>
        /// The default step handed to the hook is empty, so no on-kill item effects or other death
        /// handling happen unless a hook supplies them, unlike the game's.
        /// </summary>
        public void OnCharacterDeath(DamageReport damageReport) => On.RoR2.GlobalEventManager.Call_OnCharacterDeath(this, damageReport, (s, r) => { });
    }

    public class GravitatePickup : MonoBehaviour
    {
        public Transform gravitateTarget;
        public float acceleration = 5f;
        public float maxSpeed = 40f;
        public Vector3 velocity;

        public void FixedUpdate() => On.RoR2.GravitatePickup.Call_FixedUpdate(this, s =>
        {
            if (!s.gravitateTarget) return;
            s.velocity = Vector3.MoveTowards(s.velocity, (s.gravitateTarget.position - s.transform.position).normalized * s.maxSpeed, s.acceleration);
            s.transform.position += s.velocity * Time.fixedDeltaTime;
        });
    }

    public class GameEndingDef : ScriptableObject
    {
        public bool isWin;
    }

    public class RuleBook
    {
        public DifficultyIndex difficulty = DifficultyIndex.Normal;
        public DifficultyIndex FindDifficulty() => difficulty;
    }

    public class RunReport
    {
        public GameEndingDef gameEnding;
        public RuleBook ruleBook;
    }

    public class DifficultyDef
    {
        public bool countsAsHardMode;
    }

    public static class DifficultyCatalog
    {
        private static readonly DifficultyDef[] defs =
        {
            new DifficultyDef(),
            new DifficultyDef(),
            new DifficultyDef { countsAsHardMode = true },
        };
        public static DifficultyDef GetDifficultyDef(DifficultyIndex index) => index >= 0 && (int)index < defs.Length ? defs[(int)index] : null;
    }

    public class Run : NetworkBehaviour
    {
        public static Run instance;
        public float ambientLevel;
        public RuleBook ruleBook = new RuleBook();
        public static event Action<Run> onRunDestroyGlobal;
        public static event Action<Run, RunReport> onClientGameOverGlobal;

        public void Awake() => instance = this;
        public void FixedUpdate() => On.RoR2.Run.Call_FixedUpdate(this, s => { });

        public void OnDestroy()
        {
            if (instance == this) instance = null;
            onRunDestroyGlobal?.Invoke(this);
        }

        /// <summary>The game over as the client sees it; the host then tears the run down.</summary>
        public void BeginGameOver(GameEndingDef gameEndingDef)
        {
            onClientGameOverGlobal?.Invoke(this, new RunReport { gameEnding = gameEndingDef, ruleBook = ruleBook });
            Destroy(gameObject);
        }
    }

    public class InfiniteTowerWaveController : MonoBehaviour { }

    public class InfiniteTowerRun : Run
    {
        public int waveIndex;
        public static event Action<InfiniteTowerWaveController> onAllEnemiesDefeatedServer;

        public void AdvanceWave(InfiniteTowerWaveController waveController)
        {
            waveIndex++;
            onAllEnemiesDefeatedServer?.Invoke(waveController);
        }
    }

    public class Stage : MonoBehaviour
    {
        public static Stage instance;
        public static event Action<Stage> onStageStartGlobal;
        public void Start() { instance = this; onStageStartGlobal?.Invoke(this); }
    }
}
