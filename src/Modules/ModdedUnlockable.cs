using RoR2;
using RoR2.Achievements;
using System;
using UnityEngine;

namespace WispMod.Modules
{
    /// <summary>
    /// An achievement of this mod that also describes the unlockable it grants. The game creates and
    /// installs it for the local user from its RegisterAchievement attribute; Unlockables reads the
    /// same data to make the UnlockableDef.
    /// </summary>
    internal abstract class ModdedUnlockable : BaseAchievement, IModdedUnlockableDataProvider
    {
        public abstract string AchievementIdentifier { get; }
        public abstract string UnlockableIdentifier { get; }
        public abstract string AchievementNameToken { get; }
        public abstract string PrerequisiteUnlockableIdentifier { get; }
        public abstract string UnlockableNameToken { get; }
        public abstract string AchievementDescToken { get; }
        public abstract Sprite Sprite { get; }
        public abstract Func<string> GetHowToUnlock { get; }
        public abstract Func<string> GetUnlocked { get; }
    }

    internal static class Unlockables
    {
        /// <summary>
        /// Makes the UnlockableDef an achievement grants, named by its UnlockableIdentifier, and hands
        /// it to the content.
        /// </summary>
        internal static UnlockableDef AddUnlockable<T>() where T : ModdedUnlockable, new()
        {
            T provider = new T();
            UnlockableDef unlockableDef = ScriptableObject.CreateInstance<UnlockableDef>();
            unlockableDef.name = provider.UnlockableIdentifier;
            unlockableDef.cachedName = provider.UnlockableIdentifier;
            unlockableDef.nameToken = provider.UnlockableNameToken;
            unlockableDef.achievementIcon = provider.Sprite;
            unlockableDef.getHowToUnlockString = provider.GetHowToUnlock;
            unlockableDef.getUnlockedString = provider.GetUnlocked;
            ContentPacks.unlockableDefs.Add(unlockableDef);
            return unlockableDef;
        }
    }
}
