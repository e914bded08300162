/*
 * Tests the Sol Gate equipment end to end in a hosted game. The Wisp spawns holding it, and
 * activating it puts the Weapon state machine into SolGateState. After a short windup, the beam's
 * per-frame damage and the burn stacks it leaves are sampled through Drops and Burns. A second
 * survivor given the item fires it through SolGateHandler. A separate test removes the team
 * component and checks that activation then attaches nothing and deals no damage.
 */
using System.Collections.Generic;
using System.Linq;
using RoR2;
using StandIn;
using UnityEngine;
using WispMod.Modules.Equipment;
using WispMod.SkillStates.Wisp;
using Xunit;

namespace WispMod.Tests
{
    public class SolGateTests
    {
        /// <summary>The monster's health drops seen frame by frame over the given frames.</summary>
        private static List<float> Drops(HealthComponent health, int frames)
        {
            var drops = new List<float>();
            for (int i = 0; i < frames; i++)
            {
                float before = health.health;
                Host.Step();
                if (health.health != before) drops.Add(before - health.health);
            }
            return drops;
        }

        /// <summary>
        /// Sums the Burn stacks currently on the victims; the result of FindDotController is used
        /// directly, so each victim must already have been hit.
        /// </summary>
        private static int Burns(params HealthComponent[] victims) => victims.Sum(h => DotController.FindDotController(h.gameObject).GetStackCount(DotController.DotIndex.Burn));

        [Fact]
        public void The_wisp_starts_with_Sol_Gate_whose_beam_burns_a_monster_ahead_until_a_skill_is_pressed()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            CharacterBody wisp = Game.Wisp();
            HealthComponent monster = Game.Monster(20f).healthComponent, behind = Game.Monster(40f).healthComponent;
            // The level and crit are set, and RecalculateStats called, before activation, so every
            // tick measured later is one fixed damage value.
            Host.Step();
            wisp.level = 3f;
            wisp.baseCrit = 0f; // no crit doubles a tick
            wisp.RecalculateStats();

            EquipmentDef solGate = EquipmentCatalog.GetEquipmentDef(EquipmentCatalog.FindEquipmentIndex("EQUIPMENT_SOL_GATE"));
            Assert.Equal(solGate.equipmentIndex, wisp.inventory.currentEquipmentIndex);
            CharacterModel model = BodyCatalog.FindBodyPrefab("WarframeWispBody").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>();
            // The Sol Gate must be the Wisp's equipment at spawn and must have exactly one display
            // rule, on the Chest child.
            Assert.Equal("Chest", model.itemDisplayRuleSet.FindDisplayRuleGroup(solGate).rules.Single().childName);

            Game.Press(ref wisp.inputBank.activateEquipment);
            EntityStateMachine weapon = EntityStateMachine.FindByCustomName(wisp.gameObject, "Weapon");
            Assert.IsType<SolGateState>(weapon.state);
            // After 0.95 s the monster is still at full health, so no tick lands during the
            // windup; the next 150 frames must then hold 30 to 50 ticks.
            Host.Run(0.95f);
            Assert.Equal(monster.fullHealth, monster.health);
            // Sol Gate shows on the Wisp's chest.
            Transform chest = wisp.modelLocator.modelTransform.GetComponent<ChildLocator>().FindChild("Chest");
            Assert.Contains(chest.GetComponentsInChildren<Transform>(), t => t.name == Modules.Assets.solGatePrefab.name + "(Clone)");
            List<float> drops = Drops(monster, 150);
            Assert.InRange(drops.Count, 30, 50);
            // Each tick deals the Wisp's damage at its level.
            Assert.All(drops, d => Assert.Equal(wisp.damage, d, 3));
            Assert.True(wisp.damage > wisp.baseDamage);
            // No body stops the beam: the monster behind burns too.
            Assert.True(behind.health < behind.fullHealth);
            // About 70% of the ticks on each of the two set it on fire.
            Assert.InRange(Burns(monster, behind) / (2.0 * drops.Count), 0.55, 0.85);

            // Holding the primary for three steps must end SolGateState; the key is released so
            // later steps don't keep firing it.
            wisp.inputBank.skill1.down = true;
            Host.Step(3);
            wisp.inputBank.skill1.down = false;
            Assert.IsNotType<SolGateState>(weapon.state);

            // Another survivor fires through the handler.
            CharacterBody other = Game.Ally(0f);
            other.transform.position = new Vector3(3f, 0f, 0f);
            other.inputBank.aimDirection = (monster.transform.position - other.transform.position).normalized;
            other.baseCrit = 0f; // no crit doubles a tick
            // Setting levelDamage 2.4 at level 3 lifts damage above base, so the per-tick check
            // also proves level scaling for a body other than the Wisp.
            other.levelDamage = 2.4f;
            other.level = 3f;
            other.master.inventory.GiveEquipmentString("EQUIPMENT_SOL_GATE");
            Host.Run(5f); // the Wisp's burns run out
            // Healing to full gives a fresh baseline for the windup check that follows.
            monster.Heal(monster.fullHealth, default);
            float health = monster.health;
            Game.Press(ref other.inputBank.activateEquipment);
            Assert.NotNull(other.GetComponent<SolGate.SolGateHandler>());
            Host.Run(0.95f);
            Assert.Equal(health, monster.health);
            drops = Drops(monster, 150);
            Assert.InRange(drops.Count, 30, 50);
            // With one victim the ratio divides by the tick count alone; for example, 28 stacks
            // over 40 ticks gives 0.7.
            Assert.InRange(Burns(monster) / (double)drops.Count, 0.55, 0.85);
            Assert.All(drops, d => Assert.Equal(other.damage, d, 3));
            Assert.True(other.damage > other.baseDamage);
        }

        [Fact]
        public void An_activation_by_a_body_without_a_team_component_does_nothing()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            HealthComponent monster = Game.Monster(20f).healthComponent;
            CharacterBody other = Game.Ally(0f);
            other.master.inventory.GiveEquipmentString("EQUIPMENT_SOL_GATE");
            // The team component is removed before the step, so the press must neither add
            // SolGateHandler nor hurt the monster within 3 s.
            Object.Destroy(other.teamComponent);
            Host.Step();

            Game.Press(ref other.inputBank.activateEquipment);
            Host.Run(3f);
            Assert.Null(other.GetComponent<SolGate.SolGateHandler>());
            Assert.Equal(monster.fullHealth, monster.health);
        }
    }
}
