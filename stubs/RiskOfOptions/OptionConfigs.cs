// Part of the plain stand-in for the optional Risk of Options mod: per-option settings of a control.
namespace RiskOfOptions.OptionConfigs
{
    public class BaseOptionConfig
    {
        /// <summary>Overrides the label; null uses the config entry's key.</summary>
        public string name;

        /// <summary>Overrides the description; null uses the config entry's description.</summary>
        public string description;

        /// <summary>Overrides the category; null uses the config entry's section.</summary>
        public string category;

        public bool restartRequired;
    }

    public class CheckBoxConfig : BaseOptionConfig
    {
    }

    public class SliderConfig : BaseOptionConfig
    {
        public float min = 0f;
        public float max = 100f;
        public string formatString = "{0:0}";
    }

    public class StepSliderConfig : SliderConfig
    {
        public float increment = 1f;
    }
}
