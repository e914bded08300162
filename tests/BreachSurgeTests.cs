/*
 * Plays the Wisp's special against a beetle 10 units away and another 20 units away while a hook
 * logs every TakeDamage call. It checks who got the debuff, that every logged hit was a
 * zero-damage stun from the Wisp, and that the debuffed beetle takes double damage. It then places
 * a mote and holds special aimed away from the mote and then at it. Game.Isolate reruns the method
 * in a fresh load context and returns true outside it, so the outer call stops there.
 */
using System.Collections.Generic;
using System.Linq;
using RoR2;
using StandIn;
using UnityEngine;
using WispMod.Modules.Survivors;
using Xunit;

namespace WispMod.Tests
{
    public class BreachSurgeTests
    {
        [Fact]
        public void A_tap_debuffs_and_stuns_enemies_in_range_who_then_take_double_damage_and_a_hold_teleports_to_the_aimed_mote()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            CharacterBody wisp = Game.Wisp();
            CharacterBody near = Game.Monster(10f), far = Game.Monster(20f);
            var hits = new List<(HealthComponent victim, DamageInfo info)>();
            // The hook calls orig after logging so the hits still land; it is removed before the
            // ally's hit, so that hit is not logged.
            On.RoR2.HealthComponent.hook_TakeDamage record = (orig, self, info) => { hits.Add((self, info)); orig(self, info); };
            On.RoR2.HealthComponent.TakeDamage += record;
            Host.Step();

            wisp.inputBank.skill4.down = true;
            Host.Step();
            wisp.inputBank.skill4.down = false;
            Host.Run(2.5f);
            On.RoR2.HealthComponent.TakeDamage -= record;

            BuffDef debuff = Game.Buff("WispBreachSurgeDebuff");
            Assert.True(near.HasBuff(debuff));
            Assert.False(far.HasBuff(debuff));
            Assert.False(wisp.HasBuff(debuff));
            Assert.DoesNotContain(hits, h => h.victim == far.healthComponent || h.victim == wisp.healthComponent);
            Assert.All(hits, h => Assert.True((h.info.damageType & DamageType.Stun1s) != 0 && h.info.damage == 0f && h.info.attacker == wisp.gameObject));
            // The whole flag set is compared with ==, so exactly three hits carry stun, ignite and
            // bleed and nothing else.
            Assert.Equal(3, hits.Count(h => h.info.damageType == (DamageType.Stun1s | DamageType.IgniteOnHit | DamageType.BleedOnHit)));

            float health = near.healthComponent.health;
            // The ally stands at z = 30, out of the special's reach, and its 50 damage must take
            // 100 off the debuffed beetle.
            near.healthComponent.TakeDamage(new DamageInfo { damage = 50f, attacker = Game.Ally(30f).gameObject });
            Assert.Equal(health - 100f, near.healthComponent.health);

            // A mote, a walk away, and a hold aimed at it: the Wisp is moved to the mote.
            wisp.inputBank.skill2.down = true;
            Host.Run(1f);
            wisp.inputBank.skill2.down = false;
            Host.Run(10f);
            Vector3 mote = Object.FindObjectOfType<MoteController>().transform.position;
            Vector3 away = new Vector3(0f, 0f, -30f);
            wisp.transform.position = away;
            // From z = -30, back points away from the mote and forward points at it, so only the
            // second hold may move the Wisp, and it lands exactly on the mote.
            foreach (Vector3 aim in new[] { Vector3.back, Vector3.forward })
            {
                wisp.inputBank.aimDirection = aim;
                wisp.inputBank.skill4.down = true;
                Host.Run(0.3f);
                wisp.inputBank.skill4.down = false;
                Assert.Equal(aim == Vector3.back ? away : mote, wisp.transform.position);
                Host.Run(12f);
            }
        }
    }
}
