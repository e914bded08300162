/*
 * Tests the utility skills in a hosted game. Will-o'-Wisp casts a clone registered in
 * WispPlugin.summonCharacterMaster and swaps the utility skill to its reactivation. A second
 * press, or a timeout, then moves the Wisp to the clone or to a computed endpoint, after which the
 * clone is removed and the skill restored. Pull, chosen as utility variant 1, is measured by
 * hooking HealthComponent.TakeDamage for the single press frame and by watching GravitatePickup
 * targets.
 */
using System.Collections.Generic;
using System.Linq;
using RoR2;
using StandIn;
using UnityEngine;
using WispMod.Modules.Survivors;
using WispMod.SkillStates.Wisp.Pull;
using Xunit;
using WispSkills = WispMod.Modules.Survivors.Wisp;

namespace WispMod.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void WillOWisp_casts_a_clone_forward_and_the_second_press_travels_to_it()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            CharacterBody wisp = Game.Wisp();
            Host.Step();

            Game.Press(ref wisp.inputBank.skill3);
            Host.Step();
            // The single entry in summonCharacterMaster is the clone; it joins the player team
            // while the Wisp cloaks and its utility becomes the reactivation skill.
            CharacterMaster clone = Assert.Single(WispPlugin.summonCharacterMaster.Values);
            CharacterBody cloneBody = clone.GetBody();
            Assert.Equal(TeamIndex.Player, cloneBody.teamComponent.teamIndex);
            Assert.True(wisp.HasBuff(RoR2Content.Buffs.Cloak));
            Assert.Same(WispSkills.willOWispReactivate, wisp.skillLocator.utility.skillDef);
            Assert.True(wisp.GetComponent<WispController>().CustomUIObject.activeSelf);
            Assert.Same(RoR2.UI.HUD.readOnlyInstanceList.Single().mainContainer.transform, wisp.GetComponent<WispController>().CustomUIObject.transform.parent);
            Vector3 start = cloneBody.transform.position;
            Host.Run(1f);
            Vector3 moved = cloneBody.transform.position - start;
            // The clone travels 25 units in 1 s, straight along z, with no sideways drift.
            Assert.Equal(25f, moved.z, 0.01f);
            Assert.Equal(0f, moved.x, 0.01f);

            Game.Press(ref wisp.inputBank.skill3);
            Host.Step();
            Assert.True(Vector3.Distance(cloneBody.transform.position, wisp.transform.position) < 1f, $"{wisp.transform.position} vs {cloneBody.transform.position}");
            // On the teleport step the clone still exists; it is destroyed and the dictionary
            // emptied only one step later.
            Host.Step();
            Assert.False(clone);
            Assert.Empty(WispPlugin.summonCharacterMaster);
            Assert.Same(WispSkills.willOWispSkillDef, wisp.skillLocator.utility.skillDef);
            Assert.False(wisp.GetComponent<WispController>().CustomUIObject.activeSelf);

            // Right after the teleport a cast does nothing; its 10 s recharge done, it casts again.
            Game.Press(ref wisp.inputBank.skill3);
            Host.Step();
            Assert.Empty(WispPlugin.summonCharacterMaster);
            Host.Run(10f);
            Game.Press(ref wisp.inputBank.skill3);
            Host.Step();
            Assert.Single(WispPlugin.summonCharacterMaster);
        }

        [Fact]
        public void Without_a_clone_position_the_timed_out_skill_lands_at_the_computed_endpoint()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            CharacterBody wisp = Game.Wisp(new Vector3(5f, 0f, 0f));
            wisp.inputBank.aimDirection = new Vector3(1f, 0f, 1f);
            Host.Step();

            Game.Press(ref wisp.inputBank.skill3);
            Host.Step();
            CharacterMaster clone = WispPlugin.summonCharacterMaster.Values.Single();
            // Destroying the clone's body means no clone position can come back when time runs
            // out.
            Object.Destroy(clone.GetBodyObject());
            Host.Run(7f);
            // The clone's 7 s are up; no position comes back, so after 0.5 s the computed point is used.
            Assert.Equal(new Vector3(5f, 0f, 0f), wisp.transform.position);
            Host.Run(0.55f);
            // The endpoint is start + normalized aim × 25 × 7: (5,0,0) + (0.707,0,0.707) × 175 ≈
            // (128.74, 0, 123.74).
            Vector3 expected = new Vector3(5f, 0f, 0f) + new Vector3(1f, 0f, 1f).normalized * 25f * 7f;
            Assert.True(Vector3.Distance(expected, wisp.transform.position) < 0.01f, $"{wisp.transform.position}");
            Host.Step();
            Assert.False(clone);
            Assert.Same(WispSkills.willOWispSkillDef, wisp.skillLocator.utility.skillDef);
        }

        [Fact]
        public void Pull_stuns_and_drags_the_enemy_in_the_aim_and_draws_nearby_pickups_for_half_a_second()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            Game.Choose(2, 1);
            CharacterBody wisp = Game.Wisp();
            CharacterBody ahead = Game.Monster(20f);
            CharacterBody behind = Game.Monster(-20f);
            GravitatePickup pickup = Host.SpawnPickup(new Vector3(30f, 0f, 0f));
            GravitatePickup farPickup = Host.SpawnPickup(new Vector3(-50f, 0f, 0f));
            Host.Step();
            var hits = new List<(HealthComponent victim, DamageInfo info)>();
            // The hook records every TakeDamage call and still calls orig so the damage applies;
            // it is removed in finally so later steps and tests go unrecorded even if the press
            // throws.
            On.RoR2.HealthComponent.hook_TakeDamage record = (orig, self, info) => { hits.Add((self, info)); orig(self, info); };
            On.RoR2.HealthComponent.TakeDamage += record;
            try
            {
                Game.Press(ref wisp.inputBank.skill3);
                Host.Step();
            }
            finally
            {
                On.RoR2.HealthComponent.TakeDamage -= record;
            }

            var (victim, hit) = Assert.Single(hits);
            Assert.Same(ahead.healthComponent, victim);
            Assert.Equal(DamageType.Stun1s, hit.damageType);
            // A force of Vector3.back × 5000 with a 1 s stun drags the monster ahead back toward
            // the Wisp; the monster behind gets no hit at all.
            Assert.Equal(Vector3.back * 5000f, hit.force);
            // The pickup 30 units away gravitates to the Wisp, but the one 50 units away does not.
            Assert.Same(wisp.transform, pickup.gravitateTarget);
            Assert.Equal(100f, pickup.maxSpeed);
            Assert.Equal(10f, pickup.acceleration);
            Assert.Null(farPickup.gravitateTarget);

            Host.Run(0.3f);
            // A target cleared at 0.3 s is set again on the next step; after about 0.55 s nothing
            // sets it again and the component is gone.
            pickup.gravitateTarget = null;
            Host.Step();
            Assert.Same(wisp.transform, pickup.gravitateTarget);
            Host.Run(0.25f);
            pickup.gravitateTarget = null;
            Host.Step();
            Assert.Null(pickup.gravitateTarget);
            Assert.False(wisp.GetComponent<GravitatePickupComponent>());
        }
    }
}
