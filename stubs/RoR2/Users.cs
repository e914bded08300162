// Part of the plain stand-in for the game (RoR2): language, loadouts, the local user, its profile, HUD and achievements.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RoR2
{
    public static class Language
    {
        internal static readonly Dictionary<string, string> strings = new Dictionary<string, string> { ["UNLOCK_VIA_ACHIEVEMENT_FORMAT"] = "Complete the challenge \"{0}\":\n{1}", ["UNLOCKED_FORMAT"] = "Challenge \"{0}\" complete:\n{1}" };
        public static string GetString(string token) => token != null && strings.TryGetValue(token, out string s) ? s : token;
        public static string GetStringFormatted(string token, params object[] args) => string.Format(GetString(token), args);
    }

    public class Loadout
    {
        public BodyLoadoutManager bodyLoadoutManager = new BodyLoadoutManager();

        /// <summary>A loadout to read from: a copy of the local user's choices (a blank one without a user).</summary>
        public static Loadout RequestInstance()
        {
            var copy = new Loadout();
            LocalUser user = LocalUserManager.GetFirstLocalUser();
            if (user != null) foreach (var pair in user.userProfile.loadout.bodyLoadoutManager.variants) copy.bodyLoadoutManager.variants[pair.Key] = pair.Value;
            return copy;
        }

        public class BodyLoadoutManager
        {
            internal readonly Dictionary<(BodyIndex, int), uint> variants = new Dictionary<(BodyIndex, int), uint>();
            public uint GetSkillVariant(BodyIndex bodyIndex, int skillSlot) => On.RoR2.Loadout.BodyLoadoutManager.Call_GetSkillVariant(this, bodyIndex, skillSlot,
                (s, b, slot) => s.variants.TryGetValue((b, slot), out uint v) ? v : 0u);
            public void SetSkillVariant(BodyIndex bodyIndex, int skillSlot, uint skillVariant) => variants[(bodyIndex, skillSlot)] = skillVariant;
        }
    }

    public class UserProfile
    {
        public Loadout loadout = new Loadout();
        private readonly HashSet<UnlockableDef> unlocks = new HashSet<UnlockableDef>();
        public bool HasUnlockable(UnlockableDef def) => !def || unlocks.Contains(def);
        public void AddUnlockToProfile(UnlockableDef def) { if (def) unlocks.Add(def); }
    }

    public class LocalUser
    {
        public UserProfile userProfile = new UserProfile();
        public CharacterMaster cachedMaster;
        internal readonly List<RoR2.Achievements.BaseAchievement> achievements = new List<RoR2.Achievements.BaseAchievement>();
    }

    public static class LocalUserManager
    {
        internal static readonly List<LocalUser> users = new List<LocalUser>();
        public static LocalUser GetFirstLocalUser() => users.FirstOrDefault();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAchievementAttribute : Attribute
    {
        public readonly string unlockableRewardIdentifier;
        /// <summary>
        /// Only the reward identifier is kept. The achievement's own identifier, its prerequisite
        /// and its server tracker type, which the game's attribute keeps, are ignored here.
        /// </summary>
        public RegisterAchievementAttribute(string identifier, string unlockableRewardIdentifier, string prerequisiteAchievementIdentifier, Type serverTrackerType = null)
        {
            this.unlockableRewardIdentifier = unlockableRewardIdentifier;
        }
    }

    public class AchievementDef
    {
        public string unlockableRewardIdentifier;
    }

    /// <summary>Creates every [RegisterAchievement] class for the user and installs it while the profile is in use.</summary>
    public static class AchievementManager
    {
        /// <summary>
        /// Every registered class is installed, even one whose reward the profile already holds,
        /// unlike the game, which installs only achievements that are not yet earned.
        /// </summary>
        public static void InstallFor(LocalUser user, IEnumerable<System.Reflection.Assembly> assemblies)
        {
            foreach (Type type in assemblies.SelectMany(a => a.GetTypes()))
            {
                var attribute = (RegisterAchievementAttribute)Attribute.GetCustomAttribute(type, typeof(RegisterAchievementAttribute));
                if (attribute == null || type.IsAbstract) continue;
                var achievement = (RoR2.Achievements.BaseAchievement)Activator.CreateInstance(type, true);
                achievement.localUser = user;
                achievement.achievementDef = new AchievementDef { unlockableRewardIdentifier = attribute.unlockableRewardIdentifier };
                user.achievements.Add(achievement);
                achievement.OnInstall();
            }
        }

        /// <summary>Follows the local player's body each frame, as the game's achievement tracker does.</summary>
        internal static void Update()
        {
            foreach (LocalUser user in LocalUserManager.users)
                foreach (var achievement in user.achievements) achievement.UpdateBodyRequirement();
        }
    }
}

namespace RoR2.UI
{
    /// <summary>A local user's HUD (not drawn): its main container stands under its main canvas, and it views the body of the user's master.</summary>
    public class HUD : UnityEngine.MonoBehaviour
    {
        private static readonly List<HUD> instances = new List<HUD>();
        public static readonly System.Collections.ObjectModel.ReadOnlyCollection<HUD> readOnlyInstanceList = instances.AsReadOnly();
        public LocalUser localUserViewer;
        public UnityEngine.GameObject mainContainer;
        public UnityEngine.GameObject targetBodyObject => localUserViewer?.cachedMaster ? localUserViewer.cachedMaster.GetBodyObject() : null;

        public void Awake() => instances.Add(this);
        public void OnDestroy() => instances.Remove(this);
    }
}

namespace RoR2.Achievements
{
    public abstract class BaseAchievement
    {
        public LocalUser localUser;
        public AchievementDef achievementDef;
        protected BodyIndex requiredBodyIndex = BodyIndex.None;
        public bool meetsBodyRequirement { get; private set; }
        public UserProfile userProfile => localUser.userProfile;

        public virtual BodyIndex LookUpRequiredBodyIndex() => BodyIndex.None;

        public virtual void OnInstall()
        {
            requiredBodyIndex = LookUpRequiredBodyIndex();
            UpdateBodyRequirement();
        }

        public virtual void OnUninstall() { }
        protected virtual void OnBodyRequirementMet() { }
        protected virtual void OnBodyRequirementBroken() { }

        internal void UpdateBodyRequirement()
        {
            // The survivor that the local player's master plays; a death does not change it.
            CharacterMaster master = localUser.cachedMaster;
            bool meets = requiredBodyIndex == BodyIndex.None || (master && master.bodyPrefab && master.bodyPrefab.name == BodyCatalog.GetBodyName(requiredBodyIndex));
            if (meets == meetsBodyRequirement) return;
            meetsBodyRequirement = meets;
            if (meets) OnBodyRequirementMet(); else OnBodyRequirementBroken();
        }

        /// <summary>
        /// Only adds the reward's unlockable to the profile, unlike the game, which also records
        /// the achievement itself as earned.
        /// </summary>
        public void Grant() => userProfile.AddUnlockToProfile(UnlockableCatalog.GetUnlockableDef(achievementDef.unlockableRewardIdentifier));
    }
}
