/*
 * Tests the two alternative specials in a hosted game: Gloom, chosen as special variant 1, and
 * Roar, variant 2. Each test places monsters at 10 and 20 so that only the nearer is affected and
 * the farther serves as the control. It then presses skill4 and checks buffs, stats, damage over
 * time and motion on both monsters.
 */
using System.Linq;
using RoR2;
using StandIn;
using UnityEngine;
using WispMod.Modules;
using WispMod.Modules.Survivors;
using WispMod.SkillStates.Wisp.Gloom;
using Xunit;

namespace WispMod.Tests
{
    public class SpecialTests
    {
        [Fact]
        public void Gloom_slows_nearby_monsters_and_lets_the_wisp_steal_life_from_them_for_ten_seconds()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            Game.Choose(3, 1);
            CharacterBody wisp = Game.Wisp();
            CharacterBody near = Game.Monster(10f);
            CharacterBody far = Game.Monster(20f);
            Host.Step();
            float moveSpeed = near.moveSpeed, attackSpeed = near.attackSpeed;

            Game.Press(ref wisp.inputBank.skill4);
            Host.Run(1.3f);
            Assert.True(near.HasBuff(Buffs.gloomDebuff));
            // Gloom halves move speed and cuts attack speed to a fifth of the values read before
            // the press.
            Assert.Equal(moveSpeed * 0.5f, near.moveSpeed, 0.001f);
            Assert.Equal(attackSpeed * 0.2f, near.attackSpeed, 0.001f);
            Assert.True(near.GetComponent<GloomEffectController>());
            Assert.False(far.HasBuff(Buffs.gloomDebuff));
            Assert.Equal(moveSpeed, far.moveSpeed);
            Assert.True(wisp.HasBuff(Buffs.gloomLifestealBuff));

            // With health set to 100, a 100-damage hit on the gloomed monster heals the Wisp to
            // 101, which is 1% of the damage dealt; the same hit on the far monster heals nothing.
            wisp.healthComponent.health = 100f;
            near.healthComponent.TakeDamage(new DamageInfo { damage = 100f, attacker = wisp.gameObject });
            Assert.Equal(101f, wisp.healthComponent.health, 0.001f);
            far.healthComponent.TakeDamage(new DamageInfo { damage = 100f, attacker = wisp.gameObject });
            Assert.Equal(101f, wisp.healthComponent.health, 0.001f);

            // At 1.3 + 9.2 = 10.5 s the controller is gone, but the debuff from its last refresh
            // is still running.
            Host.Run(9.2f);
            Assert.False(wisp.GetComponent<GloomController>());
            // The last refresh lasts 5 s; then the aura goes with the buffs.
            Host.Run(5.5f);
            Assert.False(near.HasBuff(Buffs.gloomDebuff));
            Assert.False(near.GetComponent<GloomEffectController>());
        }

        [Fact]
        public void Roar_doubles_nearby_allies_damage_and_bleeds_and_knocks_back_nearby_monsters()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            Game.Choose(3, 2);
            CharacterBody wisp = Game.Wisp();
            CharacterBody ally = Game.Ally(-10f);
            CharacterBody near = Game.Monster(10f);
            CharacterBody far = Game.Monster(20f);
            Host.Step();
            // Base ally damage is 12, so the doubling shows as 24 after the roar.
            Assert.Equal(12f, ally.damage);

            Game.Press(ref wisp.inputBank.skill4);
            Host.Run(0.4f);
            Assert.True(wisp.GetComponent<WispController>().roarShockwaveParticle.isPlaying);
            Assert.Equal(24f, ally.damage);
            CharacterModel model = ally.modelLocator.modelTransform.GetComponent<CharacterModel>();
            Assert.Contains(Assets.roarOverlayBuff, model.currentOverlays.Take(model.activeOverlayCount));
            Assert.Equal(1, DotController.FindDotController(near.gameObject).GetStackCount(DotController.DotIndex.Bleed));
            Assert.True(near.characterMotor.velocity.z > 0f);
            // The near monster's health equals 1000 at 0.4 s, so the roar has added a bleed stack
            // and a push but no direct damage.
            Assert.Equal(1000f, near.healthComponent.health);
            Assert.False(DotController.FindDotController(far.gameObject));
            Assert.Equal(Vector3.zero, far.characterMotor.velocity);

            // On a client that is not the host, the roar ends too.
            Game.SpecialEndsOnClient<Roar>(wisp);
        }
    }
}
