namespace WispMod.Modules
{
    /// <summary>
    /// Wraps description text in the game's style tags, the way Tokens.cs writes
    /// &lt;style=cIsDamage&gt; by hand.
    /// </summary>
    internal static class Helpers
    {
        internal static string DamageDescription(string text) => "<style=cIsDamage>" + text + "</style>";

        internal static string HealDescription(string text) => "<style=cIsHealing>" + text + "</style>";

        internal static string WispSpecificDescription(string text) => "<style=cIsUtility>" + text + "</style>";

        internal static string EquipmentDescription(string text) => "<style=cIsUtility>" + text + "</style>";
    }
}
