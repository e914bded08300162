/*
 * Starts the plug-in against its config file and reads the file back as key/value pairs, skipping
 * lines that start with # and keeping those with " = ". One run seeds the file with only
 * spawnWithSolGate = false. It checks that the Wisp spawns with no equipment, that the file gains
 * every other key at its default, and that no menu option is added. The other run lists Risk of
 * Options as present and matches each key to a checkbox or a slider.
 */
using System;
using System.IO;
using System.Linq;
using BepInEx.Bootstrap;
using RiskOfOptions;
using RiskOfOptions.Options;
using RoR2;
using StandIn;
using Xunit;

namespace WispMod.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// Six boolean and thirteen float keys make up the full set of 19 keys the plug-in writes;
        /// the booleans are the ones that must show as checkboxes.
        /// </summary>
        private static readonly string[] bools = { "spawnWithSolGate", "solGateCanDrop", "motesCanBuffEnemies", "motesCanBuffLunars", "motesCanBuffVoid", "nullifierEnabled" };
        private static readonly string[] floats =
        {
            "nullifierArmourBuff", "nullifierBlockChance", "nullifierBaseHealthMultiplier", "nullifierBaseDamageMultiplier", "nullifierEliteSpawnCost",
            "nullifierBaseShieldPercentageOfHealth", "nullifierEliteInitialShieldAmount", "nullifierVisionDistancePenalty", "nullifierMoveSpeedDebuffOnEnemy",
            "nullifierEliteMaxBubbleSize", "nullifierShieldRegenPerSecondPercentage", "nullifierEliteHurtDelayShieldRecharge", "nullifierBaseDebuffLength",
        };

        /// <summary>
        /// The config path lies under the given folder, and Game.StartIn hands that folder to the
        /// host, so each run gets its own file.
        /// </summary>
        private static string ConfigPath(string folder) => Path.Combine(folder, "config", "com.BriviFen.WispMod.cfg");

        /// <summary>The "key = value" lines of the file.</summary>
        private static (string key, string value)[] Settings(string folder) =>
            File.ReadAllLines(ConfigPath(folder)).Where(l => !l.StartsWith("#") && l.Contains(" = ")).Select(l => (l.Split(" = ")[0], l.Split(" = ")[1])).ToArray();

        [Fact]
        public void A_config_file_with_spawnWithSolGate_false_starts_the_wisp_without_Sol_Gate_and_gains_the_other_settings_at_their_defaults()
        {
            if (Game.Isolate(this)) return;
            string folder = Path.Combine(Path.GetTempPath(), "wispmod-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath(folder)));
            // The file holds one section and a single key, so every other key must be added by the
            // plug-in on load.
            File.WriteAllText(ConfigPath(folder), "[Sol Gate]\n\nspawnWithSolGate = false\n");
            Game.StartIn(folder);

            CharacterBody wisp = Game.Wisp();
            Host.Step();
            Assert.Equal(EquipmentIndex.None, wisp.inventory.currentEquipmentIndex);

            var settings = Settings(folder);
            // Sorting both sides makes the check ignore the order in which the keys are written.
            Assert.Equal(bools.Concat(floats).OrderBy(k => k), settings.Select(s => s.key).OrderBy(k => k));
            Assert.Equal("false", settings.Single(s => s.key == "spawnWithSolGate").value);
            // Untouched keys take their defaults: solGateCanDrop true, nullifierEnabled true,
            // nullifierBlockChance 15.
            Assert.Equal(("true", "true", "15"), (settings.Single(s => s.key == "solGateCanDrop").value,
                settings.Single(s => s.key == "nullifierEnabled").value, settings.Single(s => s.key == "nullifierBlockChance").value));

            // Without Risk of Options listed the plug-in loads and adds no option.
            Assert.NotNull(Chainloader.PluginInfos["com.BriviFen.WispMod"].Instance);
            Assert.Empty(ModSettingsManager.options);
        }

        [Fact]
        public void With_Risk_of_Options_listed_every_setting_appears_in_its_menu_as_a_checkbox_or_a_slider()
        {
            if (Game.Isolate(this)) return;
            // Passing the Risk of Options GUID lists it as a present optional plug-in; the
            // returned folder is where the config was written.
            string folder = Game.Start("com.rune580.riskofoptions");

            Assert.Equal(Settings(folder).Select(s => s.key).OrderBy(k => k), ModSettingsManager.options.Select(o => o.ConfigEntry.Definition.Key).OrderBy(k => k));
            foreach (BaseOption option in ModSettingsManager.options)
            {
                if (bools.Contains(option.ConfigEntry.Definition.Key)) Assert.IsType<CheckBoxOption>(option);
                else
                {
                    var slider = Assert.IsType<SliderOption>(option);
                    // Every non-boolean key is read as a float default and must lie within its
                    // slider's min and max.
                    Assert.InRange((float)option.ConfigEntry.DefaultValue, slider.SliderConfig.min, slider.SliderConfig.max);
                }
            }
        }
    }
}
