/*
 * Binds the mod's bool and float settings on the plug-in's config file and can mirror them into
 * Risk of Options' menu. ReadConfig must run first, once WispPlugin.instance exists, because every
 * bind goes through that instance's Config. Each bind fills a static field and records the entry
 * in a list for its type. SetupRiskOfOptions then walks those lists in bind order, adding a
 * checkbox or a slider for each entry. Called before ReadConfig, it finds the lists empty and adds
 * nothing.
 */
using BepInEx.Configuration;
using RiskOfOptions;
using RiskOfOptions.OptionConfigs;
using RiskOfOptions.Options;
using System.Collections.Generic;

namespace WispMod.Modules
{
    /// <summary>
    /// The mod's settings, bound on the plug-in's own config file. Each key is the name of its
    /// field, so a user edits e.g. "spawnWithSolGate = false" in the file to change it.
    /// </summary>
    public static class Config
    {
        // Sections -----------------------------------------------------------------------------------------------------
        private const string solGateSection = "Sol Gate";
        /// <summary>
        /// Section names group the keys under headers in the file, so moving a setting to another
        /// section gives it a new place there.
        /// </summary>
        private const string motesSection = "Motes";
        private const string nullifierSection = "Nullifier Elite";

        // Sol Gate -----------------------------------------------------------------------------------------------------
        public static ConfigEntry<bool> spawnWithSolGate;
        public static ConfigEntry<bool> solGateCanDrop;

        // Motes --------------------------------------------------------------------------------------------------------
        public static ConfigEntry<bool> motesCanBuffEnemies;
        public static ConfigEntry<bool> motesCanBuffLunars;
        public static ConfigEntry<bool> motesCanBuffVoid;

        // Nullifier elite ----------------------------------------------------------------------------------------------
        public static ConfigEntry<bool> nullifierEnabled;
        public static ConfigEntry<float> nullifierArmourBuff;
        /// <summary>
        /// A percent from 0 to 100, compared with Random.Range(0, 100).
        /// </summary>
        public static ConfigEntry<float> nullifierBlockChance;
        public static ConfigEntry<float> nullifierBaseHealthMultiplier;
        public static ConfigEntry<float> nullifierBaseDamageMultiplier;
        public static ConfigEntry<float> nullifierEliteSpawnCost;
        public static ConfigEntry<float> nullifierBaseShieldPercentageOfHealth;
        public static ConfigEntry<float> nullifierEliteInitialShieldAmount;
        public static ConfigEntry<float> nullifierVisionDistancePenalty;
        public static ConfigEntry<float> nullifierMoveSpeedDebuffOnEnemy;
        /// <summary>
        /// The bubble's diameter at full shield. Searches and the trigger use half of it as
        /// their radius.
        /// </summary>
        public static ConfigEntry<float> nullifierEliteMaxBubbleSize;
        public static ConfigEntry<float> nullifierShieldRegenPerSecondPercentage;
        public static ConfigEntry<float> nullifierEliteHurtDelayShieldRecharge;
        public static ConfigEntry<float> nullifierBaseDebuffLength;

        /// <summary>
        /// Every entry bound, in order, so that SetupRiskOfOptions can add each to the menu.
        /// </summary>
        private static readonly List<ConfigEntry<bool>> boolEntries = new List<ConfigEntry<bool>>();
        /// <summary>
        /// Floats are kept apart from bools because each float also carries a range, which
        /// SetupRiskOfOptions turns into its slider's bounds.
        /// </summary>
        private static readonly List<ConfigEntry<float>> floatEntries = new List<ConfigEntry<float>>();

        /// <summary>
        /// Binds every setting on WispPlugin.instance.Config. A value the file holds wins;
        /// otherwise the default is used and written to the file.
        /// </summary>
        public static void ReadConfig()
        {
            // Clearing first keeps a second ReadConfig from listing every entry twice, which would
            // put each setting in the menu twice.
            boolEntries.Clear();
            floatEntries.Clear();

            // The key is the field's name, so renaming a field gives it a new key: the value saved
            // under the old key is no longer read, and the default is written under the new key.
            spawnWithSolGate = BindBool(solGateSection, nameof(spawnWithSolGate), true,
                "Wisp starts every run holding the Sol Gate equipment.");
            solGateCanDrop = BindBool(solGateSection, nameof(solGateCanDrop), true,
                "Sol Gate can drop as equipment for other survivors.");

            // All three mote settings default to false, so motes buff only the Wisp's allies
            // unless the user opts in.
            motesCanBuffEnemies = BindBool(motesSection, nameof(motesCanBuffEnemies), false,
                "Wisp's motes also buff monsters standing in them.");
            motesCanBuffLunars = BindBool(motesSection, nameof(motesCanBuffLunars), false,
                "Wisp's motes also buff lunar team members standing in them.");
            motesCanBuffVoid = BindBool(motesSection, nameof(motesCanBuffVoid), false,
                "Wisp's motes also buff void team members standing in them.");

            nullifierEnabled = BindBool(nullifierSection, nameof(nullifierEnabled), true,
                "Nullifier elites can spawn.");
            // Each float default lies inside its own range; 50 sits within 0 to 100.
            nullifierArmourBuff = BindFloat(nullifierSection, nameof(nullifierArmourBuff), 50f,
                "Armor added to allies standing inside a nullifier's bubble.", 0f, 100f);
            nullifierBlockChance = BindFloat(nullifierSection, nameof(nullifierBlockChance), 15f,
                "Chance, in percent (0 to 100), that a player holding the nullifier aspect blocks a hit.", 0f, 100f);
            nullifierBaseHealthMultiplier = BindFloat(nullifierSection, nameof(nullifierBaseHealthMultiplier), 4f,
                "Health multiplier of a nullifier elite.", 0f, 10f);
            nullifierBaseDamageMultiplier = BindFloat(nullifierSection, nameof(nullifierBaseDamageMultiplier), 2f,
                "Damage multiplier of a nullifier elite.", 0f, 10f);
            nullifierEliteSpawnCost = BindFloat(nullifierSection, nameof(nullifierEliteSpawnCost), 1f,
                "Multiplier on the director's cost to spawn a nullifier elite.", 0f, 10f);
            // A fraction, not a percent: at 0.5, an elite with 1000 max health gets 500 shield.
            nullifierBaseShieldPercentageOfHealth = BindFloat(nullifierSection, nameof(nullifierBaseShieldPercentageOfHealth), 0.5f,
                "Shield a nullifier elite gets, as a fraction of its max health (0.5 = half).", 0f, 10f);
            // The 0 to 1 range keeps the starting shield between empty and full.
            nullifierEliteInitialShieldAmount = BindFloat(nullifierSection, nameof(nullifierEliteInitialShieldAmount), 1f,
                "Shield a nullifier elite spawns with, as a fraction of its max shield (1 = full).", 0f, 1f);
            nullifierVisionDistancePenalty = BindFloat(nullifierSection, nameof(nullifierVisionDistancePenalty), 20f,
                "Vision distance of a player inside a nullifier elite's bubble.", 0f, 100f);
            nullifierMoveSpeedDebuffOnEnemy = BindFloat(nullifierSection, nameof(nullifierMoveSpeedDebuffOnEnemy), 0.5f,
                "Move speed multiplier of an enemy inside a player's nullifier bubble (0.5 = half speed).", 0f, 1f);
            // The default of 30 gives a radius of 15 at full shield.
            nullifierEliteMaxBubbleSize = BindFloat(nullifierSection, nameof(nullifierEliteMaxBubbleSize), 30f,
                "Diameter of the nullifier bubble at full shield; it shrinks with the shield.", 0f, 100f);
            // At 0.1 a second, an empty shield takes 10 seconds to refill once recharging starts.
            nullifierShieldRegenPerSecondPercentage = BindFloat(nullifierSection, nameof(nullifierShieldRegenPerSecondPercentage), 0.1f,
                "Shield a nullifier regains per second, as a fraction of its max shield.", 0f, 1f);
            // This is the only nullifier setting measured in seconds before recharge, so its range
            // runs to 30 rather than 1.
            nullifierEliteHurtDelayShieldRecharge = BindFloat(nullifierSection, nameof(nullifierEliteHurtDelayShieldRecharge), 3f,
                "Seconds after its shield breaks before a nullifier's shield starts to recharge.", 0f, 30f);
            nullifierBaseDebuffLength = BindFloat(nullifierSection, nameof(nullifierBaseDebuffLength), 1f,
                "Seconds the bubble's buffs and debuffs last after leaving it (refreshed while inside).", 0f, 30f);
        }

        /// <summary>
        /// Adds every setting to Risk of Options' menu: a checkbox for each bool and a slider for
        /// each float. Only called when Risk of Options is loaded, so its types are touched only
        /// then.
        /// </summary>
        public static void SetupRiskOfOptions()
        {
            foreach (ConfigEntry<bool> entry in boolEntries)
            {
                // The checkbox wraps the same entry that the mod reads, so a change in the menu
                // reaches that entry.
                ModSettingsManager.AddOption(new CheckBoxOption(entry));
            }

            foreach (ConfigEntry<float> entry in floatEntries)
            {
                // Every float is bound with its range (BindFloat), and the slider spans it.
                AcceptableValueRange<float> range = (AcceptableValueRange<float>)entry.Description.AcceptableValues;
                // The slider spans exactly the bind's range; for
                // nullifierEliteHurtDelayShieldRecharge that is 0 to 30.
                ModSettingsManager.AddOption(new SliderOption(entry, new SliderConfig { min = range.MinValue, max = range.MaxValue }));
            }
        }

        /// <summary>
        /// Records the entry in bind order, so the menu shows the settings in the order ReadConfig
        /// binds them.
        /// </summary>
        private static ConfigEntry<bool> BindBool(string section, string key, bool defaultValue, string description)
        {
            // This throws if WispPlugin.instance is still null, which is why ReadConfig must wait
            // for the plug-in instance.
            ConfigEntry<bool> entry = WispPlugin.instance.Config.Bind(section, key, defaultValue, description);
            boolEntries.Add(entry);
            return entry;
        }

        /// <summary>
        /// Attaches min and max as an AcceptableValueRange, which the slider later reads back from
        /// the entry's description.
        /// </summary>
        private static ConfigEntry<float> BindFloat(string section, string key, float defaultValue, string description, float min, float max)
        {
            // BepInEx clamps a value outside the range back inside it, so a file value of 500 for
            // a 0 to 100 setting is read as 100.
            ConfigEntry<float> entry = WispPlugin.instance.Config.Bind(section, key, defaultValue,
                new ConfigDescription(description, new AcceptableValueRange<float>(min, max)));
            // Only this method adds to floatEntries, so every float entry has an
            // AcceptableValueRange and the cast in SetupRiskOfOptions holds.
            floatEntries.Add(entry);
            return entry;
        }
    }
}
