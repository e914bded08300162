/*
 * Declares the read-only data an unlockable exposes: identifiers, name and description tokens,
 * prerequisite, icon, and callbacks building its unlock text.
 */
using System;
using UnityEngine;

namespace WispMod.Modules
{
    interface IModdedUnlockableDataProvider
    {
        string AchievementIdentifier { get; }
        string UnlockableIdentifier { get; }
        string AchievementNameToken { get; }

        string PrerequisiteUnlockableIdentifier { get; }
        string UnlockableNameToken { get; }
        string AchievementDescToken { get; }
        Sprite Sprite { get; }

        Func<string> GetHowToUnlock { get; }
        Func<string> GetUnlocked { get; }
    }
}
