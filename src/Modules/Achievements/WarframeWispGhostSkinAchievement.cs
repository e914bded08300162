using RoR2;
using UnityEngine;
using WispMod.Modules.Elite;
using WispMod.Modules.Survivors;
using WispMod.SkillStates;

namespace WispMod.Modules.Achievements
{
    //automatically creates a language token called "ACHIEVMENT_{identifier.ToUpper()}_NAME" and "ACHIEVMENT_{identifier.ToUpper()}_DESCRIPTION" 
    [RegisterAchievement(/*identifier*/ "POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_ACHIEVEMENT", /*unlockableIdentifier*/ "POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_REWARD_ID", /*prerequisiteUnlockableIdentifier*/ null, /*serverTrackerType*/ null)]
    class WarframeWispGhostSkinAchievement : ModdedUnlockable
    {
        public override string AchievementIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_REWARD_ID";
        public override string AchievementNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_ACHIEVEMENT_NAME";
        public override string PrerequisiteUnlockableIdentifier { get; } = "POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_UNLOCKABLE_REWARD_ID";
        public override string UnlockableNameToken { get; } = "POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_ACHIEVEMENT_NAME";
        public override string AchievementDescToken { get; } = "ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_ACHIEVEMENT_DESCRIPTION";

        public override Sprite Sprite { get; } = Assets.mainAssetBundle.LoadAsset<Sprite>("ghostSkin");

        //this string will appear in the pause menu regardless of if you completed the achievement yet or not
        public override System.Func<string> GetHowToUnlock { get; } = () => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", new object[]
        {
            Language.GetString("POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_ACHIEVEMENT_NAME"),
            Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_ACHIEVEMENT_DESCRIPTION")
        });

        //this string will appear when you actually unlock
        public override System.Func<string> GetUnlocked { get; } = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
        {
            Language.GetString("POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_ACHIEVEMENT_NAME"),
            Language.GetString("ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_GHOSTSKIN_ACHIEVEMENT_DESCRIPTION")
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
            // OnUninstall must remove these same three handlers, or they keep firing after
            // uninstall.
            InfiniteTowerRun.onAllEnemiesDefeatedServer += OnAllEnemiesDefeatedServer;
            Run.onClientGameOverGlobal += ClearCheck;
            Run.onRunDestroyGlobal += ResetCheck;
        }

        //remove any requirements for having this achievement here
        public override void OnUninstall()
        {
            base.OnUninstall();
            InfiniteTowerRun.onAllEnemiesDefeatedServer -= OnAllEnemiesDefeatedServer;
            Run.onClientGameOverGlobal -= ClearCheck;
            Run.onRunDestroyGlobal -= ResetCheck;
        }

        /// <summary>
        /// Set by the wave hook and read at game over, so it carries across the waves of one run
        /// until the reset below, or until the run is destroyed without a game over.
        /// </summary>
        bool satisfiedRequirement = false;

        void ResetCheck(Run run)
        {
            satisfiedRequirement = false;
        }

        void OnAllEnemiesDefeatedServer(InfiniteTowerWaveController waveController)
        {
            // The wave number is read from the current run, not from the controller passed in.
            // Outside the wave mode the cast gives null, so the check below fails.
            InfiniteTowerRun towerRun = Run.instance as InfiniteTowerRun;

            // Wave index 50 or higher sets the flag, so an index of 49 does not.
            if (towerRun && towerRun.waveIndex >= StaticValues.ghostSkinWaveRequirement)
            {
                satisfiedRequirement = true;
            }
        }

        public void ClearCheck(Run run, RunReport runReport)
        {
            // The object cast makes these plain reference checks, whatever equality operators the
            // types define.
            if ((object)run == null) return;
            if ((object)runReport == null) return;

            //only end game if there is an actual game over event. for example, not leaving mid-run
            if (!runReport.gameEnding)  return;
            // Only an ending that is not a win counts here. Reaching wave 50 alone is not enough
            // until such an ending arrives.
            if (satisfiedRequirement && !runReport.gameEnding.isWin)
            {
                //must also have the character selected for them to be given the achievement
                if (this.meetsBodyRequirement)
                {
                    //grant it normally if all requirements are met
                    base.Grant();
                }
            }

            // Reset after every ending that gets past the checks above, whether or not it granted,
            // so the next run must reach wave 50 again.
            satisfiedRequirement = false;
        }
    }
}
