using System;
using System.Collections.Generic;
using System.Linq;
using RoR2;
using StandIn;
using UnityEngine;
using Xunit;

namespace WispMod.Tests
{
    public class AchievementTests
    {
        private const string P = "POPCORN_WARFRAMEWISP_BODY_";
        private static CharacterBody player, wisp;

        private static bool Unlocked(string reward)
        {
            UnlockableDef def = UnlockableCatalog.GetUnlockableDef(P + reward + "_REWARD_ID");
            Assert.NotNull(def);
            return Host.localUser.userProfile.HasUnlockable(def);
        }

        private static void Kill(string body, CharacterBody attacker, params string[] buffs) => Hit(body, attacker, buffs, 1e6f);

        /// <summary>Hits a new monster with each damage in turn, in one frame.</summary>
        private static void Hit(string body, CharacterBody attacker, string[] buffs, params float[] damages)
        {
            CharacterBody victim = Game.Monster(10f, body);
            Host.Step();
            foreach (string buff in buffs) victim.AddBuff(Game.Buff(buff));
            foreach (float damage in damages) victim.healthComponent.TakeDamage(new DamageInfo { damage = damage, attacker = attacker ? attacker.gameObject : null });
            Host.Step();
        }

        private static void Kills(int count, params string[] buffs) { for (int i = 0; i < count; i++) Kill("BeetleBody", wisp, buffs); }

        /// <summary>The Wisp takes this much damage in hits it survives.</summary>
        private static void Suffer(float total)
        {
            for (; total > 0f; total -= 100f)
            {
                wisp.healthComponent.TakeDamage(new DamageInfo { damage = Mathf.Min(100f, total) });
                wisp.healthComponent.Heal(1000f, default);
            }
        }

        private static void Waves(int count) { for (int i = 0; i < count; i++) ((InfiniteTowerRun)Run.instance).AdvanceWave(null); }

        /// <summary>Ends the run (the game over, then the teardown) and starts the next one.</summary>
        private static void End(bool win, bool simulacrum = false, DifficultyIndex next = DifficultyIndex.Normal)
        {
            Host.EndRun(win);
            Host.StartRun(simulacrum, next);
            Host.Step();
        }

        /// <summary>Leaves the run mid-way, with no game over, and starts a new simulacrum run.</summary>
        private static void Leave()
        {
            UnityEngine.Object.Destroy(Run.instance.gameObject);
            Host.Step();
            Host.StartRun(true);
            Host.Step();
        }

        private const string Breach = "WispBreachSurgeDebuff", ScepterBreach = "WispBreachSurgeScepterDebuff", DeathMark = "bdDeathMark";

        /// <summary>Each rule: its reward, the events just short of it, the event that meets it.</summary>
        private static IEnumerable<(string reward, Action shortOf, Action meet)> Rules() => new (string, Action, Action)[]
        {
            // 19 counted kills, then the 60 s window runs out; 18 more, one kill without the debuff, a strong hit
            // that leaves a debuffed monster alive, and a kill followed by a hit on the dead body.
            ("PULL", () => { Kills(19, Breach); Host.Run(61f); Kills(18, ScepterBreach); Kills(1); Hit("BeetleBody", wisp, new[] { Breach }, 400f); Hit("BeetleBody", wisp, new[] { Breach }, 1e6f, 1e6f); },
                () => Kills(1, Breach)),
            // 4 Grandparents in a run, the run ends, 4 more in the next.
            ("NOVAUNLOCKABLE", () => { for (int i = 0; i < 4; i++) Kill("GrandParentBody", null); End(true); for (int i = 0; i < 4; i++) Kill("GrandParentBody", wisp); },
                () => Kill("GrandParentBody", wisp)),
            ("NUKOR", () => { Kill("SuperRoboBallBossBody", wisp, Breach); Kill("SuperRoboBallBossBody", wisp, DeathMark); Kill("SuperRoboBallBossBody", null, Breach, DeathMark); Kill("BeetleBody", wisp, Breach, DeathMark); },
                () => Kill("SuperRoboBallBossBody", wisp, ScepterBreach, DeathMark)),
            // 99,999 damage in a run; then the last 1 in the next run, after the total was reset.
            ("ROAR", () => { Suffer(99999f); End(true); Suffer(1f); End(false); }, () => { Suffer(100000f); Assert.False(Unlocked("ROAR")); End(false); }),
            // A Voidling death with no attacker then a win; a kill then a loss; then a win without a kill.
            ("VOIDUNLOCKABLE", () => { Kill("VoidRaidCrabBody", null); End(true); Kill("VoidRaidCrabBody", wisp); End(false); End(true); }, () => { Kill("VoidRaidCrabBody", wisp); End(true); }),
            // Wave 49 then a loss; wave 50 then a win; wave 50, the run left without an ending, then a loss early in the next;
            // wave 50 without an ending. Then the player dies and the game is lost.
            ("GHOSTSKIN", () => { End(true, true); Waves(49); End(false, true); Waves(50); End(true, true); Waves(50); Leave(); End(false, true); Waves(50); },
                () => { player.healthComponent.Suicide(); Host.Step(); End(false); }),
            // 30 on a monster's master, 29 on the player's.
            ("GLOOM", () => { Game.Monster(20f).master.inventory.GiveItem(RoR2Content.Items.SlowOnHit, 30); player.master.inventory.GiveItem(RoR2Content.Items.SlowOnHit, 29); },
                () => player.master.inventory.GiveItem(RoR2Content.Items.SlowOnHit)),
            // A win on a non-hard difficulty, a loss on a hard one.
            ("MASTERYUNLOCKABLE", () => { End(true, next: DifficultyIndex.Hard); End(false, next: DifficultyIndex.Hard); }, () => End(true)),
        };

        [Fact]
        public void Each_rule_grants_its_unlockable_on_the_event_that_meets_it_and_opens_what_it_guards()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            UserProfile profile = Host.localUser.userProfile;
            // Nukor is chosen while locked, so the Wisp gets the family's default.
            profile.loadout.bodyLoadoutManager.SetSkillVariant(BodyCatalog.FindBodyIndex("WarframeWispBody"), 0, 1);
            player = wisp = Game.Wisp();
            Host.Step();
            Assert.Same(Modules.Survivors.Wisp.fulminAutoSkillDef, player.skillLocator.primary.skillDef);
            List<UnlockableDef> guarded = new[] { player.skillLocator.primary, player.skillLocator.secondary, player.skillLocator.utility, player.skillLocator.special }
                .SelectMany(s => s.skillFamily.variants.Select(v => v.unlockableDef))
                .Concat(player.modelLocator.modelTransform.GetComponent<ModelSkinController>().skins.Select(s => s.unlockableDef)).Where(u => u).ToList();

            var granted = new List<string>();
            foreach (var (reward, shortOf, meet) in Rules())
            {
                shortOf();
                Assert.Equal(granted, Rules().Select(r => r.reward).Where(Unlocked));
                meet();
                granted.Add(reward);
                Assert.Equal(granted, Rules().Select(r => r.reward).Where(Unlocked));
                // Its name and texts read in the game's language, not as raw keys.
                UnlockableDef def = UnlockableCatalog.GetUnlockableDef(P + reward + "_REWARD_ID");
                foreach (string text in new[] { Language.GetString(def.nameToken), def.getHowToUnlockString(), def.getUnlockedString() }) Assert.DoesNotMatch("POPCORN_|_FORMAT", text);
                // What it guards (a skill variant in the loadout, a skin) is open, the rest stays locked.
                Assert.Equal(granted.Select(r => P + r + "_REWARD_ID").OrderBy(n => n), guarded.Where(profile.HasUnlockable).Select(u => u.cachedName).Distinct().OrderBy(n => n));
            }
            Assert.Same(Modules.Survivors.Wisp.nukorSkillDef, Game.Wisp().skillLocator.primary.skillDef);
        }

        [Fact]
        public void No_rule_grants_while_the_player_is_another_survivor()
        {
            if (Game.Isolate(this)) return;
            Game.Start();
            player = Host.SpawnPlayer("CommandoBody", Vector3.zero);
            wisp = Host.SpawnMonster("WarframeWispBody", new Vector3(0f, 0f, 5f), TeamIndex.Player);
            Host.Step();

            foreach (var (reward, shortOf, meet) in Rules())
            {
                shortOf();
                meet();
                Assert.False(Unlocked(reward), reward);
            }
        }
    }
}
