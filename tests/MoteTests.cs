/*
 * Uses the Wisp's secondary to place motes and follows their effect on two allies, one 10 units
 * away and one 20 units away. A long press places a mote at the Wisp, and a short press switches
 * between the vitality and haste skills. Each stage caps motes at six, after which the secondary
 * becomes the empty skill until the next stage. A buffed ally carries a SpinnerContainer whose
 * spinner sits half a unit above it and holds a seed per mote kind.
 */
using System.Linq;
using RoR2;
using StandIn;
using UnityEngine;
using WispMod.Modules.Survivors;
using WispMod.SkillStates.Wisp.Motes;
using Xunit;

namespace WispMod.Tests
{
    public class MoteTests
    {
        /// <summary>
        /// Every MoteController alive in the scene, so the array length counts the motes placed.
        /// </summary>
        private static MoteController[] Motes() => Object.FindObjectsOfType<MoteController>();

        [Fact]
        public void A_hold_places_a_vitality_mote_that_buffs_allies_in_range_a_tap_switches_to_haste_and_six_per_stage()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            CharacterBody wisp = Game.Wisp();
            CharacterBody near = Game.Ally(10f), far = Game.Ally(20f);
            Host.Step();
            float regen = near.regen, moveSpeed = near.moveSpeed, attackSpeed = near.attackSpeed;

            // Sixty frames down counts as a hold, and two more steps let the mote appear.
            Game.Press(ref wisp.inputBank.skill2, 60);
            Host.Step(2);
            MoteController mote = Assert.Single(Motes());
            Assert.True(mote.ishealthmote);
            Assert.Equal(wisp.transform.position, mote.transform.position);
            Assert.Contains("HealthMote", mote.name);

            Host.Run(1.1f);
            Assert.True(near.HasBuff(Game.Buff("WispHealthMoteBuff")));
            // Vitality raises the near ally's max health from 1000 to 1300 and its regen by 30;
            // the ally at 20 stays at 1000 with no spinner.
            Assert.Equal(1300f, near.maxHealth);
            Assert.Equal(regen + 30f, near.regen);
            GameObject spinner = near.GetComponent<SpinnerContainer>().spinner;
            GameObject seed = spinner.GetComponent<MoteSeedSpinner>().healthSeed;
            // The seed points back at the spinner that holds it.
            Assert.Equal(spinner, seed.GetComponent<MoteSeedComponent>().spinner);
            Assert.Equal(near.transform.position + Vector3.up * 0.5f, spinner.transform.position);
            Assert.False(far.HasBuff(Game.Buff("WispHealthMoteBuff")));
            Assert.Equal(1000f, far.maxHealth);
            Assert.Null(far.GetComponent<SpinnerContainer>());

            // A tap switches to haste; the next hold places a haste mote.
            Game.Press(ref wisp.inputBank.skill2, 3);
            Host.Run(0.5f);
            Assert.Equal(Wisp.hastemoteSkillDef, wisp.skillLocator.secondary.skillDef);
            Game.Press(ref wisp.inputBank.skill2, 60);
            Host.Step(2);
            // The predicate skips the first mote, so exactly one new mote must exist.
            MoteController haste = Assert.Single(Motes(), m => m != mote);
            Assert.False(haste.ishealthmote);
            Assert.Contains("hasteMote", haste.name);
            Host.Run(1.1f);
            Assert.True(near.HasBuff(Game.Buff("WispHasteMoteBuff")));
            // Haste multiplies move speed by 1.4 and attack speed by 1.75, compared to three
            // decimals.
            Assert.Equal(moveSpeed * 1.4f, near.moveSpeed, 3);
            Assert.Equal(attackSpeed * 1.75f, near.attackSpeed, 3);
            Assert.NotNull(near.GetComponent<SpinnerContainer>().spinner.GetComponent<MoteSeedSpinner>().hasteSeed);

            // Four more fill the stage's six; the seventh is not placed.
            for (int i = 0; i < 5; i++)
            {
                // Two motes are already out, so of these five holds four are placed and the fifth
                // meets the stage cap.
                Game.Press(ref wisp.inputBank.skill2, 60);
                Host.Step(2);
                Host.Run(1f);
            }
            Assert.Equal(6, Motes().Length);
            Assert.Equal(Wisp.emptyMoteSkillDef, wisp.skillLocator.secondary.skillDef);

            // Out of range, the extra max health is gone once the buff's 30 s are over.
            near.transform.position = new Vector3(0f, 0f, 100f);
            Host.Run(29f);
            // Out of range, baseMaxHealth still holds the extra 300 at 29 s; after 31 s the buff
            // is over, it is back to 1000 and the MaxHealthController is gone.
            Assert.Equal(1300f, near.baseMaxHealth);
            Host.Run(2f);
            Assert.False(near.HasBuff(Game.Buff("WispHealthMoteBuff")));
            Assert.Equal(1000f, near.baseMaxHealth);
            Assert.Null(near.GetComponent<MaxHealthController>());

            // The next stage allows six again, and a tap switches back to vitality.
            Host.NextStage();
            Host.Step(2);
            // The new stage keeps haste selected but lifts the empty state.
            Assert.Equal(Wisp.hastemoteSkillDef, wisp.skillLocator.secondary.skillDef);
            Game.Press(ref wisp.inputBank.skill2, 3);
            Host.Run(0.5f);
            Assert.Equal(Wisp.healthmoteSkillDef, wisp.skillLocator.secondary.skillDef);
        }
    }
}
