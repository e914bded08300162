/*
 * Registers a BepInEx plugin that builds the Wisp survivor and its content at load time, then
 * changes game behaviour through runtime hooks. Awake runs a fixed sequence: config and assets;
 * state, buff, projectile and token registration; detection of optional plugins; survivor setup;
 * creation of every equipment and elite-equipment class found by reflection; content packs; hooks;
 * and network messages. Item displays wait until the game assigns content packs. The hooks change
 * stats for buffed bodies and apply damage multipliers, lifesteal and block rolls to incoming
 * hits. They also give a starting equipment, attach helper components to display models and add a
 * roar overlay material.
 */
using BepInEx;
using BepInEx.Bootstrap;
using R2API;
using R2API.Networking;
using R2API.Networking.Interfaces;
using R2API.Utils;
using RoR2;
using RoR2.ContentManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.Equipment;
using WispMod.Modules;
using WispMod.Modules.Elite;
using WispMod.Modules.Networking;
using WispMod.Modules.Networking.Nukor;
using WispMod.Modules.Survivors;

namespace WispMod
{
    /// <summary>
    /// Hard dependencies must be present for this plugin to load. Soft ones only affect load order
    /// when installed, and Awake checks separately which of them are there.
    /// </summary>
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.prefab", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.language", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.sound", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.items", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.networking", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.elites", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.content_management", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.rune580.riskofoptions", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.weliveinasociety.CustomEmotesAPI", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.DestroyedClone.AncientScepter", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.ThinkInvisible.ClassicItems", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("bubbet.riskui", BepInDependency.DependencyFlags.SoftDependency)]

    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]

    [BepInPlugin(MODUID, MODNAME, MODVERSION)]
    public class WispPlugin : BaseUnityPlugin
    {
        public const string MODUID = "com.BriviFen.WispMod";
        public const string MODNAME = "Wisp_Mod";
        public const string MODVERSION = "3.0.5";

        /// <summary>
        /// Matches the prefix of the body name token that the TakeDamage hook compares against.
        /// </summary>
        public const string developerPrefix = "POPCORN";

        public static WispPlugin instance;
        internal List<SurvivorBase> Survivors = new List<SurvivorBase>();

        /// <summary>
        /// scepterInstalled, fallbackScepter and riskUIInstalled are set in Awake from the loaded
        /// plugin list and stay false when the plugin is absent.
        /// </summary>
        public static bool scepterInstalled = false;
        public static bool fallbackScepter = false;
        public static bool betterUIInstalled = false;
        public static bool riskUIInstalled = false;

        public static Dictionary<string, CharacterMaster> summonCharacterMaster = new Dictionary<string, CharacterMaster>();

        public static Vector3 clientWispLocation;
        public static bool clientWispUpdatedRecently = false;
        /// <summary>
        /// Taken in Awake from the elite equipment whose modifier is Nullifier; RecalculateStats
        /// and TakeDamage check bodies for this buff.
        /// </summary>
        public static BuffDef nullifierEliteDef;

        void Awake()
        {
            instance = this;

            // load assets and read config
            Modules.Config.ReadConfig();
            Modules.Assets.Initialize();

            // The options menu is set up only when Risk of Options is loaded, and only after the
            // config has been read.
            if (Chainloader.PluginInfos.ContainsKey("com.rune580.riskofoptions"))
            {
                Modules.Config.SetupRiskOfOptions();
            }

            Modules.States.RegisterStates();
            Modules.Buffs.RegisterBuffs();
            Modules.Projectiles.RegisterProjectiles();
            Modules.Tokens.AddTokens();

            // If also using Ancient Scepter
            if (Chainloader.PluginInfos.ContainsKey("com.DestroyedClone.AncientScepter"))
            {
                scepterInstalled = true;
            }

            if (Chainloader.PluginInfos.ContainsKey("com.ThinkInvisible.ClassicItems"))
            {
                fallbackScepter = true;
            }

            if (Chainloader.PluginInfos.ContainsKey("bubbet.riskui"))
            {
                riskUIInstalled = true;
            }
            // survivor initialization
            new Modules.Survivors.Wisp().Initialize();

            // Every non-abstract subclass of EquipmentBase in this assembly is created with a
            // public parameterless constructor and initialised, so adding such a subclass is
            // enough to include it.
            var equipmentTypes = Assembly.GetExecutingAssembly().GetTypes().Where(type => !type.IsAbstract && type.IsSubclassOf(typeof(EquipmentBase)));

            foreach (var equipment in equipmentTypes)
            {
                EquipmentBase equipBase = (EquipmentBase)System.Activator.CreateInstance(equipment);
                equipBase.Init();
            }

            var eliteEquipmentTypes = Assembly.GetExecutingAssembly().GetTypes().Where(type => !type.IsAbstract && type.IsSubclassOf(typeof(EliteEquipmentBase)));

            foreach (var equipment in eliteEquipmentTypes)
            {
                EliteEquipmentBase equipBase = (EliteEquipmentBase)System.Activator.CreateInstance(equipment);
                equipBase.Init();
                // EliteBuffDef is read through the base type right after this instance's Init, so
                // it holds the value that call left before the next type is initialised.
                if (equipBase.EliteModifier == "Nullifier")
                {
                    nullifierEliteDef = EliteEquipmentBase.EliteBuffDef;
                }
            }

            new ContentPacks().Initialize();
            // Item displays are set in LateSetup only once the game has assigned content packs.
            ContentManager.onContentPacksAssigned += LateSetup;

            Hook();

            SetupNetworkMessages();
        }

        private void LateSetup(HG.ReadOnlyArray<ReadOnlyContentPack> obj)
        {
            SurvivorBase.instance.SetItemDisplays();
        }

        private void SetupNetworkMessages()
        {
            // Awake runs on every game instance, so server and clients register the same set of
            // message types.
            NetworkingAPI.RegisterMessageType<GloomSpawnNetworkRequest>();
            NetworkingAPI.RegisterMessageType<PerformPullNetworkRequest>();
            NetworkingAPI.RegisterMessageType<ClientMoteSpawnNetworkRequest>();
            NetworkingAPI.RegisterMessageType<ServerMoteShadowNetworkRequest>();
            NetworkingAPI.RegisterMessageType<ServerForceMotePlacementAnimNetworkRequest>();
            NetworkingAPI.RegisterMessageType<ClientWispSpawnNetworkRequest>();
            NetworkingAPI.RegisterMessageType<ClientWispChildPositionNetworkRequest>();
            NetworkingAPI.RegisterMessageType<ClientWispDestroyNetworkRequest>();
            NetworkingAPI.RegisterMessageType<ServerForceFallStateNetworkRequest>();
            NetworkingAPI.RegisterMessageType<ServerForceSolGateStateNetworkRequest>();
            NetworkingAPI.RegisterMessageType<ServerForceSolGateEquipmentNetworkRequest>();
            NetworkingAPI.RegisterMessageType<ServerWispChildPositionNetworkRequest>();
            NetworkingAPI.RegisterMessageType<NullifierEliteRemoveOneStockNetworkRequest>();
            NetworkingAPI.RegisterMessageType<NukorEffectOnNetworkRequest>();
            NetworkingAPI.RegisterMessageType<NukorEffectOffNetworkRequest>();
        }

        void Hook()
        {
            On.RoR2.CharacterBody.RecalculateStats += CharacterBody_RecalculateStats;

            On.RoR2.HealthComponent.TakeDamage += HealthComponent_TakeDamage;

            On.RoR2.CharacterMaster.Start += CharacterMaster_Start;

            On.RoR2.CharacterModel.Start += CharacterModel_Start;

            //buffs
            On.RoR2.CharacterModel.UpdateOverlays += CharacterModel_UpdateOverlays;

            if (Chainloader.PluginInfos.ContainsKey("com.weliveinasociety.CustomEmotesAPI"))
            {
                // Hooked only when CustomEmotesAPI is loaded, because the handler calls that
                // plugin's API.
                On.RoR2.SurvivorCatalog.Init += SurvivorCatalog_Init;
            }
        }

        private void SurvivorCatalog_Init(On.RoR2.SurvivorCatalog.orig_Init orig)
        {
            // orig runs first so allSurvivorDefs is filled before the search.
            orig();
            foreach (SurvivorDef survivorDef in SurvivorCatalog.allSurvivorDefs)
            {
                if (survivorDef.bodyPrefab.name == "WarframeWispBody")
                {
                    EmotesAPI.CustomEmotesAPI.ImportArmature(survivorDef.bodyPrefab, Assets.mainAssetBundle.LoadAsset<GameObject>("HumanoidWisp"), 0, true);
                }
            }
        }

        private void CharacterMaster_Start(On.RoR2.CharacterMaster.orig_Start orig, CharacterMaster self)
        {
            // After orig, a master whose body prefab name contains WarframeWisp gets the Sol Gate
            // equipment if the config option is on.
            orig(self);
            if (self.bodyPrefab)
            {
                if (self.bodyPrefab.name.Contains("WarframeWisp") && Modules.Config.spawnWithSolGate.Value)
                {
                    self.inventory.GiveEquipmentString("EQUIPMENT_SOL_GATE");
                }
            }
        }

        private void CharacterBody_RecalculateStats(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
        {
            // Every change below is made after orig, so it acts on the stats orig has just
            // computed for this recalculation.
            orig(self);

            if (self.HasBuff(Buffs.healthmoteBuff))
            {
                self.regen += StaticValues.moteRegen;
                // A health mote also removes one-shot protection whenever the buff is present at
                // recalculation.
                self.hasOneShotProtection = false;
            }

            if (self.HasBuff(Buffs.hastemoteBuff))
            {
                self.moveSpeed *= StaticValues.moteMoveSpeed;
                self.attackSpeed *= StaticValues.moteAttackSpeed;
            }

            if (self.HasBuff(Buffs.gloomDebuff))
            {
                self.moveSpeed *= StaticValues.gloomSlowReduction;
                // Gloom cuts attack speed to a fifth, so 1.5 becomes 0.3.
                self.attackSpeed *= 0.2f;
            }

            if (self.HasBuff(Buffs.gloomLifestealBuff) || self.HasBuff(Buffs.gloomScepterLifestealBuff) || self.HasBuff(Buffs.gloomDebuff))
            {
                // Any of the three gloom buffs makes sure the body has one GloomEffectController.
                // The lookup stops a second one being added, and charbody is set only when the
                // controller is created.
                WispMod.SkillStates.Wisp.Gloom.GloomEffectController controller = self.gameObject.GetComponent<WispMod.SkillStates.Wisp.Gloom.GloomEffectController>();
                if (!controller)
                {
                    controller = self.gameObject.AddComponent<WispMod.SkillStates.Wisp.Gloom.GloomEffectController>();
                    controller.charbody = self;
                }
            }

            if (self.HasBuff(Buffs.roarBuff))
            {
                // With both roar buffs, the scepter bonus applies to damage already raised by
                // roar. A base of 10 with multipliers of 0.5 each ends at 22.5.
                self.damage += self.damage * StaticValues.roarAttackBuffMultiplier;
            }

            if (self.HasBuff(Buffs.roarScepterBuff))
            {
                self.damage += self.damage * StaticValues.roarAttackScepterBuffMultiplier;
            }

            // The armour bonus is skipped for bodies that also carry the nullifier elite buff.
            if (self.HasBuff(Buffs.nullifierArmourBuff) && !self.HasBuff(nullifierEliteDef))
            { 
                self.armor += Modules.Config.nullifierArmourBuff.Value;
            }
        }

        private void HealthComponent_TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo damageInfo)
        {
            // Every change here happens before orig, so vanilla damage handling sees the adjusted
            // damage and rejection flag.
            bool damageComesFromSomewhere = damageInfo?.attacker != null;

            if (damageComesFromSomewhere)
            {
                // The two breach debuffs stack multiplicatively and apply only when the hit has an
                // attacker.
                if (self.body.HasBuff(Buffs.breachsurgeDebuff.buffIndex))
                {
                    damageInfo.damage *= StaticValues.breachSurgeDebuffDamage;
                }

                if (self.body.HasBuff(Buffs.breachsurgescepterDebuff.buffIndex))
                {
                    damageInfo.damage *= StaticValues.breachSurgeScepterDebuffDamage;
                }
            }

            // Only the Wisp body, matched by its name token, has these two exact damage-type
            // combinations rejected; a hit with any further flag does not match.
            if (self.body.baseNameToken == "POPCORN_WARFRAMEWISP_BODY_NAME")
            {
                DamageType friendlyFireOrAuto = DamageType.NonLethal | DamageType.FallDamage;
                DamageType friendlyFireOrAutoVoid = DamageType.FallDamage | DamageType.BypassOneShotProtection;
                if (damageInfo.damageType == friendlyFireOrAuto || damageInfo.damageType == friendlyFireOrAutoVoid)
                {
                    damageInfo.rejected = true;
                    //ground slam so hard it forces wisp to go to fall
                    if (damageInfo.damage > self.body.maxHealth / StaticValues.fallDamageRatioTrigger)
                    {
                        new ServerForceFallStateNetworkRequest(self.body.masterObjectId).Send(NetworkDestination.Clients);
                    }
                    damageInfo.damage = 0;
                }
            }

            if (damageInfo.attacker)
            {
                CharacterBody attackerCharacterBody = damageInfo.attacker.GetComponent<CharacterBody>();
                if (attackerCharacterBody)
                {
                    // The lifesteal buff heals only when the victim has gloom, while the scepter
                    // buff heals on every hit. Both heal from the damage as already changed above,
                    // so 100 damage with a ratio of 0.1 heals 10.
                    if (attackerCharacterBody.HasBuff(Buffs.gloomLifestealBuff))
                    {
                        if (self.body.HasBuff(Buffs.gloomDebuff))
                        {
                            attackerCharacterBody.healthComponent.Heal(damageInfo.damage * StaticValues.gloomLifestealRatio, damageInfo.procChainMask, true);
                        }
                    }

                    if (attackerCharacterBody.HasBuff(Buffs.gloomScepterLifestealBuff))
                    {
                        attackerCharacterBody.healthComponent.Heal(damageInfo.damage * StaticValues.gloomLifestealRatio, damageInfo.procChainMask, true);
                    }
                }
            }

            if (self.body)
            {
                // Only player-controlled bodies with the nullifier elite buff roll to block.
                if (self.body.HasBuff(nullifierEliteDef) && self.body.isPlayerControlled)
                {
                    // With a configured chance of 25, a hit is blocked when the roll from 0 to 100
                    // is 25 or less, which is about a quarter of hits.
                    if (UnityEngine.Random.Range(0f, 100f) <= Modules.Config.nullifierBlockChance.Value)
                    {
                        //visual
                        EffectData effectData = new EffectData
                        {
                            origin = damageInfo.position,
                            rotation = Util.QuaternionSafeLookRotation((damageInfo.force != Vector3.zero) ? damageInfo.force : UnityEngine.Random.onUnitSphere)
                        };

                        EffectManager.SpawnEffect(HealthComponent.AssetReferences.bearEffectPrefab, effectData, true);
                        //actual
                        damageInfo.rejected = true;
                    }
                }
            }
            orig(self, damageInfo);
        }

        private void CharacterModel_Start(On.RoR2.CharacterModel.orig_Start orig, CharacterModel self)
        {
            orig(self);
            //fulmin, nukor
            if (self.gameObject.name.Contains("WarframeWispDisplay"))
            {
                // Display models named WarframeWispDisplay get a DisplayWeaponHandler that links
                // the FulminModel mesh to the GunHolsterPos child. It is added only if none exists
                // and the model has a ChildLocator.
                Modules.Survivors.DisplayWeaponHandler handler = self.gameObject.GetComponent<Modules.Survivors.DisplayWeaponHandler>();
                if (!handler)
                {
                    ChildLocator cl = self.gameObject.GetComponent<ChildLocator>();
                    if (cl)
                    {
                        Transform meshTransform = cl.FindChild("FulminModel");
                        Transform targetTransform = cl.FindChild("GunHolsterPos");
                        handler = self.gameObject.AddComponent<Modules.Survivors.DisplayWeaponHandler>();
                        handler.meshTransform = meshTransform;
                        handler.targetTransform = targetTransform;
                    }
                }
                // A WispDisplayPrimaryController is likewise added once, holding the Fulmin and
                // Nukor child objects.
                WispDisplayPrimaryController wdpc = self.gameObject.GetComponent<WispDisplayPrimaryController>();
                if (!wdpc)
                {
                    ChildLocator cl = self.gameObject.GetComponent<ChildLocator>();
                    Transform fulmin = cl.FindChild("FulminModel");
                    Transform nukor = cl.FindChild("NukorMesh");
                    wdpc = self.gameObject.AddComponent<WispDisplayPrimaryController>();
                    wdpc.fulmin = fulmin.gameObject;
                    wdpc.nukor = nukor.gameObject;
                }
            }
        }

        private void CharacterModel_UpdateOverlays(On.RoR2.CharacterModel.orig_UpdateOverlays orig, CharacterModel self)
        {
            // Runs after orig has filled in the vanilla overlays, so the roar overlay goes after
            // them.
            orig(self);
            if (self)
            {
                if (self.body)
                {
                    // Either roar buff shows the same roar overlay material.
                    LiterallyGarbageOverlayFunction(Assets.roarOverlayBuff, self.body.HasBuff(Buffs.roarBuff) || 
                        self.body.HasBuff(Buffs.roarScepterBuff), self);
                }
            }
        }
        /// <summary>
        /// Adds overlayMaterial at index activeOverlayCount and advances the count when condition
        /// holds. When the count already equals maxOverlays, nothing is added, which keeps the
        /// index inside the array.
        /// </summary>
        internal static void LiterallyGarbageOverlayFunction(Material overlayMaterial, bool condition, CharacterModel model)
        {
            if (model.activeOverlayCount >= CharacterModel.maxOverlays)
            {
                return;
            }
            if (condition)
            {
                model.currentOverlays[model.activeOverlayCount++] = overlayMaterial;
            }
        }
    }
}
