/*
 * Starts the Wisp with one of two primary variants and a hook that logs every victim and damage
 * amount, then holds fire and steps until stock or hit counts reach a target. Fulmin draws from a
 * 60-round magazine. Auto mode spends one stock per 7.8-damage hit; semi mode needs 10 stock to
 * fire, and taking stock from 55 to 45 yields five 24-damage hits. The mouse wheel or the D-pad
 * switches mode, and stock refills after a pause. A Nukor hit sends half-damage hops on to other
 * monsters.
 */
using System.Collections.Generic;
using System.Linq;
using RoR2;
using RoR2.Orbs;
using StandIn;
using UnityEngine;
using WispMod.Modules.Survivors;
using Xunit;

namespace WispMod.Tests
{
    public class PrimaryTests
    {
        /// <summary>
        /// Each test gets a fresh list; Start's hook fills it, and the checks read it and clear it.
        /// </summary>
        private readonly List<(HealthComponent victim, float damage)> hits = new List<(HealthComponent, float)>();

        /// <summary>Starts the game with the Wisp (primary variant given) at the origin, crits off, every hit logged.</summary>
        private CharacterBody Start(uint primary)
        {
            Game.Start();
            Game.Choose(0, primary);
            CharacterBody wisp = Game.Wisp();
            Host.Step();
            // Zero base crit and a stat recalculation keep every hit at its plain damage.
            wisp.baseCrit = 0f;
            wisp.RecalculateStats();
            // The hook is never removed, so every later hit in the test is logged.
            On.RoR2.HealthComponent.TakeDamage += (orig, self, info) => { hits.Add((self, info.damage)); orig(self, info); };
            return wisp;
        }

        private static void StepUntil(System.Func<bool> done)
        {
            // Steps at most 1000 times until the condition holds, then fails if it still does not.
            for (int i = 0; i < 1000 && !done(); i++) Host.Step();
            Assert.True(done());
        }

        [Fact]
        public void Held_Fulmin_spends_one_magazine_in_both_modes_switches_on_the_wheel_and_refills_after_a_pause()
        {
            if (Game.Isolate(this)) return;
            CharacterBody wisp = Start(0);
            HealthComponent monster = Game.Monster(20f).healthComponent;
            GenericSkill primary = wisp.skillLocator.primary;
            Assert.Equal(60, primary.stock);

            wisp.inputBank.skill1.down = true;
            // Auto mode takes one stock per shot, so 60 to 55 means five hits of 7.8, rounded to
            // four places against float noise.
            StepUntil(() => primary.stock == 55);
            Host.Step(2);
            Assert.Equal(Enumerable.Repeat((monster, 7.8f), 5), hits.Select(h => (h.victim, (float)System.Math.Round(h.damage, 4))));
            Assert.Equal(WispController.GunState.SHOOT, wisp.GetComponent<WispController>().gunState);
            Assert.NotEmpty(Object.FindObjectsOfType<Tracer>());

            wisp.inputBank.skill1.down = false;
            Host.Run(0.5f);
            Assert.Equal(WispController.GunState.RUN, wisp.GetComponent<WispController>().gunState);
            Assert.Empty(Object.FindObjectsOfType<Tracer>());
            // One wheel step up switches to semi and leaves stock at 55.
            Input.SetMouseScrollDelta(new Vector2(0f, 1f));
            Host.Step(3);
            Assert.Equal("POPCORN_WARFRAMEWISP_BODY_PRIMARY_GUN_SEMI_NAME", primary.skillDef.skillNameToken);
            Assert.Equal(55, primary.stock);

            hits.Clear();
            wisp.inputBank.skill1.down = true;
            StepUntil(() => primary.stock == 45);
            Host.Step(5);
            // Taking stock from 55 to 45 must land five hits of 24.
            Assert.Equal(Enumerable.Repeat((monster, 24f), 5), hits.Select(h => (h.victim, h.damage)));

            // Down to 5: the semi shot needs 10, so holding fires nothing more.
            StepUntil(() => primary.stock == 5);
            Host.Step(5);
            int fired = hits.Count;
            Host.Run(1.4f);
            // After 1.4 s more held down, stock is still 5 and the hit count has not changed.
            Assert.Equal((5, fired), (primary.stock, hits.Count));
            wisp.inputBank.skill1.down = false;

            Host.Run(0.1f);
            // The refill starts after release: some stock is back at 0.1 s, 45 to 59 at 1.7 s, and
            // the full 60 at 2.2 s.
            Assert.InRange(primary.stock, 6, 9);
            Host.Run(1.6f);
            Assert.InRange(primary.stock, 45, 59);
            Host.Run(0.5f);
            Assert.Equal(60, primary.stock);

            Input.SetButton("DPadDown", true);
            Host.Step(3);
            // D-pad down switches back to auto and keeps the full 60.
            Assert.Equal(("POPCORN_WARFRAMEWISP_BODY_PRIMARY_GUN_AUTO_NAME", 60), (primary.skillDef.skillNameToken, primary.stock));
        }

        [Fact]
        public void A_Nukor_shot_hops_on_to_the_nearest_other_monsters_and_the_beam_plays_while_held()
        {
            if (Game.Isolate(this)) return;
            CharacterBody wisp = Start(1);
            // Beetles stand at z = 20, 35 and 45 on the aim line, and one stands at x = -25 off to
            // the left.
            HealthComponent first = Game.Monster(20f).healthComponent, second = Game.Monster(35f).healthComponent, third = Game.Monster(45f).healthComponent;
            HealthComponent alone = Host.SpawnMonster("BeetleBody", new Vector3(-25f, 0f, 0f)).healthComponent;
            WispController controller = wisp.GetComponent<WispController>();
            // A local function that finds the beam's particle system under NukorMuzzle, inactive
            // ones included.
            ParticleSystem Beam() => wisp.modelLocator.modelTransform.GetComponent<ChildLocator>().FindChild("NukorMuzzle").GetComponentInChildren<ParticleSystem>(true);

            wisp.inputBank.skill1.down = true;
            StepUntil(() => hits.Count == 1);
            Assert.True(controller.isShootingNukor);
            // The beam plays and isShootingNukor is true while the button is held; three steps
            // after release both are off.
            Assert.True(Beam().isPlaying);
            wisp.inputBank.skill1.down = false;
            Host.Step(3);
            Assert.False(controller.isShootingNukor);
            Assert.False(Beam().isPlaying);

            // Each hop forgets where it has been, so the third goes back to the nearest one; the bullet's hit makes at most five hops.
            Host.Run(2f);
            // First to second is 15 units and second to third 10. From third, second (10) is
            // nearer than first (25), so the hop goes back. The 6-damage hit is followed by
            // 3-damage hops, six hits in all.
            Assert.Equal(new[] { (first, 6f), (second, 3f), (third, 3f), (second, 3f) }, hits.Take(4));
            Assert.Equal(6, hits.Count);

            // Left, alone: nothing within 30 units of the hit, so no orb goes out.
            Host.Run(2f);
            hits.Clear();
            wisp.inputBank.aimDirection = Vector3.left;
            wisp.inputBank.skill1.down = true;
            StepUntil(() => hits.Count == 1);
            wisp.inputBank.skill1.down = false;
            Host.Run(0.5f);
            // From x = -25 the nearest beetle, first, is about 32 units away, beyond 30, so the
            // single hit is all and no orb exists.
            Assert.Equal(new[] { (alone, 6f) }, hits);
            Assert.Empty(OrbManager.instance.orbs);
        }
    }
}
