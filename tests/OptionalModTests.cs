/*
 * Starts the game with one optional plug-in listed at a time and checks the special skills and the
 * emote armature that result. CastSpecial chooses the special variant (0 Breach Surge, 1 Gloom, 2
 * Roar) before spawning, gives the scepter item if one is passed, and taps special once. With
 * AncientScepter, each special becomes its scepter skill with its own buff and strength. With
 * ClassicItems, its scepter does this for Breach Surge; with neither plug-in the plain special
 * stays. With CustomEmotesAPI, the Wisp body gets one imported armature.
 */
using System.Linq;
using RoR2;
using StandIn;
using UnityEngine;
using Xunit;

namespace WispMod.Tests
{
    public class OptionalModTests
    {
        /// <summary>
        /// The prefix shared by the Wisp's skill name strings.
        /// </summary>
        private const string P = "POPCORN_WARFRAMEWISP_BODY_";

        /// <summary>Spawns the Wisp with the special variant chosen, hands it the item and taps special.</summary>
        private static CharacterBody CastSpecial(uint variant, Vector3 position, ItemDef scepter)
        {
            // Slot 3 is the special, and the choice is made before the Wisp spawns.
            Game.Choose(3, variant);
            CharacterBody wisp = Game.Wisp(position);
            Host.Step();
            if (scepter) wisp.master.inventory.GiveItem(scepter);
            Game.Press(ref wisp.inputBank.skill4);
            return wisp;
        }

        /// <summary>
        /// Returns the health the victim lost, read as before minus after.
        /// </summary>
        private static float Hit(CharacterBody victim, float damage, CharacterBody attacker)
        {
            float before = victim.healthComponent.health;
            victim.healthComponent.TakeDamage(new DamageInfo { damage = damage, attacker = attacker.gameObject });
            return before - victim.healthComponent.health;
        }

        [Fact]
        public void With_AncientScepter_held_each_special_becomes_its_scepter_version()
        {
            if (Game.Isolate(this)) return;
            Game.Start("com.DestroyedClone.AncientScepter");
            ItemDef scepter = AncientScepter.AncientScepterItem.instance.itemDef;

            // Breach Surge: radius 30, the scepter debuff, 4 x damage taken.
            CharacterBody monster = Game.Monster(25f);
            CharacterBody wisp = CastSpecial(0, Vector3.zero, scepter);
            Assert.Equal(P + "SCEPTER_SPECIAL_BREACH_SURGE", wisp.skillLocator.special.skillDef.skillName);
            Host.Run(2.5f);
            Assert.True(monster.HasBuff(Game.Buff("WispBreachSurgeScepterDebuff")));
            Assert.False(monster.HasBuff(Game.Buff("WispBreachSurgeDebuff")));
            Assert.Equal(200f, Hit(monster, 50f, Game.Ally(-30f)));

            // Roar: an ally gets the scepter buff and 2.5 x damage.
            CharacterBody ally = Game.Ally(205f);
            Host.Step();
            float damage = ally.damage;
            wisp = CastSpecial(2, new Vector3(0f, 0f, 200f), scepter);
            Assert.Equal(P + "SCEPTER_SPECIAL_ROAR", wisp.skillLocator.special.skillDef.skillName);
            Host.Run(0.5f);
            Assert.True(ally.HasBuff(Game.Buff("WispRoarScepterBuff")));
            Assert.False(ally.HasBuff(Game.Buff("WispRoarBuff")));
            // Damage must be 2.5 times as high, compared to three decimals.
            Assert.Equal(damage * 2.5f, ally.damage, 3);
            // On a client that is not the host, it ends too.
            Game.SpecialEndsOnClient<WispMod.Modules.RoarScepter>(wisp);

            // Gloom: the players get the scepter lifesteal, which heals on a hit against a target without gloom.
            CharacterBody target = Game.Monster(440f);
            wisp = CastSpecial(1, new Vector3(0f, 0f, 400f), scepter);
            Assert.Equal(P + "SCEPTER_SPECIAL_GLOOM", wisp.skillLocator.special.skillDef.skillName);
            Host.Run(1.2f);
            Assert.True(wisp.HasBuff(Game.Buff("WispGloomScepterLifestealBuff")));
            Assert.False(target.HasBuff(Game.Buff("WispGloomDebuff")));
            wisp.healthComponent.health -= 100f;
            float health = wisp.healthComponent.health;
            Hit(target, 500f, wisp);
            Assert.Equal(health + 5f, wisp.healthComponent.health, 3);
        }

        [Fact]
        public void With_only_ClassicItems_its_scepter_gives_the_scepter_skill()
        {
            if (Game.Isolate(this)) return;
            Game.Start("com.ThinkInvisible.ClassicItems");

            CharacterBody wisp = CastSpecial(0, Vector3.zero, ThinkInvisible.ClassicItems.Scepter.instance.itemDef);
            Assert.Equal(P + "SCEPTER_SPECIAL_BREACH_SURGE", wisp.skillLocator.special.skillDef.skillName);
            // Right after the tap, the weapon state is the scepter hold-check state.
            Assert.IsType<SkillStates.Wisp.BreachSurgeCheckHoldScepter>(EntityStateMachine.FindByCustomName(wisp.gameObject, "Weapon").state);
        }

        [Fact]
        public void Without_the_optional_mods_the_specials_stay_and_no_armature_is_imported()
        {
            if (Game.Isolate(this)) return;
            Game.Start();

            CharacterBody wisp = CastSpecial(0, Vector3.zero, null);
            Assert.Equal(P + "SPECIAL_BREACH_SURGE", wisp.skillLocator.special.skillDef.skillName);
            Assert.IsType<SkillStates.Wisp.BreachSurgeCheckHold>(EntityStateMachine.FindByCustomName(wisp.gameObject, "Weapon").state);
            // With no emote plug-in listed, no armature is imported.
            Assert.Empty(EmotesAPI.CustomEmotesAPI.importedArmatures);
        }

        [Fact]
        public void With_CustomEmotesAPI_listed_the_wisp_body_gets_the_humanoid_armature()
        {
            if (Game.Isolate(this)) return;
            Game.Start("com.weliveinasociety.CustomEmotesAPI");

            var armature = Assert.Single(EmotesAPI.CustomEmotesAPI.importedArmatures);
            Assert.Equal("WarframeWispBody", armature.bodyPrefab.name);
            // The imported armature animates the HumanoidWisp rig and is tied to the
            // WarframeWispBody prefab.
            Assert.Equal("HumanoidWisp", armature.rigToAnimate.name);
        }
    }
}
