/*
 * Checks the spawned Wisp body: its base stats and their growth per level, its controller and
 * state machines, and every skill family with its locked variants in loadout order. It also checks
 * the survivor definition and the skin list. The second test picks the Nukor primary and confirms
 * that the character-select display swaps meshes to match.
 */
using System.Linq;
using RoR2;
using RoR2.Skills;
using StandIn;
using UnityEngine;
using Xunit;

namespace WispMod.Tests
{
    public class SurvivorTests
    {
        private const string prefix = "POPCORN_WARFRAMEWISP_BODY_";

        [Fact]
        public void The_spawned_wisp_grows_its_stats_by_level_and_carries_its_skill_families_with_locked_variants()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            CharacterBody wisp = Game.Wisp();
            Host.Step();

            Assert.Equal(prefix + "NAME", wisp.baseNameToken);
            // One tuple compares every level-1 stat in order: health, regen, armor, damage, attack
            // speed, move speed, crit and jump count.
            Assert.Equal((300f, 0f, 20f, 12f, 1f, 9f, 1f, 2), (wisp.maxHealth, wisp.regen, wisp.armor, wisp.damage, wisp.attackSpeed, wisp.moveSpeed, wisp.crit, wisp.maxJumpCount));
            Assert.Equal(300f, wisp.healthComponent.health);
            // Each level adds 20 health, 2 damage and 1 crit. Level 5 gives 300 + 4×20 = 380, 12 +
            // 4×2 = 20 and 1 + 4 = 5; level 10 gives 480, 30 and 10.
            wisp.level = 5;
            wisp.RecalculateStats();
            Assert.Equal((380f, 20f, 5f), (wisp.maxHealth, wisp.damage, wisp.crit));
            wisp.level = 10;
            wisp.RecalculateStats();
            Assert.Equal((480f, 30f, 10f), (wisp.maxHealth, wisp.damage, wisp.crit));

            Assert.NotNull(wisp.GetComponent<WispMod.Modules.Survivors.WispController>());
            Assert.NotNull(EntityStateMachine.FindByCustomName(wisp.gameObject, "Body"));
            Assert.NotNull(EntityStateMachine.FindByCustomName(wisp.gameObject, "Weapon"));
            Assert.Equal(prefix + "PASSIVE_NAME", wisp.skillLocator.passiveSkill.skillNameToken);

            // Each slot's variants (skill, unlockable) as the loadout screen lists them.
            string Variants(GenericSkill slot) => string.Join(",", slot.skillFamily.variants.Select(v =>
                v.skillDef.skillNameToken.Replace(prefix, "") + (v.unlockableDef ? "@" + v.unlockableDef.cachedName.Replace(prefix, "") : "")));
            Assert.Equal("PRIMARY_GUN_AUTO_NAME,PRIMARY_NUKOR_NAME@NUKOR_REWARD_ID", Variants(wisp.skillLocator.primary));
            Assert.Equal("SECONDARY_HEALTH_MOTE_NAME", Variants(wisp.skillLocator.secondary));
            Assert.Equal("UTILITY_SPAWN_WISP_NAME,UTILITY_PULL_NAME@PULL_REWARD_ID", Variants(wisp.skillLocator.utility));
            Assert.Equal("SPECIAL_BREACH_SURGE_NAME,SPECIAL_GLOOM_NAME@GLOOM_REWARD_ID,SPECIAL_ROAR_NAME@ROAR_REWARD_ID", Variants(wisp.skillLocator.special));
            // The default special starts in BreachSurgeCheckHold, not directly in a firing state.
            Assert.Equal("BreachSurgeCheckHold", wisp.skillLocator.special.skillDef.activationState.stateType.Name);
            foreach (GenericSkill slot in new[] { wisp.skillLocator.primary, wisp.skillLocator.secondary, wisp.skillLocator.utility, wisp.skillLocator.special })
                foreach (SkillFamily.Variant v in slot.skillFamily.variants)
                {
                    // Each variant's skill and activation state must be in the catalogs, and its
                    // unlockable must be the same instance the catalog returns for its name.
                    Assert.Contains(v.skillDef, SkillCatalog.allSkillDefs);
                    Assert.Contains(v.skillDef.activationState.stateType, EntityStateCatalog.allStateTypes);
                    if (v.unlockableDef) Assert.Same(v.unlockableDef, UnlockableCatalog.GetUnlockableDef(v.unlockableDef.cachedName));
                }

            SurvivorDef survivor = SurvivorCatalog.allSurvivorDefs.Single(s => s.bodyPrefab.name == "WarframeWispBody");
            Assert.Equal((prefix + "NAME", prefix + "DESCRIPTION"), (survivor.displayNameToken, survivor.descriptionToken));
            Assert.Equal(new[] { "DEFAULT", "MASTERY@MASTERYUNLOCKABLE", "VOID@VOIDUNLOCKABLE", "NOVA@NOVAUNLOCKABLE", "GHOSTSKIN@GHOSTSKIN", "NUKOR@NUKOR" },
                wisp.modelLocator.modelTransform.GetComponent<ModelSkinController>().skins.Select(s =>
                    s.nameToken.Replace(prefix, "").Replace("_SKIN_NAME", "") + (s.unlockableDef ? "@" + s.unlockableDef.cachedName.Replace(prefix, "").Replace("_REWARD_ID", "") : "")));
        }

        [Fact]
        public void The_character_select_display_shows_the_Nukor_mesh_when_the_loadout_picks_Nukor()
        {
            if (Game.Isolate(this)) return;
            Game.Start();

            // Slot 0, variant 1 is the Nukor primary, in the order the first test checks.
            Game.Choose(0, 1);
            GameObject nukorDisplay = Host.ShowDisplay("WarframeWisp");
            Host.Step();

            ChildLocator nukorLocator = nukorDisplay.GetComponentInChildren<ChildLocator>();
            Assert.True(nukorLocator.FindChild("NukorMesh").gameObject.activeSelf);
            Assert.False(nukorLocator.FindChild("FulminModel").gameObject.activeSelf);
            Assert.NotNull(nukorLocator.GetComponent<WispMod.Modules.Survivors.DisplayWeaponHandler>());
        }
    }
}
