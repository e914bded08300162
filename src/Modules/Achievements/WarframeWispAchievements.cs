/*
 * Defines five unlock conditions for the Warframe wisp survivor. Each is a ModdedUnlockable that
 * pairs localized tokens and an icon with game hooks attached in OnInstall and detached in
 * OnUninstall. Conditions that need progress keep it in instance fields fed by hooks on character
 * death, damage taken or run fixed update. Each grants through base.Grant only while
 * base.meetsBodyRequirement holds for the body index found from
 * SurvivorBase.instance.fullBodyName. The Nova, Roar and Void tallies clear when a run is
 * destroyed and the Pull tally clears on a timer, while the Roar and Void conditions are judged at
 * client game over.
 */
using R2API;
using RoR2;
using RoR2.Achievements;
using System;
using UnityEngine;
using WispMod.Modules.Survivors;

namespace WispMod.Modules.Achievements
{
    /// <summary>
    /// Registers the class with the game's achievement system under the first string, with the
    /// second as the unlockable it rewards; the two nulls leave the prerequisite achievement and
    /// server tracker type unset.
    /// </summary>
    [RegisterAchievement("POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_ACHIEVEMENT", "POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_REWARD_ID", null, null)]
    class WarframeWispNovaAchievement : ModdedUnlockable
    {
        /// <summary>
        /// Counts deaths of bodies whose base name token is GRANDPARENT_BODY_NAME since install or
        /// the last run teardown, whoever dealt the killing blow.
        /// </summary>
        public int grandparentsWiped;

        /// <summary>
        /// Supplies the body index that base.meetsBodyRequirement compares against; it is resolved
        /// by name from the body catalog, so the survivor body must be registered before this
        /// lookup runs.
        /// </summary>
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex(SurvivorBase.instance.fullBodyName);
        }

        public override string AchievementIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_REWARD_ID";
        public override string AchievementNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_ACHIEVEMENT_NAME";
        public override string PrerequisiteUnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_REWARD_ID";
        public override string UnlockableNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_UNLOCKABLE_NAME";

        public override string AchievementDescToken { get; } = "ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_ACHIEVEMENT_DESCRIPTION";
        /// <summary>
        /// Loaded from the mod's main asset bundle when the instance is built, so the bundle must
        /// already be loaded by then.
        /// </summary>
        public override Sprite Sprite { get; } = Assets.mainAssetBundle.LoadAsset<Sprite>("novaSkinIcon");
        /// <summary>
        /// The lambda looks up the name and description tokens each time it is called, so the text
        /// follows the current language; the two strings fill the placeholders of
        /// UNLOCK_VIA_ACHIEVEMENT_FORMAT in that order.
        /// </summary>
        public override Func<string> GetHowToUnlock { get; } = (() => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT",
            new object[]
            {
                Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_ACHIEVEMENT_NAME"),
                                    Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_ACHIEVEMENT_DESCRIPTION")
            }));
        public override Func<string> GetUnlocked { get; } = (() => Language.GetStringFormatted("UNLOCKED_FORMAT",
                    new object[]
                    {
                        Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_ACHIEVEMENT_NAME"),
                        Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_NOVAUNLOCKABLE_ACHIEVEMENT_DESCRIPTION")
                    }));
        /// <summary>
        /// Hooked to Run.onRunDestroyGlobal, so the grandparent tally starts from zero in each new
        /// run.
        /// </summary>
        public void ResetCount(Run run)
        {
            grandparentsWiped = 0;
        }

        /// <summary>
        /// The counting and a possible grant happen before orig, while the game has not yet run its
        /// own death handling. Example: with novaKillCountRequired at 5, the fifth grandparent
        /// death in a run passes the check, and each later one calls Grant again while the body
        /// check holds.
        /// </summary>
        public void GlobalEventManager_OnCharacterDeath(On.RoR2.GlobalEventManager.orig_OnCharacterDeath orig, GlobalEventManager self, DamageReport damageReport)
        {
            // Unity's overloaded bool test skips reports with no victim body, including a
            // destroyed one.
            if (damageReport.victimBody)
            {
                if (damageReport.victimBody.baseNameToken == "GRANDPARENT_BODY_NAME")
                {
                    grandparentsWiped++;

                    if (grandparentsWiped >= StaticValues.novaKillCountRequired)
                    {
                        if (base.meetsBodyRequirement)
                        {
                            base.Grant();
                        }
                    }
                }
            }
            // The rest of the hook chain and the game's own handler run only through orig, so it
            // must be called on every path.
            orig(self, damageReport);
        }

        /// <summary>
        /// Clears the tally and attaches both handlers; OnUninstall removes the same two, so each
        /// += here needs a matching -= there or the handler keeps firing after uninstall.
        /// </summary>
        public override void OnInstall()
        {
            base.OnInstall();

            grandparentsWiped = 0;

            On.RoR2.GlobalEventManager.OnCharacterDeath += GlobalEventManager_OnCharacterDeath;
            Run.onRunDestroyGlobal += ResetCount;
        }

        public override void OnUninstall()
        {
            base.OnUninstall();

            On.RoR2.GlobalEventManager.OnCharacterDeath -= GlobalEventManager_OnCharacterDeath;
            Run.onRunDestroyGlobal -= ResetCount;
        }
    }

    [RegisterAchievement("POPCORN_WARFRAMEWISP_BODY_NUKOR_ACHIEVEMENT", "POPCORN_WARFRAMEWISP_BODY_NUKOR_REWARD_ID", null, null)]
    class WarframeWispNukorAchievement : ModdedUnlockable
    {
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex(SurvivorBase.instance.fullBodyName);
        }

        public override string AchievementIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_NUKOR_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_NUKOR_REWARD_ID";
        public override string AchievementNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_NUKOR_ACHIEVEMENT_NAME";
        public override string PrerequisiteUnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_NUKOR_UNLOCKABLE_REWARD_ID";
        public override string UnlockableNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_NUKOR_ACHIEVEMENT_NAME";

        public override string AchievementDescToken { get; } = "ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_NUKOR_ACHIEVEMENT_DESCRIPTION";
        public override Sprite Sprite { get; } = Assets.mainAssetBundle.LoadAsset<Sprite>("nukorSkinIcon");
        public override Func<string> GetHowToUnlock { get; } = (() => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT",
            new object[]
            {
                Language.GetString("POPCORN_WARFRAMEWISP_BODY_NUKOR_ACHIEVEMENT_NAME"),
                                    Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_NUKOR_ACHIEVEMENT_DESCRIPTION")
            }));
        public override Func<string> GetUnlocked { get; } = (() => Language.GetStringFormatted("UNLOCKED_FORMAT",
                    new object[]
                    {
                        Language.GetString("POPCORN_WARFRAMEWISP_BODY_NUKOR_ACHIEVEMENT_NAME"),
                        Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_NUKOR_ACHIEVEMENT_DESCRIPTION")
                    }));

        /// <summary>
        /// Grants when a body with the survivor's name token kills a SUPERROBOBALLBOSS body
        /// carrying DeathMark plus either breach surge debuff. The test runs before orig, so the
        /// victim's buffs are read as they stand at the moment of death. The attacker test matches
        /// any player's wisp; only base.meetsBodyRequirement ties the grant to the local user's
        /// body.
        /// </summary>
        public void ClearCheck(On.RoR2.GlobalEventManager.orig_OnCharacterDeath orig, GlobalEventManager self, DamageReport damageReport)
        {
            if (damageReport.victim && damageReport.attackerBody)
            {
                if (damageReport.attackerBody.baseNameToken == "POPCORN_WARFRAMEWISP_BODY_NAME")
                {
                    if (damageReport.victim.body.baseNameToken == "SUPERROBOBALLBOSS_BODY_NAME")
                    {
                        // Either breach surge variant satisfies the first half, but DeathMark is
                        // required in both cases.
                        if ((damageReport.victim.body.HasBuff(Buffs.breachsurgeDebuff) || damageReport.victim.body.HasBuff(Buffs.breachsurgescepterDebuff)) && damageReport.victim.body.HasBuff(RoR2Content.Buffs.DeathMark))
                        {
                            if (base.meetsBodyRequirement)
                            {
                                base.Grant();
                            }
                        }
                    }
                }
            }
            orig(self, damageReport);
        }

        public override void OnInstall()
        {
            base.OnInstall();

            On.RoR2.GlobalEventManager.OnCharacterDeath += ClearCheck;
        }

        public override void OnUninstall()
        {
            base.OnUninstall();

            On.RoR2.GlobalEventManager.OnCharacterDeath -= ClearCheck;
        }
    }

    [RegisterAchievement("POPCORN_WARFRAMEWISP_BODY_PULL_ACHIEVEMENT", "POPCORN_WARFRAMEWISP_BODY_PULL_REWARD_ID", null, null)]
    class WarframeWispPullAchievement : ModdedUnlockable
    {
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex(SurvivorBase.instance.fullBodyName);
        }

        public override string AchievementIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_PULL_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_PULL_REWARD_ID";
        public override string AchievementNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_PULL_ACHIEVEMENT_NAME";
        public override string PrerequisiteUnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_PULL_UNLOCKABLE_REWARD_ID";
        public override string UnlockableNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_PULL_ACHIEVEMENT_NAME";

        public override string AchievementDescToken { get; } = "ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_PULL_ACHIEVEMENT_DESCRIPTION";
        public override Sprite Sprite { get; } = Assets.mainAssetBundle.LoadAsset<Sprite>("pullIcon");
        public override Func<string> GetHowToUnlock { get; } = (() => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT",
            new object[]
            {
                Language.GetString("POPCORN_WARFRAMEWISP_BODY_PULL_ACHIEVEMENT_NAME"),
                                    Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_PULL_ACHIEVEMENT_DESCRIPTION")
            }));
        public override Func<string> GetUnlocked { get; } = (() => Language.GetStringFormatted("UNLOCKED_FORMAT",
                    new object[]
                    {
                        Language.GetString("POPCORN_WARFRAMEWISP_BODY_PULL_ACHIEVEMENT_NAME"),
                        Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_PULL_ACHIEVEMENT_DESCRIPTION")
                    }));

        /// <summary>
        /// startTimer opens a kill window on the first counted kill, timer holds the seconds
        /// elapsed since then, and breachKilled holds the kills inside it; only Run_FixedUpdate
        /// resets all three together.
        /// </summary>
        private bool startTimer = false;
        private float timer = 0;
        private int breachKilled = 0;

        /// <summary>
        /// True when the inventory holds at least requiredChronobaubles of SlowOnHit; with 30
        /// required, a count of 29 gives false and 30 gives true.
        /// </summary>
        private bool InventoryCheck(Inventory inventory)
        {
            return inventory.GetItemCount(RoR2Content.Items.SlowOnHit) >= StaticValues.requiredChronobaubles;
        }

        private void HealthComponent_TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo info)
        {
            // Read before orig applies the damage; read afterward it would only ever see the
            // post-hit state, and no kill could be told apart from a hit on an already dead body.
            bool wasAlive = self && self.alive;
            orig(self, info);

            // Only hits whose attacker object has a CharacterBody with the survivor's name token
            // are considered, so kills by any player's wisp count toward the shared tally.
            if (info.attacker)
            {
                CharacterBody attackerBody = info.attacker.GetComponent<CharacterBody>();
                if (attackerBody)
                {
                    if (attackerBody.baseNameToken == "POPCORN_WARFRAMEWISP_BODY_NAME")
                    {
                        if (self)
                        {
                            if (self.body)
                            {
                                // The victim must carry either breach surge debuff when the lethal
                                // hit lands.
                                if (self.body.HasBuff(Buffs.breachsurgeDebuff) || self.body.HasBuff(Buffs.breachsurgescepterDebuff))
                                {
                                    // A hit counts as a kill when it takes a living body to no
                                    // health left, so hits on an already dead body do not count.
                                    if (wasAlive && !self.alive)
                                    {
                                        breachKilled++;
                                        // Setting startTimer again on later kills does not restart
                                        // the window: timer keeps running from the first counted
                                        // kill.
                                        startTimer = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // This check sits outside the attacker branch, so it runs on every damage event; once
            // breachKilled reaches pullKillCountRequired, each later hit calls Grant again until
            // the window resets.
            if (breachKilled >= StaticValues.pullKillCountRequired)
            {
                if (base.meetsBodyRequirement)
                {
                    base.Grant();
                }
            }
        }

        /// <summary>
        /// Advances the window after the run's own update. Example: with pullKillResetTimer at 60,
        /// the first counted kill starts the clock and 20 kills must land before timer passes 60
        /// seconds; the first fixed step that takes timer above 60 zeroes all three fields.
        /// </summary>
        private void Run_FixedUpdate(On.RoR2.Run.orig_FixedUpdate orig, Run self)
        {
            orig(self);

            if (startTimer)
            {
                timer += Time.fixedDeltaTime;

                if (timer > StaticValues.pullKillResetTimer)
                {
                    timer = 0;
                    startTimer = false;
                    breachKilled = 0;
                }
            }
        }

        public override void OnInstall()
        {
            base.OnInstall();

            On.RoR2.HealthComponent.TakeDamage += HealthComponent_TakeDamage;
            On.RoR2.Run.FixedUpdate += Run_FixedUpdate;
        }

        public override void OnUninstall()
        {
            base.OnUninstall();

            On.RoR2.HealthComponent.TakeDamage -= HealthComponent_TakeDamage;
            On.RoR2.Run.FixedUpdate -= Run_FixedUpdate;
        }
    }

    [RegisterAchievement("POPCORN_WARFRAMEWISP_BODY_ROAR_ACHIEVEMENT", "POPCORN_WARFRAMEWISP_BODY_ROAR_REWARD_ID", null, null)]
    class WarframeWispRoarAchievement : ModdedUnlockable
    {
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex(SurvivorBase.instance.fullBodyName);
        }

        public override string AchievementIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_ROAR_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_ROAR_REWARD_ID";
        public override string AchievementNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_ROAR_ACHIEVEMENT_NAME";
        public override string PrerequisiteUnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_ROAR_REWARD_ID";
        public override string UnlockableNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_ROAR_ACHIEVEMENT_NAME";

        public override string AchievementDescToken { get; } = "ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_ROAR_ACHIEVEMENT_DESCRIPTION";
        public override Sprite Sprite { get; } = Assets.mainAssetBundle.LoadAsset<Sprite>("roarIcon");
        /// <summary>
        /// Running total of damage taken by bodies with the survivor's name token during the run,
        /// summed over every such body in one field rather than kept per player.
        /// </summary>
        public float damageTaken = 0f;
        public override Func<string> GetHowToUnlock { get; } = (() => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT",
            new object[]
            {
                Language.GetString("POPCORN_WARFRAMEWISP_BODY_ROAR_ACHIEVEMENT_NAME"),
                                    Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_ROAR_ACHIEVEMENT_DESCRIPTION")
            }));
        public override Func<string> GetUnlocked { get; } = (() => Language.GetStringFormatted("UNLOCKED_FORMAT",
                    new object[]
                    {
                        Language.GetString("POPCORN_WARFRAMEWISP_BODY_ROAR_ACHIEVEMENT_NAME"),
                        Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_ROAR_ACHIEVEMENT_DESCRIPTION")
                    }));
        /// <summary>
        /// orig runs first, then damageInfo.damage is added; the total reads that field rather than
        /// measuring a change in health.
        /// </summary>
        private void HealthComponent_TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo damageInfo)
        {
            orig(self, damageInfo);

            if (self.body != null)
            {
                if (self.body.baseNameToken == "POPCORN_WARFRAMEWISP_BODY_NAME")
                {
                    damageTaken += damageInfo.damage;
                }
            }
        }

        /// <summary>
        /// The early returns drop calls with no run, no report or no ending. Unlike the Void
        /// condition it does not test isWin, so a losing ending also counts. Example: with
        /// roarDamageSustainAmount at 100000, a run ending at 99999 does not grant and one ending
        /// at 100000 does.
        /// </summary>
        public void ClearCheck(Run run, RunReport runReport)
        {
            if (run == null) return;
            if (runReport == null) return;
            if (!runReport.gameEnding) return;

            if (damageTaken >= StaticValues.roarDamageSustainAmount)
            {
                if (base.meetsBodyRequirement)
                {
                    base.Grant();
                }
            }
        }

        /// <summary>
        /// Zeroes the total when the run is torn down, so a new run starts from nothing.
        /// </summary>
        public void ResetCount(Run run)
        {
            damageTaken = 0f;
        }

        public override void OnInstall()
        {
            base.OnInstall();

            On.RoR2.HealthComponent.TakeDamage += HealthComponent_TakeDamage;
            Run.onClientGameOverGlobal += ClearCheck;
            Run.onRunDestroyGlobal += ResetCount;
        }

        public override void OnUninstall()
        {
            base.OnUninstall();

            On.RoR2.HealthComponent.TakeDamage -= HealthComponent_TakeDamage;
            Run.onClientGameOverGlobal -= ClearCheck;
            Run.onRunDestroyGlobal -= ResetCount;
        }
    }

    [RegisterAchievement("POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_ACHIEVEMENT", "POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_REWARD_ID", null, null)]
    class WarframeWispVoidAchievement : ModdedUnlockable
    {
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex(SurvivorBase.instance.fullBodyName);
        }

        public override string AchievementIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_REWARD_ID";
        public override string AchievementNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_ACHIEVEMENT_NAME";
        public override string PrerequisiteUnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_REWARD_ID";
        public override string UnlockableNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_UNLOCKABLE_NAME";

        public override string AchievementDescToken { get; } = "ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_ACHIEVEMENT_DESCRIPTION";
        public override Sprite Sprite { get; } = Assets.mainAssetBundle.LoadAsset<Sprite>("voidSkinIcon");

        /// <summary>
        /// Counts deaths of VOIDRAIDCRAB_BODY_NAME bodies in the current run; ClearCheck only asks
        /// whether it is above zero.
        /// </summary>
        private int voidlingKillCount = 0;

        public override Func<string> GetHowToUnlock { get; } = (() => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT",
            new object[]
            {
                Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_ACHIEVEMENT_NAME"),
                                    Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_ACHIEVEMENT_DESCRIPTION")
            }));
        public override Func<string> GetUnlocked { get; } = (() => Language.GetStringFormatted("UNLOCKED_FORMAT",
                    new object[]
                    {
                        Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_ACHIEVEMENT_NAME"),
                        Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_VOIDUNLOCKABLE_ACHIEVEMENT_DESCRIPTION")
                    }));

        /// <summary>
        /// orig runs first, then the victim's name token is tested; a death needs both an attacker
        /// and an attacker body to count, but that attacker need not be this survivor.
        /// </summary>
        public void GlobalEventManager_OnCharacterDeath(On.RoR2.GlobalEventManager.orig_OnCharacterDeath orig, GlobalEventManager self, DamageReport damageReport)
        {
            orig(self, damageReport);

            if (damageReport.attackerBody != null && damageReport.attacker != null && damageReport != null)
            {
                if (damageReport.victimBody.baseNameToken.Equals("VOIDRAIDCRAB_BODY_NAME"))
                {
                    voidlingKillCount++;
                }
            }
        }

        public void ClearCheck(Run run, RunReport runReport)
        {
            if (run == null) return;
            if (runReport == null) return;
            if (!runReport.gameEnding) return;

            // Grants only on a winning ending after at least one counted kill; a win with
            // voidlingKillCount at 0 does not grant.
            if (runReport.gameEnding.isWin && voidlingKillCount > 0)
            {
                if (base.meetsBodyRequirement)
                {
                    base.Grant();
                }
            }
        }

        /// <summary>
        /// Clears the kill count at run teardown, so a kill in one run cannot satisfy a win in the
        /// next.
        /// </summary>
        public void ResetCount(Run run)
        {
            voidlingKillCount = 0;
        }

        public override void OnInstall()
        {
            base.OnInstall();

            On.RoR2.GlobalEventManager.OnCharacterDeath += GlobalEventManager_OnCharacterDeath;
            Run.onClientGameOverGlobal += ClearCheck;
            Run.onRunDestroyGlobal += ResetCount;
        }

        public override void OnUninstall()
        {
            base.OnUninstall();

            On.RoR2.GlobalEventManager.OnCharacterDeath -= GlobalEventManager_OnCharacterDeath;
            Run.onClientGameOverGlobal -= ClearCheck;
            Run.onRunDestroyGlobal -= ResetCount;
        }
    }
}
