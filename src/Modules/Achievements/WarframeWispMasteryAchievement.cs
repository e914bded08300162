using RoR2;
using UnityEngine;
using WispMod.Modules.Elite;
using WispMod.Modules.Survivors;
using WispMod.SkillStates;

namespace WispMod.Modules.Achievements
{
    //automatically creates a language token called "ACHIEVMENT_{identifier.ToUpper()}_NAME" and "ACHIEVMENT_{identifier.ToUpper()}_DESCRIPTION" 
    [RegisterAchievement(/*identifier*/ "POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_ACHIEVEMENT", /*unlockableIdentifier*/ "POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_REWARD_ID", /*prerequisiteUnlockableIdentifier*/ null, /*serverTrackerType*/ null)]
    class WarframeWispMasteryAchievement : ModdedUnlockable
    {
        public override string AchievementIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_REWARD_ID";
        public override string AchievementNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_ACHIEVEMENT_NAME";
        public override string PrerequisiteUnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_UNLOCKABLE_REWARD_ID";
        public override string UnlockableNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_UNLOCKABLE_NAME";
        public override string AchievementDescToken { get; } = "ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_ACHIEVEMENT_DESCRIPTION";

        public override Sprite Sprite { get; } = Assets.mainAssetBundle.LoadAsset<Sprite>("exaltedSkinIcon");

        //this string will appear in the pause menu regardless of if you completed the achievement yet or not
        public override System.Func<string> GetHowToUnlock { get; } = () => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", new object[]
        {
            Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_ACHIEVEMENT_NAME"),
            Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_ACHIEVEMENT_DESCRIPTION")
        });

        //this string will appear when you actually unlock
        public override System.Func<string> GetUnlocked { get; } = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
        {
            Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_ACHIEVEMENT_NAME"),
            Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_ACHIEVEMENT_DESCRIPTION")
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
            // Only the game-over event is used, so nothing is tracked during the run and each
            // ending is judged alone.
            Run.onClientGameOverGlobal += ClearCheck;
        }

        //remove any requirements for having this achievement here
        public override void OnUninstall()
        {
            base.OnUninstall();
            Run.onClientGameOverGlobal -= ClearCheck;
        }

        public void ClearCheck(Run run, RunReport runReport)
        {
            if ((object)run == null) return;
            if ((object)runReport == null) return;

            //only end game if there is an actual game over event. for example, not leaving mid-run
            if (!runReport.gameEnding) return;

            // Only wins count. Losses return without a grant, and there is no flag to reset.
            if (runReport.gameEnding.isWin)
            {
                // The difficulty comes from the run report's rule book, meaning the rules the run
                // was played with.
                DifficultyDef diff = DifficultyCatalog.GetDifficultyDef(runReport.ruleBook.FindDifficulty());

                // A difficulty index with no definition skips the grant instead of failing on a
                // null.
                if (diff != null)
                {
                    // Any difficulty with this flag set counts, not just one named level.
                    if (diff.countsAsHardMode)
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
        }
    }
}
