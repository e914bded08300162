/*
 * Feeds the Wisp hits marked as fall damage and checks its health and its "Body" state machine.
 * Plain NonLethal fall damage is dropped with no stun. FallDamage with BypassOneShotProtection is
 * dropped too, but it puts the body into FallStun, which turns input off for between 0.6 and 0.75
 * s. A hit with any extra flag lands in full.
 */
using EntityStates;
using RoR2;
using StandIn;
using WispMod.SkillStates.Wisp;
using Xunit;

namespace WispMod.Tests
{
    public class FallStunTests
    {
        /// <summary>
        /// Builds a fall hit at the body's own position; the default flags are those of an ordinary
        /// landing.
        /// </summary>
        private static void Fall(CharacterBody body, float damage, DamageType type = DamageType.NonLethal | DamageType.FallDamage) =>
            body.healthComponent.TakeDamage(new DamageInfo { damage = damage, damageType = type, position = body.transform.position });

        [Fact]
        public void Fall_damage_is_rejected_and_a_hard_landing_stuns_the_wisp_for_a_moment()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            CharacterBody wisp = Game.Wisp();
            Host.Step();
            EntityStateMachine body = EntityStateMachine.FindByCustomName(wisp.gameObject, "Body");
            // The 300 max health is the baseline for every later health check.
            Assert.Equal(300f, wisp.maxHealth);
            Assert.Equal("Passive", Language.GetString(wisp.skillLocator.passiveSkill.skillNameToken));

            Fall(wisp, 50f);
            Host.Step();
            Assert.Equal(300f, wisp.healthComponent.health);
            Assert.IsType<GenericCharacterMain>(body.state);
            Assert.True(wisp.inputBank.enabled);

            Fall(wisp, 150f, DamageType.FallDamage | DamageType.BypassOneShotProtection);
            Host.Step();
            Assert.Equal(300f, wisp.healthComponent.health);
            Assert.IsType<FallStun>(body.state);
            Assert.False(wisp.inputBank.enabled);
            Host.Run(0.6f);
            Assert.IsType<FallStun>(body.state);
            Host.Run(0.15f);
            Assert.IsType<GenericCharacterMain>(body.state);
            Assert.True(wisp.inputBank.enabled);

            // Any extra flag: an ordinary hit.
            Fall(wisp, 50f, DamageType.NonLethal | DamageType.FallDamage | DamageType.BypassArmor);
            // BypassArmor is added to the plain fall flags, so all 50 damage comes off: 300 to
            // 250.
            Assert.Equal(250f, wisp.healthComponent.health);
        }
    }
}
