/*
 * Builds the Wisp survivor at load time from cloned game prefabs. InitializeCharacter turns a copy
 * of Commando's body into the Wisp, with its own stats, model, hurtbox and controller, and also
 * builds the Will-O-Wisp clone body and master. The other three methods fill in the unlockables,
 * skill definitions and families, and skins. SurvivorBase.Initialize calls them in the order
 * character, unlockables, skills, skins, and that order matters: skills and skins attach the
 * unlockables, and all of them work on the body prefab made first. Everything made is added to
 * ContentPacks' static lists, which reach the game when the content pack loads.
 */
using EntityStates;
using R2API;
using RoR2;
using RoR2.Skills;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using WispMod.Modules.Achievements;
using WispMod.SkillStates;
using WispMod.SkillStates.Wisp;
using WispMod.SkillStates.Wisp.Gloom;
using WispMod.SkillStates.Wisp.Motes;
using WispMod.SkillStates.Wisp.WillOWisp;

namespace WispMod.Modules.Survivors
{
    /// <summary>
    /// The Wisp survivor: its body, display, masters, skills, skins and unlockables.
    /// </summary>
    internal class Wisp : SurvivorBase
    {
        /// <summary>
        /// Prefix for every token and skill name below; for example,
        /// CreateSkillDef("PRIMARY_NUKOR", ...) gives the name token prefix + "PRIMARY_NUKOR_NAME".
        /// </summary>
        internal const string prefix = WispPlugin.developerPrefix + "_WARFRAMEWISP_BODY_";
        internal override string bodyName => "WarframeWisp";

        /// <summary>
        /// Filled by InitializeSkills and null before it runs.
        /// </summary>
        internal static SkillDef fulminAutoSkillDef, fulminSemiSkillDef, nukorSkillDef;
        internal static SkillDef healthmoteSkillDef, hastemoteSkillDef, emptyMoteSkillDef;
        internal static SkillDef willOWispSkillDef, willOWispReactivate, pullSkillDef;
        internal static SkillDef breachSurgeSkillDef, gloomSkillDef, roarSkillDef;
        internal static SkillDef scepterBreachSurgeSkillDef, scepterGloomSkillDef, scepterRoarSkillDef;

        /// <summary>
        /// The master of the spectral clone that Will-O-Wisp casts forward.
        /// </summary>
        internal static GameObject willOWispPrefab;

        /// <summary>
        /// Filled by InitializeUnlockables and read by InitializeSkills and InitializeSkins, so
        /// both must run after it. Otherwise the variants and skins would get a null unlockable and
        /// be open from the start.
        /// </summary>
        private UnlockableDef masteryUnlockable, voidUnlockable, novaUnlockable, ghostUnlockable;
        private UnlockableDef nukorUnlockable, pullUnlockable, gloomUnlockable, roarUnlockable;

        internal override void InitializeCharacter()
        {
            // Cloning Commando's body brings along the components this code reads later:
            // ModelLocator, HealthComponent, SkillLocator and Commando's GenericSkills.
            bodyPrefab = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody"), fullBodyName);
            CharacterBody body = bodyPrefab.GetComponent<CharacterBody>();
            body.baseNameToken = prefix + "NAME";
            body.subtitleNameToken = prefix + "SUBTITLE";
            body.bodyColor = new Color(0.9f, 0.8f, 0.3f);
            body.baseMaxHealth = StaticValues.baseHealth;
            body.levelMaxHealth = StaticValues.healthGrowth;
            body.baseRegen = StaticValues.baseRegen;
            body.levelRegen = StaticValues.regenGrowth;
            body.baseArmor = StaticValues.baseArmor;
            body.levelArmor = StaticValues.armorGrowth;
            body.baseDamage = StaticValues.baseDamage;
            body.levelDamage = StaticValues.damageGrowth;
            body.baseAttackSpeed = StaticValues.baseAttackSpeed;
            body.levelAttackSpeed = StaticValues.attackSpeedGrowth;
            // No per-level movement speed is set here, so that field keeps the value the Commando
            // clone had.
            body.baseMoveSpeed = StaticValues.baseMovementSpeed;
            body.baseCrit = StaticValues.baseCrit;
            body.levelCrit = StaticValues.critGrowth;
            body.baseJumpCount = StaticValues.jumpCount;

            ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
            // DestroyImmediate removes the old model at once rather than at the end of the frame,
            // so the body never holds two models while the lines below run.
            UnityEngine.Object.DestroyImmediate(modelLocator.modelTransform.gameObject);
            GameObject model = UnityEngine.Object.Instantiate(Assets.mainPrefab, modelLocator.modelBaseTransform);
            // ModelLocator must point at the new model, because InitializeSkins and
            // SetItemDisplays find the model through it.
            modelLocator.modelTransform = model.transform;
            CharacterModel characterModel = model.AddComponent<CharacterModel>();
            characterModel.body = body;
            characterModel.baseRendererInfos = Utils.ItemHelpers.ItemDisplaySetup(model, false);
            // A hurtbox under the new model, linked to the body's health component, gives incoming
            // hits something on the Wisp to land on.
            GameObject hurtBox = new GameObject("MainHurtbox");
            hurtBox.transform.SetParent(model.transform, false);
            hurtBox.AddComponent<HurtBox>().healthComponent = bodyPrefab.GetComponent<HealthComponent>();
            // Added before the clone is made at the next InstantiateClone, which is why the clone
            // has to remove it again.
            bodyPrefab.AddComponent<WispController>();

            displayPrefab = Assets.displayPrefab;

            // Pointing the cloned master at the new body means spawning this master spawns the
            // Wisp.
            masterPrefab = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/CommandoMonsterMaster"), bodyName + "Master");
            masterPrefab.GetComponent<CharacterMaster>().bodyPrefab = bodyPrefab;

            survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.name = bodyName;
            survivorDef.cachedName = bodyName;
            survivorDef.bodyPrefab = bodyPrefab;
            survivorDef.displayPrefab = displayPrefab;
            survivorDef.primaryColor = body.bodyColor;
            survivorDef.displayNameToken = prefix + "NAME";
            survivorDef.descriptionToken = prefix + "DESCRIPTION";
            survivorDef.outroFlavorToken = prefix + "OUTRO_FLAVOR";
            survivorDef.mainEndingEscapeFailureFlavorToken = prefix + "OUTRO_FAILURE";
            survivorDef.desiredSortPosition = 100f;

            // The spectral image: the same body under its own name, without the Wisp's controller.
            GameObject cloneBody = PrefabAPI.InstantiateClone(bodyPrefab, "WillOWispBody");
            // A separate name token lets the clone show its own name while sharing every other
            // setting with the Wisp body.
            cloneBody.GetComponent<CharacterBody>().baseNameToken = prefix + "WILLOWISP_NAME";
            UnityEngine.Object.DestroyImmediate(cloneBody.GetComponent<WispController>());
            willOWispPrefab = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/CommandoMonsterMaster"), "WillOWispMaster");
            // The clone master spawns the clone body, not the Wisp body.
            willOWispPrefab.GetComponent<CharacterMaster>().bodyPrefab = cloneBody;
            willOWispPrefab.AddComponent<WillOWispController>();

            // Both bodies and both masters are registered, so each can be found by catalog.
            ContentPacks.bodyPrefabs.Add(bodyPrefab);
            ContentPacks.bodyPrefabs.Add(cloneBody);
            ContentPacks.masterPrefabs.Add(masterPrefab);
            ContentPacks.masterPrefabs.Add(willOWispPrefab);
            ContentPacks.survivorDefs.Add(survivorDef);
            // Registered as networked prefabs so that, once the server spawns them, they also
            // appear on clients.
            ContentPacks.networkPrefabs.AddRange(new[] { Assets.healthMotePrefab, Assets.hasteMotePrefab, Assets.gloomEffectPrefab, Assets.beam });
            // Only the tracer and the one-shot Nukor beam become effect definitions; the looping
            // NukorBeam does not.
            ContentPacks.effectDefs.Add(new EffectDef(Assets.tracerEffectPrefab));
            ContentPacks.effectDefs.Add(new EffectDef(Assets.NukorBeamNoLoop));

            // Motes may be placed again from the start of each stage.
            Stage.onStageStartGlobal += stage => WispController.currentnumberofmotes = 0;
        }

        internal override void InitializeUnlockables()
        {
            // Each call creates the achievement class once to read its data and adds the resulting
            // definition to ContentPacks.
            masteryUnlockable = Unlockables.AddUnlockable<WarframeWispMasteryAchievement>();
            voidUnlockable = Unlockables.AddUnlockable<WarframeWispVoidAchievement>();
            novaUnlockable = Unlockables.AddUnlockable<WarframeWispNovaAchievement>();
            ghostUnlockable = Unlockables.AddUnlockable<WarframeWispGhostSkinAchievement>();
            nukorUnlockable = Unlockables.AddUnlockable<WarframeWispNukorAchievement>();
            pullUnlockable = Unlockables.AddUnlockable<WarframeWispPullAchievement>();
            gloomUnlockable = Unlockables.AddUnlockable<WarframeWispGloomAchievement>();
            roarUnlockable = Unlockables.AddUnlockable<WarframeWispRoarAchievement>();
        }

        internal override void InitializeSkills()
        {
            // Removes Commando's skills, so the body ends up with only the four families added
            // below.
            foreach (GenericSkill skill in bodyPrefab.GetComponents<GenericSkill>())
            {
                // DestroyImmediate keeps removed skills out of any later GetComponents call on the
                // prefab.
                UnityEngine.Object.DestroyImmediate(skill);
            }

            SkillLocator skillLocator = bodyPrefab.GetComponent<SkillLocator>();
            skillLocator.passiveSkill = new SkillLocator.PassiveSkill
            {
                enabled = true,
                skillNameToken = prefix + "PASSIVE_NAME",
                skillDescriptionToken = prefix + "PASSIVE_DESCRIPTION"
            };

            // Both firing modes share one magazine: switching keeps the ammo, and WispController
            // refills it instead of the skill's own cooldown.
            fulminAutoSkillDef = CreateSkillDef("PRIMARY_GUN_AUTO", typeof(FulminAuto), 0f, StaticValues.fulminMaxAmmo, InterruptPriority.Any, "KEYWORD_AUTO", "KEYWORD_SEMI");
            // Requiring and consuming the same amount means a shot fires only if its full cost is
            // in the magazine. For example, with a magazine of 30 and a cost of 2 per shot, 15
            // shots are possible.
            fulminAutoSkillDef.stockToConsume = StaticValues.fulminAutoAmmoConsumption;
            fulminAutoSkillDef.requiredStock = StaticValues.fulminAutoAmmoConsumption;
            // With a recharge of 0 and rechargeStock 0, the magazine never refills on its own.
            fulminAutoSkillDef.rechargeStock = 0;
            fulminAutoSkillDef.fullRestockOnAssign = false;
            // Same magazine size as auto; only the cost per shot differs. It is not offered as a
            // Primary variant below.
            fulminSemiSkillDef = CreateSkillDef("PRIMARY_GUN_SEMI", typeof(FulminSemi), 0f, StaticValues.fulminMaxAmmo, InterruptPriority.Any, "KEYWORD_SEMI", "KEYWORD_AUTO");
            fulminSemiSkillDef.stockToConsume = StaticValues.fulminSemiAmmoConsumption;
            fulminSemiSkillDef.requiredStock = StaticValues.fulminSemiAmmoConsumption;
            fulminSemiSkillDef.rechargeStock = 0;
            fulminSemiSkillDef.fullRestockOnAssign = false;
            // One stock that is never consumed keeps Nukor always ready to fire.
            nukorSkillDef = CreateSkillDef("PRIMARY_NUKOR", typeof(Nukor), 0f, 1, InterruptPriority.Any);
            nukorSkillDef.stockToConsume = 0;

            healthmoteSkillDef = CreateSkillDef("SECONDARY_HEALTH_MOTE", typeof(VitalityMote), 1f, 1, InterruptPriority.Skill, "KEYWORD_HEALTH", "KEYWORD_HASTE");
            // mustKeyPress means holding the key does not repeat the skill; each use needs a new
            // press.
            healthmoteSkillDef.mustKeyPress = true;
            // Like emptyMoteSkillDef, this is not a Secondary variant below.
            hastemoteSkillDef = CreateSkillDef("SECONDARY_HASTE_MOTE", typeof(HasteMote), 1f, 1, InterruptPriority.Skill, "KEYWORD_HASTE", "KEYWORD_HEALTH");
            hastemoteSkillDef.mustKeyPress = true;
            emptyMoteSkillDef = CreateSkillDef("SECONDARY_EMPTY_MOTE", typeof(Idle), 0f, 0, InterruptPriority.Skill);

            willOWispSkillDef = CreateSkillDef("UTILITY_SPAWN_WISP", typeof(WillOWispActivate), 10f, 1, InterruptPriority.Skill, "KEYWORD_SPECTRAL_IMAGE");
            willOWispSkillDef.mustKeyPress = true;
            // The slot's stock is shared: the reactivation holds none and takes none, so Will-O-Wisp
            // comes back empty and recharges its 10 s from there.
            willOWispSkillDef.fullRestockOnAssign = false;
            willOWispReactivate = CreateSkillDef("UTILITY_TELEPORT", typeof(WillOWispReactivate), 0f, 0, InterruptPriority.Skill, "KEYWORD_SPECTRAL_IMAGE");
            willOWispReactivate.mustKeyPress = true;
            // maxStock is 0, so without requiredStock 0 the reactivation could never fire.
            willOWispReactivate.requiredStock = 0;
            willOWispReactivate.stockToConsume = 0;
            pullSkillDef = CreateSkillDef("UTILITY_PULL", typeof(PullState), 8f, 1, InterruptPriority.Skill);
            pullSkillDef.mustKeyPress = true;

            breachSurgeSkillDef = CreateSkillDef("SPECIAL_BREACH_SURGE", typeof(BreachSurgeCheckHold), 12f, 1, InterruptPriority.Skill);
            gloomSkillDef = CreateSkillDef("SPECIAL_GLOOM", typeof(GloomState), 20f, 1, InterruptPriority.Skill);
            roarSkillDef = CreateSkillDef("SPECIAL_ROAR", typeof(Roar), 15f, 1, InterruptPriority.Skill);
            scepterBreachSurgeSkillDef = CreateSkillDef("SCEPTER_SPECIAL_BREACH_SURGE", typeof(BreachSurgeCheckHoldScepter), 12f, 1, InterruptPriority.Skill);
            scepterGloomSkillDef = CreateSkillDef("SCEPTER_SPECIAL_GLOOM", typeof(GloomScepterState), 20f, 1, InterruptPriority.Skill);
            scepterRoarSkillDef = CreateSkillDef("SCEPTER_SPECIAL_ROAR", typeof(RoarScepter), 15f, 1, InterruptPriority.Skill);
            // Sets mustKeyPress on all six specials in one pass, scepter versions included.
            foreach (SkillDef special in new[] { breachSurgeSkillDef, gloomSkillDef, roarSkillDef, scepterBreachSurgeSkillDef, scepterGloomSkillDef, scepterRoarSkillDef })
            {
                special.mustKeyPress = true;
            }

            // Started by a message rather than a skill.
            States.entityStates.Add(typeof(MotePlacementAnimState));

            // A variant's unlockableDef locks it; a variant with none, such as Fulmin here, is
            // always available.
            skillLocator.primary = AddSkillFamily("Primary", new SkillFamily.Variant { skillDef = fulminAutoSkillDef }, new SkillFamily.Variant { skillDef = nukorSkillDef, unlockableDef = nukorUnlockable });
            skillLocator.secondary = AddSkillFamily("Secondary", new SkillFamily.Variant { skillDef = healthmoteSkillDef });
            skillLocator.utility = AddSkillFamily("Utility", new SkillFamily.Variant { skillDef = willOWispSkillDef }, new SkillFamily.Variant { skillDef = pullSkillDef, unlockableDef = pullUnlockable });
            skillLocator.special = AddSkillFamily("Special", new SkillFamily.Variant { skillDef = breachSurgeSkillDef },
                new SkillFamily.Variant { skillDef = gloomSkillDef, unlockableDef = gloomUnlockable }, new SkillFamily.Variant { skillDef = roarSkillDef, unlockableDef = roarUnlockable });

            // AncientScepter is used when it is present, and ClassicItems only without it. With
            // neither, the scepter skill definitions still exist and reach the content but are
            // tied to no scepter.
            if (WispPlugin.scepterInstalled)
            {
                RegisterAncientScepterSkills();
            }
            else if (WispPlugin.fallbackScepter)
            {
                RegisterClassicItemsScepterSkills();
            }
        }

        /// <summary>
        /// Only called when AncientScepter is loaded, so its types are touched only then.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterAncientScepterSkills()
        {
            // The last argument is the variant index in the Special family (0 breach surge, 1
            // gloom, 2 roar), which matches the order given to AddSkillFamily.
            AncientScepter.AncientScepterItem.instance.RegisterScepterSkill(scepterBreachSurgeSkillDef, fullBodyName, SkillSlot.Special, 0);
            AncientScepter.AncientScepterItem.instance.RegisterScepterSkill(scepterGloomSkillDef, fullBodyName, SkillSlot.Special, 1);
            AncientScepter.AncientScepterItem.instance.RegisterScepterSkill(scepterRoarSkillDef, fullBodyName, SkillSlot.Special, 2);
        }

        /// <summary>
        /// Only called when ClassicItems is loaded and AncientScepter is not.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterClassicItemsScepterSkills()
        {
            // Same indices as for AncientScepter: 0 breach surge, 1 gloom, 2 roar.
            ThinkInvisible.ClassicItems.Scepter.instance.RegisterScepterSkill(scepterBreachSurgeSkillDef, fullBodyName, SkillSlot.Special, 0);
            ThinkInvisible.ClassicItems.Scepter.instance.RegisterScepterSkill(scepterGloomSkillDef, fullBodyName, SkillSlot.Special, 1);
            ThinkInvisible.ClassicItems.Scepter.instance.RegisterScepterSkill(scepterRoarSkillDef, fullBodyName, SkillSlot.Special, 2);
        }

        internal override void InitializeSkins()
        {
            GameObject model = bodyPrefab.GetComponent<ModelLocator>().modelTransform.gameObject;
            ModelSkinController skinController = model.AddComponent<ModelSkinController>();
            // The default skin has no unlockable, so it is always open. The Nukor skin shares its
            // unlockable with the Nukor primary, so one achievement opens both.
            skinController.skins = new[]
            {
                CreateSkinDef("DEFAULT_SKIN_NAME", null, model),
                CreateSkinDef("MASTERY_SKIN_NAME", masteryUnlockable, model),
                CreateSkinDef("VOID_SKIN_NAME", voidUnlockable, model),
                CreateSkinDef("NOVA_SKIN_NAME", novaUnlockable, model),
                CreateSkinDef("GHOSTSKIN_SKIN_NAME", ghostUnlockable, model),
                CreateSkinDef("NUKOR_SKIN_NAME", nukorUnlockable, model)
            };
        }

        private static SkinDef CreateSkinDef(string token, UnlockableDef unlockableDef, GameObject model)
        {
            SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
            skinDef.name = prefix + token;
            skinDef.nameToken = prefix + token;
            skinDef.unlockableDef = unlockableDef;
            // The skin's icon comes from its unlockable's achievement icon, so a skin with no
            // unlockable gets no icon.
            skinDef.icon = unlockableDef ? unlockableDef.achievementIcon : null;
            // Every skin's root object is the same model, the one found through ModelLocator.
            skinDef.rootObject = model;
            return skinDef;
        }

        /// <summary>
        /// Every skill is set to run on the Weapon state machine, with name and skillName both set
        /// to prefix + token, and each keyword prefixed the same way. The definition is added to
        /// ContentPacks, and a state type from this assembly is added to States.entityStates once,
        /// however many skills use it.
        /// </summary>
        private static SkillDef CreateSkillDef(string token, Type state, float rechargeInterval, int maxStock, InterruptPriority interruptPriority, params string[] keywords)
        {
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.name = prefix + token;
            skillDef.skillName = prefix + token;
            skillDef.skillNameToken = prefix + token + "_NAME";
            skillDef.skillDescriptionToken = prefix + token + "_DESCRIPTION";
            // For example, "KEYWORD_AUTO" becomes prefix + "KEYWORD_AUTO".
            skillDef.keywordTokens = keywords.Select(keyword => prefix + keyword).ToArray();
            skillDef.activationState = new SerializableEntityStateType(state);
            // All skills share the Weapon machine, so only one of these activation states runs on
            // it at a time.
            skillDef.activationStateMachineName = "Weapon";
            skillDef.interruptPriority = interruptPriority;
            skillDef.baseRechargeInterval = rechargeInterval;
            skillDef.baseMaxStock = maxStock;
            ContentPacks.skillDefs.Add(skillDef);
            // The mod's content adds only its own states; the game holds its own (Idle).
            if (state.Assembly == typeof(Wisp).Assembly && !States.entityStates.Contains(state))
            {
                States.entityStates.Add(state);
            }
            return skillDef;
        }

        /// <summary>
        /// Creates a family holding the variants in the given order, registers it, and adds a
        /// GenericSkill to the body prefab that uses it. With the default variant index left at 0,
        /// the first variant is the default.
        /// </summary>
        private GenericSkill AddSkillFamily(string slotName, params SkillFamily.Variant[] variants)
        {
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            // For "Primary" this gives WarframeWispBodyPrimaryFamily, and the skill's own name
            // below is WarframeWispBodyPrimary.
            skillFamily.name = fullBodyName + slotName + "Family";
            skillFamily.variants = variants;
            ContentPacks.skillFamilies.Add(skillFamily);
            GenericSkill skill = bodyPrefab.AddComponent<GenericSkill>();
            skill.skillName = fullBodyName + slotName;
            skill._skillFamily = skillFamily;
            return skill;
        }
    }
}
