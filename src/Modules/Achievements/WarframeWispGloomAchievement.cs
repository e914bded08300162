using RoR2;
using UnityEngine;
using WispMod.Modules.Elite; 
using WispMod.Modules.Survivors;

namespace WispMod.Modules.Achievements
{
    //automatically creates a language token called "ACHIEVMENT_{identifier.ToUpper()}_NAME" and "ACHIEVMENT_{identifier.ToUpper()}_DESCRIPTION" 
    [RegisterAchievement(/*identifier*/ "POPCORN_WARFRAMEWISP_BODY_GLOOM_ACHIEVEMENT", /*unlockableIdentifier*/ "POPCORN_WARFRAMEWISP_BODY_GLOOM_REWARD_ID", /*prerequisiteUnlockableIdentifier*/ null, /*serverTrackerType*/ null)]
    class WarframeWispGloomAchievement : ModdedUnlockable
    {
        public override string AchievementIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_GLOOM_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_GLOOM_REWARD_ID";
        public override string AchievementNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_GLOOM_ACHIEVEMENT_NAME";
        public override string PrerequisiteUnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_GLOOM_UNLOCKABLE_REWARD_ID";
        public override string UnlockableNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_GLOOM_ACHIEVEMENT_NAME";
        public override string AchievementDescToken { get; } = "ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_GLOOM_ACHIEVEMENT_DESCRIPTION";

        public override Sprite Sprite { get; } = Assets.mainAssetBundle.LoadAsset<Sprite>("gloomIcon");

        //this string will appear in the pause menu regardless of if you completed the achievement yet or not
        public override System.Func<string> GetHowToUnlock { get; } = () => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", new object[]
        {
            Language.GetString("POPCORN_WARFRAMEWISP_BODY_GLOOM_ACHIEVEMENT_NAME"),
            Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_GLOOM_ACHIEVEMENT_DESCRIPTION")
        });

        //this string will appear when you actually unlock
        public override System.Func<string> GetUnlocked { get; } = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
        {
            Language.GetString("POPCORN_WARFRAMEWISP_BODY_GLOOM_ACHIEVEMENT_NAME"),
            Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_GLOOM_ACHIEVEMENT_DESCRIPTION")
        });

        //the unlockable requires the character to be played
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex(SurvivorBase.instance.fullBodyName);
        }

        //set up requirements to be granted here
        public override void OnInstall()
        {
            base.OnInstall();
            // The hook runs for every CharacterMaster, so this check runs on each inventory change
            // of any character, not just the player.
            On.RoR2.CharacterMaster.OnInventoryChanged += CheckItem;
        }

        //remove any requirements for having this achievement here
        public override void OnUninstall()
        {
            base.OnUninstall();
            On.RoR2.CharacterMaster.OnInventoryChanged -= CheckItem;
        }

        void CheckItem(On.RoR2.CharacterMaster.orig_OnInventoryChanged orig, CharacterMaster self)
        {
            // The original runs first, so the game's own inventory handling stays unchanged before
            // the count is read.
            orig(self);

            // Only the local user's own master counts, not another player's or an ally's. The body
            // requirement below narrows it further.
            if (self && self.teamIndex == TeamIndex.Player && self == localUser.cachedMaster && self.inventory)
            {
                if (InventoryCheck(self.inventory))
                {
                    //must also have the character selected for them to be given the achievement
                    if (this.meetsBodyRequirement)
                    {
                        //grant it normally if all requirements are met
                        base.Grant();
                    }
                }
            }
        }

        bool InventoryCheck(Inventory inventory)
        {
            // The item must reach 30 stacks. A count of 29 fails and 30 or more passes, whether
            // the items come all at once or over time.
            return inventory.GetItemCount(RoR2Content.Items.SlowOnHit) >= StaticValues.requiredChronobaubles;
        }
    }
}
