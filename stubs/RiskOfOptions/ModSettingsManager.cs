// Part of the plain stand-in for the optional Risk of Options mod: the settings menu's registry and the options a mod adds to it.
using System.Collections.Generic;
using BepInEx.Configuration;
using RiskOfOptions.OptionConfigs;
using RiskOfOptions.Options;

namespace RiskOfOptions
{
    /// <summary>The menu is not drawn; a test reads <see cref="options"/>.</summary>
    public static class ModSettingsManager
    {
        /// <summary>Stand-in extra: every option added, in order.</summary>
        public static List<BaseOption> options = new List<BaseOption>();

        public static void AddOption(BaseOption option) => options.Add(option);
    }
}

namespace RiskOfOptions.OptionConfigs
{
    public class SliderConfig
    {
        public float min = 0f;
        public float max = 100f;
    }
}

namespace RiskOfOptions.Options
{
    /// <summary>One control in the settings menu, bound to a config entry.</summary>
    public abstract class BaseOption
    {
        public abstract ConfigEntryBase ConfigEntry { get; }
    }

    public class CheckBoxOption : BaseOption
    {
        private readonly ConfigEntry<bool> entry;

        public CheckBoxOption(ConfigEntry<bool> configEntry)
        {
            entry = configEntry;
        }

        public override ConfigEntryBase ConfigEntry => entry;
    }

    public class SliderOption : BaseOption
    {
        private readonly ConfigEntry<float> entry;

        public SliderOption(ConfigEntry<float> configEntry, SliderConfig config)
        {
            entry = configEntry;
            SliderConfig = config;
        }

        public override ConfigEntryBase ConfigEntry => entry;

        public SliderConfig SliderConfig { get; }
    }
}
