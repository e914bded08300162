/*
 * Spawns beetles carrying the Nullifier elite equipment and checks what its bubble does to each
 * side. Near an elite, the Wisp's secondary, utility and special become the captain's nullified
 * skill and its vision is cut. Another monster in the bubble gains armour, and a player turret
 * whose owner has no body is destroyed. Leaving the bubble restores all of it once the debuff
 * length has passed. A Wisp holding the aspect blocks hits by a config chance, slows monsters in
 * its own bubble, and wears the elite material and halo only while it holds the equipment. The
 * expected values are read from the live Config entries.
 */
using System.Collections.Generic;
using System.Linq;
using RoR2;
using RoR2.Skills;
using StandIn;
using UnityEngine;
using WispMod.Modules;
using WispMod.Modules.Elite;
using WispMod.Modules.Elites;
using Xunit;

namespace WispMod.Tests
{
    public class NullifierTests
    {
        /// <summary>
        /// Only the first activeOverlayCount entries of currentOverlays are live overlays.
        /// </summary>
        private static IEnumerable<Material> Overlays(CharacterBody body)
        {
            CharacterModel model = body.modelLocator.modelTransform.GetComponent<CharacterModel>();
            return model.currentOverlays.Take(model.activeOverlayCount);
        }

        /// <summary>
        /// The halo is searched under the model's Head child, so null means the body wears no halo.
        /// </summary>
        private static HaloSpinner Halo(CharacterBody body) => body.modelLocator.modelTransform.GetComponent<ChildLocator>().FindChild("Head").GetComponentInChildren<HaloSpinner>();

        [Fact]
        public void A_nullifier_elites_bubble_nullifies_the_players_skills_and_armours_the_other_monster()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            // The Wisp at z = 2 and the other beetle at z = -2 are both 2 units from the elite at
            // the origin.
            CharacterBody wisp = Game.Wisp(new Vector3(0f, 0f, 2f));
            CharacterBody elite = Host.SpawnMonster("BeetleBody", Vector3.zero, TeamIndex.Monster, AffixNullifier.instance.EliteEquipmentDef);
            CharacterBody other = Game.Monster(-2f);
            Host.Step();
            // Both are beetles, so the elite's health and damage must equal the plain beetle's
            // times the two config multipliers.
            Assert.Equal((other.maxHealth * Config.nullifierBaseHealthMultiplier.Value, other.damage * Config.nullifierBaseDamageMultiplier.Value), (elite.maxHealth, elite.damage));
            SkillDef secondary = wisp.skillLocator.secondary.skillDef;
            float armor = other.armor;

            // Six seconds let the bubble reach both bodies before the checks run.
            Host.Run(6f);
            Assert.True(wisp.HasBuff(Buffs.nullifierDebuff));
            foreach (GenericSkill skill in new[] { wisp.skillLocator.secondary, wisp.skillLocator.utility, wisp.skillLocator.special })
                Assert.Same(Assets.captainNullifiedSkill, skill.skillDef);
            Assert.True(other.HasBuff(Buffs.nullifierArmourBuff));
            Assert.Equal(armor + Config.nullifierArmourBuff.Value, other.armor);
            Assert.Equal(Config.nullifierVisionDistancePenalty.Value, wisp.visionDistance);
            // The elite wears its material and its halo on its head, whose rings spin.
            Assert.Contains(AffixNullifier.instance.EliteMaterial, Overlays(elite));
            // The third child of the halo is the ring whose local rotation must change within one
            // step.
            Transform ring = Halo(elite).transform.GetChild(2);
            Quaternion turn = ring.localRotation;
            Host.Step();
            Assert.NotEqual(turn, ring.localRotation);

            // An engineer's turret whose owner has no body is destroyed in the bubble.
            CharacterBody turret = Host.SpawnMonster("EngiTurretBody", new Vector3(0f, 0f, 1f), TeamIndex.Player);
            Host.Run(0.5f);
            // A destroyed Unity object converts to false.
            Assert.False(turret);

            wisp.transform.position = new Vector3(0f, 0f, 100f);
            // Half a second past the debuff length out of reach clears the debuff, returns vision
            // to infinity and puts back the original skills.
            Host.Run(Config.nullifierBaseDebuffLength.Value + 0.5f);
            Assert.False(wisp.HasBuff(Buffs.nullifierDebuff));
            Assert.Equal(float.PositiveInfinity, wisp.visionDistance);
            Assert.Same(secondary, wisp.skillLocator.secondary.skillDef);
            Assert.NotSame(Assets.captainNullifiedSkill, wisp.skillLocator.special.skillDef);
        }

        [Fact]
        public void A_player_holding_the_aspect_blocks_hits_by_chance_and_the_tier_waits_for_ambient_level_one()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            // As another elite's Init after the Nullifier's would, the shared static names another buff.
            EliteEquipmentBase.EliteBuffDef = ScriptableObject.CreateInstance<BuffDef>();
            CharacterBody wisp = Game.Wisp();
            CharacterBody monster = Game.Monster(5f);
            Host.Step();
            wisp.master.inventory.SetEquipmentIndex(AffixNullifier.instance.EliteEquipmentDef.equipmentIndex);
            Host.Step();

            // A block chance of 100, then 0, makes each outcome certain: the first hit leaves
            // combined health unchanged and the second takes the full 100.
            Config.nullifierBlockChance.Value = 100f;
            float health = wisp.healthComponent.combinedHealth;
            wisp.healthComponent.TakeDamage(new DamageInfo { damage = 100f, attacker = monster.gameObject, position = wisp.transform.position });
            Assert.Equal(health, wisp.healthComponent.combinedHealth);
            Config.nullifierBlockChance.Value = 0f;
            wisp.healthComponent.TakeDamage(new DamageInfo { damage = 100f, attacker = monster.gameObject, position = wisp.transform.position });
            Assert.Equal(health - 100f, wisp.healthComponent.combinedHealth);

            // With a second controller alive (an elite far off), a monster in the player's bubble is slowed once.
            Host.SpawnMonster("BeetleBody", new Vector3(0f, 0f, 100f), TeamIndex.Monster, AffixNullifier.instance.EliteEquipmentDef);
            monster.transform.position = new Vector3(0f, 0f, 2f);
            Host.Run(6f);
            Assert.True(monster.HasBuff(Buffs.nullifierPlayersDebuff));
            // The slowed speed is base speed times the config multiplier.
            Assert.Equal(monster.baseMoveSpeed * Config.nullifierMoveSpeedDebuffOnEnemy.Value, monster.moveSpeed);
            Assert.Contains(AffixNullifier.instance.EliteMaterial, Overlays(wisp));
            Assert.NotNull(Halo(wisp));
            wisp.master.inventory.SetEquipmentIndex(EquipmentIndex.None);
            // Two steps after the equipment is removed, the material and the halo are gone.
            Host.Step(2);
            Assert.DoesNotContain(AffixNullifier.instance.EliteMaterial, Overlays(wisp));
            Assert.Null(Halo(wisp));

            CombatDirector.EliteTierDef tier = CombatDirector.eliteTiers.Single(t => t.eliteTypes.Contains(AffixNullifier.instance.EliteDef));
            // The tier is closed at ambient level 0 and open at level 1.
            Run.instance.ambientLevel = 0f;
            Assert.False(tier.isAvailable(SpawnCard.EliteRules.Default));
            Run.instance.ambientLevel = 1f;
            Assert.True(tier.isAvailable(SpawnCard.EliteRules.Default));
        }
    }
}
