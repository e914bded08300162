/*
 * Registers every piece of display text for the character with R2API's LanguageAPI, pairing a
 * string key with the text shown for it. Nearly all keys join the shared prefix with a suffix, and
 * the achievement keys put ACHIEVEMENT_ in front of that. The long character description is built
 * by appending paragraphs before it is registered. Skill and keyword texts format their numbers
 * with string.Format and pass pieces through the Helpers wrappers imported with using static. The
 * numbers are literals used only in text, so editing them changes what players read and nothing
 * else.
 */
using R2API;
using System;
using System.Linq;
using static WispMod.Modules.Helpers;

namespace WispMod.Modules
{
    internal static class Tokens
    {
        /// <summary>
        /// Does all its work in one pass of LanguageAPI.Add calls that do not depend on each
        /// other's order. Keys are plain concatenated strings, so a misspelt suffix produces a
        /// different key rather than an error, and each key must match its consumer character for
        /// character.
        /// </summary>
        internal static void AddTokens()
        {
            // Shared start of the keys. Changing it renames every key built from it, including
            // those inside the achievement keys, while the final elite key is written out in full
            // and would not follow.
            string prefix = "POPCORN_WARFRAMEWISP_BODY_";

            // The description opens with the tagline and a colour tag. Each paragraph ends with
            // two Environment.NewLine values to leave a blank line. Environment.NewLine is \r\n on
            // Windows and \n elsewhere, whereas the keyword texts below use \n directly.
            string desc = "Elemental And elusive, Floating between dimensions, The riftwalker Wisp is both guardian and gateway.<color=#CCD3E0>" + Environment.NewLine + Environment.NewLine;

            desc += "< ! > Wisp uses her signature weapon, The Fulmin, to deal devastating damage to her opponents. Fulmin has both a semi-automatic and a fully automatic mode, use the mouse wheel to switch between firing modes. Fulmin recharges ammo similar to shields after not being used for a brief time." + Environment.NewLine + Environment.NewLine;

            desc += "< ! > Place down Resveriors to heal yourself and gain movement and attack speed. Tap to switch, hold to place." + Environment.NewLine + Environment.NewLine;

            desc += "< ! > Will - O - Wisp makes you invisible for a short time and draws enemy fire. Activate the ability button again during its duration to teleport to the spectre's location." + Environment.NewLine + Environment.NewLine;

            desc += "< ! > Breach surge opens a portal that will blast nearby enemies with a wave of heat. Stun your enemies, and hit them with double damage while they're down!" + Environment.NewLine + Environment.NewLine;

            // The last paragraph adds no newline, so the description does not end in blank lines.
            desc += "< ! > Sol gate harnesses the power of the sun, call forth a great beam of pure heat to decimate your enemies. Combine this move with Breach surge to deal maximum damage!";

            // The outro texts are held in locals only so they can be registered under OUTRO_FLAVOR
            // and OUTRO_FAILURE below.
            string outroFlavorText = "..and so she left, passing through as if she never arrived.";

            string outroText = "..and so she vanished, fading into the wind.";


            // Registered apart from the UTILITY skill names, which carry the same text under their
            // own keys.
            LanguageAPI.Add(prefix + "WILLOWISP_NAME", "Will-O-Wisp");

            LanguageAPI.Add(prefix + "NAME", "Wisp");
            LanguageAPI.Add(prefix + "DESCRIPTION", desc);
            LanguageAPI.Add(prefix + "SUBTITLE", "Summoner of the Ethereal");
            LanguageAPI.Add(prefix + "LORE", "??");
            LanguageAPI.Add(prefix + "OUTRO_FLAVOR", outroFlavorText);
            LanguageAPI.Add(prefix + "OUTRO_FAILURE", outroText);


            #region skin names
            LanguageAPI.Add(prefix + "DEFAULT_SKIN_NAME", "Default");
            LanguageAPI.Add(prefix + "MASTERY_SKIN_NAME", "Exalted");
            LanguageAPI.Add(prefix + "VOID_SKIN_NAME", "Void");
            LanguageAPI.Add(prefix + "NOVA_SKIN_NAME", "Nova");
            LanguageAPI.Add(prefix + "GHOSTSKIN_SKIN_NAME", "Ghost");
            LanguageAPI.Add(prefix + "NUKOR_SKIN_NAME", "Nukor");
            #endregion

            #region PASSIVE
            LanguageAPI.Add(prefix + "PASSIVE_NAME", "Passive");
            // WispSpecificDescription and EquipmentDescription come from Helpers through using
            // static, and their results are concatenated into the sentence. The 1 second and 33%
            // figures are plain text.
            LanguageAPI.Add(prefix + "PASSIVE_DESCRIPTION", WispSpecificDescription("Wisp") + " is immune to fall damage, but will be stunned for 1 second when the fall damage would've taken 33% or more of your health. Wisp spawns with her signature equipment, " + EquipmentDescription("Sol Gate") + ", which may be swapped for any other item.");
            #endregion

            #region PRIMARY
            // The semi and auto modes each get their own name and description keys. Both names
            // read Fulmin, and the two descriptions differ by only one word.
            LanguageAPI.Add(prefix + "PRIMARY_GUN_SEMI_NAME", "Fulmin");
            LanguageAPI.Add(prefix + "PRIMARY_GUN_SEMI_DESCRIPTION", "Fire a gun. Switch between fully automatic and semi automatic firing modes using the [Mouse Wheel] or [DPad Down].");

            LanguageAPI.Add(prefix + "PRIMARY_GUN_AUTO_NAME", "Fulmin");
            LanguageAPI.Add(prefix + "PRIMARY_GUN_AUTO_DESCRIPTION", "Fire a gun. Switch between fully automatic and semi automatic firing modes using [Mouse Wheel] or [DPad Down].");

            LanguageAPI.Add(prefix + "PRIMARY_NUKOR_NAME", "Nukor");
            // string.Format("{0}%", 50f) yields "50%", which is then handed to DamageDescription.
            // A whole-number float prints without decimals.
            LanguageAPI.Add(prefix + "PRIMARY_NUKOR_DESCRIPTION", "Channel a beam of pure unadulterated condensed energy chaining between enemies up to 5 times, intially dealing " + DamageDescription(string.Format("{0}%", 50f)) + ",  subsequently halving the damage and proc chance each hit.");
            #endregion

            #region SECONDARY

            LanguageAPI.Add(prefix + "SECONDARY_HEALTH_MOTE_NAME", "Reservoirs");
            // The vitality and haste entries carry identical text under separate keys, so a
            // wording change has to be made in both to keep them matching.
            LanguageAPI.Add(prefix + "SECONDARY_HEALTH_MOTE_DESCRIPTION", "Choose and summon a " + WispSpecificDescription("Vitality/Haste") + " Reservior filled with motes that attach to and aid Wisp and her allies. You may only place 6 reservoirs of any type per stage. " + WispSpecificDescription("Tap") + " to switch between types, and " + WispSpecificDescription("Hold") + " to place a mote down.");


            LanguageAPI.Add(prefix + "SECONDARY_HASTE_MOTE_NAME", "Reservoirs");
            LanguageAPI.Add(prefix + "SECONDARY_HASTE_MOTE_DESCRIPTION", "Choose and summon a " + WispSpecificDescription("Vitality/Haste") + " Reservior filled with motes that attach to and aid Wisp and her allies. You may only place 6 reservoirs of any type per stage. " + WispSpecificDescription("Tap") + " to switch between types, and " + WispSpecificDescription("Hold") + " to place a mote down.");

            LanguageAPI.Add(prefix + "SECONDARY_EMPTY_MOTE_NAME", "Reservoirs");
            // Shares the Reservoirs name with the other two variants, so only the description
            // changes.
            LanguageAPI.Add(prefix + "SECONDARY_EMPTY_MOTE_DESCRIPTION", "Motes no longer available for this stage!");

            LanguageAPI.Add(prefix + "HEALTHMOTE_PREFAB", "Vitality Mote");
            LanguageAPI.Add(prefix + "HEALTHMOTE_CONTEXT", "");

            LanguageAPI.Add(prefix + "HASTEMOTE_PREFAB", "Haste Mote");
            LanguageAPI.Add(prefix + "HASTEMOTE_CONTEXT", "");
            #endregion

            #region UTILITY
            LanguageAPI.Add(prefix + "UTILITY_SPAWN_WISP_NAME", "Will-O-Wisp");
            // Both utility keys hold the same name and description text, so the two entries read
            // identically.
            LanguageAPI.Add(prefix + "UTILITY_SPAWN_WISP_DESCRIPTION", "Cast forward a " + WispSpecificDescription("Spectral Image") + " of " + WispSpecificDescription("Wisp") + " and promptly turn invisible for a short time. Reactivate to travel to its location.");

            LanguageAPI.Add(prefix + "UTILITY_TELEPORT_NAME", "Will-O-Wisp");
            LanguageAPI.Add(prefix + "UTILITY_TELEPORT_DESCRIPTION", "Cast forward a " + WispSpecificDescription("Spectral Image") + " of " + WispSpecificDescription("Wisp") + " and promptly turn invisible for a short time. Reactivate to travel to its location.");

            LanguageAPI.Add(prefix + "UTILITY_PULL_NAME", "Pull");
            LanguageAPI.Add(prefix + "UTILITY_PULL_DESCRIPTION", DamageDescription("Stunning.") + " Forcefully pull enemies and loot towards you.");

            LanguageAPI.Add(prefix + "UTILITY_WARCRY_NAME", "Warcry");
            // string.Format uses the current culture, so 50f becomes "50" and 0.75f becomes
            // "0.75", or "0,75" where the culture's decimal separator is a comma. The same holds
            // for every fractional value formatted in this method.
            LanguageAPI.Add(prefix + "UTILITY_WARCRY_DESCRIPTION", "Unleash a blood curdling scream, granting " + WispSpecificDescription(string.Format("{0}", 50f)) +
                " and increased Venka(only) attackspeed by " + WispSpecificDescription(string.Format("{0}", 0.75f)) + ".");
            #endregion

            #region SPECIAL

            #region BREACH SURGE

            LanguageAPI.Add(prefix + "SPECIAL_BREACH_SURGE_NAME", "Breach Surge");
            // Opens with a literal style tag instead of DamageDescription, which the Pull text
            // uses. The formats give "2x damage" and "8 seconds".
            LanguageAPI.Add(prefix + "SPECIAL_BREACH_SURGE_DESCRIPTION", "<style=cIsDamage>Stunning.</style> Open a dimensional breach to overwhelm nearby enemies. Enemies in range are debuffed and receive " + DamageDescription(string.Format("{0}x damage", 2f)) + " from all sources for " + WispSpecificDescription(string.Format("{0} seconds", 8f)) + ".");

            LanguageAPI.Add(prefix + "SCEPTER_SPECIAL_BREACH_SURGE_NAME", "Breach Surge: Overextended");
            // Scepter keys insert SCEPTER_ before SPECIAL_ and otherwise mirror the base key. Here
            // only the multiplier changes, giving "4x damage".
            LanguageAPI.Add(prefix + "SCEPTER_SPECIAL_BREACH_SURGE_DESCRIPTION", "<style=cIsDamage>Stunning.</style> Open a dimensional breach to overwhelm nearby enemies. Enemies in range are debuffed and receive " + DamageDescription(string.Format("{0}x damage", 4f)) + " from all sources for " + WispSpecificDescription(string.Format("{0} seconds", 8f)) + ".");

            #endregion

            #region GLOOM
            LanguageAPI.Add(prefix + "SPECIAL_GLOOM_NAME", "Gloom");
            LanguageAPI.Add(prefix + "SPECIAL_GLOOM_DESCRIPTION", "Summon a gloomy aura around you, granting " + WispSpecificDescription("a debuff to enemies that slow them. While they are debuffed, you and your allies gain lifesteal towards them") + ".");



            LanguageAPI.Add(prefix + "SCEPTER_SPECIAL_GLOOM_NAME", "Gloom: Overextended");
            // The scepter text changes only the wording passed to WispSpecificDescription.
            LanguageAPI.Add(prefix + "SCEPTER_SPECIAL_GLOOM_DESCRIPTION", "Summon a gloomy aura around you, granting " + WispSpecificDescription("a debuff to enemies that slow them, you and your allies gain lifesteal to anyone") + ".");
            #endregion

            #region ROAR

            LanguageAPI.Add(prefix + "SPECIAL_ROAR_NAME", "Roar");
            LanguageAPI.Add(prefix + "SPECIAL_ROAR_DESCRIPTION", "<style=cIsDamage>Bleeding.</style> Roar, buffing allies' damage by " + WispSpecificDescription(string.Format("{0}%", 100f)) + " around you as well as knocking back and bleeding enemies around you.");



            LanguageAPI.Add(prefix + "SCEPTER_SPECIAL_ROAR_NAME", "Roar: Overextended");
            // Same as the base roar text except the figure: 150f formats to "150%".
            LanguageAPI.Add(prefix + "SCEPTER_SPECIAL_ROAR_DESCRIPTION", "<style=cIsDamage>Bleeding.</style> Roar, buffing allies' damage by " + WispSpecificDescription(string.Format("{0}%", 150f)) + " around you as well as knocking back and bleeding enemies around you.");
            #endregion

            #endregion

            #region KEYWORDS
            // Traced: the first Format gives "[ Fulmin: Semi ]\nFire 5 bullets ", the damage part
            // is DamageDescription("200% damage"), and the last Format gives "Consumes 10 stocks
            // per shot.". The \n breaks the line after the bracketed title.
            LanguageAPI.Add(prefix + "KEYWORD_SEMI", string.Format("[ Fulmin: Semi ]\nFire {0} bullets ", 5) + "in a tight spread for " + DamageDescription(string.Format("{0}% damage", 200f)) + " each shot. " + string.Format("Consumes {0} stocks per shot.", 10));
            // The int 1 formats to "Consumes 1 stock per shot.", matching the singular wording.
            LanguageAPI.Add(prefix + "KEYWORD_AUTO", "[ Fulmin: Auto ]\nFire an automatic weapon for " + DamageDescription(string.Format("{0}% damage", 65f)) + ". " + string.Format("Consumes {0} stock per shot.", 1));

            // 300f and 30f format to "300" and "30hp/s" before HealDescription wraps them, and the
            // duration goes through WispSpecificDescription.
            LanguageAPI.Add(prefix + "KEYWORD_HEALTH", "[ Reservoir: Vitality ]\nPlace down a mote that increases maximum health by " + HealDescription(string.Format("{0}", 300f)) + ", while also granting an extra " + HealDescription(string.Format("{0}hp/s", 30f)) + " regen. The buff lasts for " + WispSpecificDescription(string.Format("{0} seconds.", 30f)));
            // 1.75f and 1.4f become "1.75x" and "1.4x" under a culture whose decimal separator is
            // a dot.
            LanguageAPI.Add(prefix + "KEYWORD_HASTE", "[ Reservoir: Haste ]\nPlace down a mote that boosts attack speed by " + HealDescription(string.Format("{0}x", 1.75f)) + ", while also granting a " + HealDescription(string.Format("{0}x", 1.4f)) + " increase in movement speed. The buff lasts for " + WispSpecificDescription(string.Format("{0} seconds.", 30f)));

            LanguageAPI.Add(prefix + "KEYWORD_SPECTRAL_IMAGE", "[ Will-O-Wisp: Spectral Image ]\nA clone of wisp that travels in a straight line, drawing enemy fire. Is virtually invincible.");
            // Built across three lines of concatenation with \n separators. The formats produce
            // "100% damage", "10s" and "70% chance".
            LanguageAPI.Add(prefix + "KEYWORD_SOL_GATE", "[ Sol Gate ]\nOpen a portal to the sun to irradiate enemies with a devastating beam of pure solar plasma.\n" +
                "Deal " + DamageDescription(string.Format("{0}% damage", 100f)) + " per tick for " + DamageDescription(string.Format("{0}s", 10f)) + ".\n" +
                "Has a " + DamageDescription(string.Format("{0}% chance", 70f)) + " per tick to set fire to enemies.\nCancelled when any move is performed.");
            #endregion

            // Each achievement uses the pattern ACHIEVEMENT_ + prefix + id + _ACHIEVEMENT_NAME or
            // _ACHIEVEMENT_DESCRIPTION, so the mastery name key reads
            // ACHIEVEMENT_POPCORN_WARFRAMEWISP_BODY_MASTERYUNLOCKABLE_ACHIEVEMENT_NAME. The
            // unlockable name drops the ACHIEVEMENT_ start and ends in _UNLOCKABLE_NAME.
            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "MASTERYUNLOCKABLE_ACHIEVEMENT_NAME", "Wisp: Mastery");
            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "MASTERYUNLOCKABLE_ACHIEVEMENT_DESCRIPTION", "As Wisp, beat the game or obliterate on Monsoon.");
            LanguageAPI.Add(prefix + "MASTERYUNLOCKABLE_UNLOCKABLE_NAME", "Wisp: Mastery");

            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "VOIDUNLOCKABLE_ACHIEVEMENT_NAME", "Wisp: Null and void");
            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "VOIDUNLOCKABLE_ACHIEVEMENT_DESCRIPTION", "As Wisp, escape the Planetarium.");
            LanguageAPI.Add(prefix + "VOIDUNLOCKABLE_UNLOCKABLE_NAME", "Wisp: Null and void");

            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "NOVAUNLOCKABLE_ACHIEVEMENT_NAME", "Wisp: Sun Destroyer");
            // The int 5 formats to "kill 5" in the sentence.
            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "NOVAUNLOCKABLE_ACHIEVEMENT_DESCRIPTION", string.Format("As Wisp, kill {0} Grandparents in a single run.", 5));
            LanguageAPI.Add(prefix + "NOVAUNLOCKABLE_UNLOCKABLE_NAME", "Wisp: Sun Destroyer");

            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "GLOOM_ACHIEVEMENT_NAME", "Wisp: Dread");
            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "GLOOM_ACHIEVEMENT_DESCRIPTION", "As Wisp, collect 30 Chronobaubles.");
            // From this group on, the third key ends in _ACHIEVEMENT_NAME without the leading
            // ACHIEVEMENT_, unlike the mastery, void and nova groups, whose third key ends in
            // _UNLOCKABLE_NAME.
            LanguageAPI.Add(prefix + "GLOOM_ACHIEVEMENT_NAME", "Wisp: Dread");

            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "PULL_ACHIEVEMENT_NAME", "Wisp: Roped In");
            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "PULL_ACHIEVEMENT_DESCRIPTION", "As Wisp, kill 20 enemies that are under the influence of Breach Surge in 60 seconds.");
            LanguageAPI.Add(prefix + "PULL_ACHIEVEMENT_NAME", "Wisp: Roped In");

            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "GHOSTSKIN_ACHIEVEMENT_NAME", "Wisp: Fading out");
            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "GHOSTSKIN_ACHIEVEMENT_DESCRIPTION", "As Wisp, die after wave 50 of the Simulacrum.");
            LanguageAPI.Add(prefix + "GHOSTSKIN_ACHIEVEMENT_NAME", "Wisp: Fading out");

            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "ORANGEGHOSTSKIN_ACHIEVEMENT_NAME", "Wisp: A tribute");
            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "ORANGEGHOSTSKIN_ACHIEVEMENT_DESCRIPTION", "As Wisp, sacrifice yourself to the Planetarium while holding a Halcyon Seed.");
            LanguageAPI.Add(prefix + "ORANGEGHOSTSKIN_ACHIEVEMENT_NAME", "Wisp: A tribute");

            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "ROAR_ACHIEVEMENT_NAME", "Wisp: Iron Skin");
            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "ROAR_ACHIEVEMENT_DESCRIPTION", "As Wisp, take 100,000 damage in a single run.");
            LanguageAPI.Add(prefix + "ROAR_ACHIEVEMENT_NAME", "Wisp: Iron Skin");

            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "NUKOR_ACHIEVEMENT_NAME", "Wisp: Nukor");
            LanguageAPI.Add("ACHIEVEMENT_" + prefix + "NUKOR_ACHIEVEMENT_DESCRIPTION", "As Wisp, kill an Alloy Worship Unit while it is under the effects of Death Mark and Breach Surge.");
            LanguageAPI.Add(prefix + "NUKOR_ACHIEVEMENT_NAME", "Wisp: Nukor");

            // Written without the prefix, so this key stays the same if the prefix changes.
            LanguageAPI.Add("POPCORN_WARFRAMEWISP_ELITE_NULLIFIER", "Nullifier");
        }

    }
}
