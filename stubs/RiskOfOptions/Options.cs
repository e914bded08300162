// Part of the plain stand-in for the optional Risk of Options mod: the options a mod adds to the menu.
using System;
using BepInEx.Configuration;
using RiskOfOptions.OptionConfigs;

namespace RiskOfOptions.Options
{
    /// <summary>One control in the settings menu, bound to a config entry.</summary>
    public abstract class BaseOption
    {
        /// <summary>The config entry the control shows and changes.</summary>
        public abstract ConfigEntryBase ConfigEntry { get; }

        public abstract BaseOptionConfig GetConfig();

        public abstract string OptionTypeName { get; }

        /// <summary>The menu category: the config's override, else the entry's section.</summary>
        public string Category => GetConfig()?.category ?? ConfigEntry.Definition.Section;

        /// <summary>The control's label: the config's override, else the entry's key.</summary>
        public string Name => GetConfig()?.name ?? ConfigEntry.Definition.Key;

        public string Description => GetConfig()?.description ?? ConfigEntry.Description.Description;

        public string ModGuid { get; internal set; }

        public string ModName { get; internal set; }
    }

    public class CheckBoxOption : BaseOption
    {
        private readonly ConfigEntry<bool> entry;
        private readonly CheckBoxConfig config;

        public CheckBoxOption(ConfigEntry<bool> configEntry) : this(configEntry, new CheckBoxConfig())
        {
        }

        public CheckBoxOption(ConfigEntry<bool> configEntry, bool restartRequired) : this(configEntry, new CheckBoxConfig { restartRequired = restartRequired })
        {
        }

        public CheckBoxOption(ConfigEntry<bool> configEntry, CheckBoxConfig config)
        {
            entry = configEntry ?? throw new ArgumentNullException(nameof(configEntry));
            this.config = config ?? new CheckBoxConfig();
        }

        public override ConfigEntryBase ConfigEntry => entry;

        public ConfigEntry<bool> Entry => entry;

        public override string OptionTypeName => "checkbox";

        public override BaseOptionConfig GetConfig() => config;

        /// <summary>Stand-in extra: ticks or clears the box, as the player would.</summary>
        public void SetValue(bool value)
        {
            entry.Value = value;
        }
    }

    public class SliderOption : BaseOption
    {
        private readonly ConfigEntry<float> entry;
        private readonly SliderConfig config;

        public SliderOption(ConfigEntry<float> configEntry) : this(configEntry, new SliderConfig())
        {
        }

        public SliderOption(ConfigEntry<float> configEntry, bool restartRequired) : this(configEntry, new SliderConfig { restartRequired = restartRequired })
        {
        }

        public SliderOption(ConfigEntry<float> configEntry, SliderConfig config)
        {
            entry = configEntry ?? throw new ArgumentNullException(nameof(configEntry));
            this.config = config ?? new SliderConfig();
            if (this.config.min > this.config.max)
            {
                throw new ArgumentException("The slider's min is above its max");
            }
        }

        public override ConfigEntryBase ConfigEntry => entry;

        public ConfigEntry<float> Entry => entry;

        public override string OptionTypeName => "slider";

        public override BaseOptionConfig GetConfig() => config;

        public SliderConfig SliderConfig => config;

        /// <summary>Stand-in extra: moves the slider; the value is kept within min and max.</summary>
        public virtual void SetValue(float value)
        {
            entry.Value = Math.Min(config.max, Math.Max(config.min, value));
        }

        /// <summary>Stand-in extra: the label the slider shows for its value (formatString).</summary>
        public string FormattedValue => string.Format(System.Globalization.CultureInfo.InvariantCulture, config.formatString, entry.Value);
    }

    public class StepSliderOption : SliderOption
    {
        public StepSliderOption(ConfigEntry<float> configEntry, StepSliderConfig config) : base(configEntry, config)
        {
        }

        public override string OptionTypeName => "step_slider";

        /// <summary>Stand-in extra: moves the slider to the nearest step from min, within min and max.</summary>
        public override void SetValue(float value)
        {
            var stepConfig = (StepSliderConfig)SliderConfig;
            float clamped = Math.Min(stepConfig.max, Math.Max(stepConfig.min, value));
            if (stepConfig.increment > 0f)
            {
                clamped = stepConfig.min + (float)Math.Round((clamped - stepConfig.min) / stepConfig.increment) * stepConfig.increment;
            }
            base.SetValue(clamped);
        }
    }
}
