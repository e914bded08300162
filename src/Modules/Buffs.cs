/*
 * Creates the mod's buff and debuff definitions and keeps each one in a named static field for the
 * code that applies or checks it. It also collects all of them in buffDefs, which ContentPacks
 * copies into the content pack. RegisterBuffs must run before the static content loads, or the
 * pack gets an empty list.
 */
using RoR2;
using System.Collections.Generic;
using UnityEngine;

namespace WispMod.Modules
{
    /// <summary>
    /// The buff definitions read by the skills, the elite and the stat hooks in WispPlugin.
    /// </summary>
    public static class Buffs
    {
        /// <summary>
        /// Every BuffDef made by AddNewBuff is appended here in creation order; calling
        /// RegisterBuffs a second time would add a second set under the same names.
        /// </summary>
        internal static List<BuffDef> buffDefs = new List<BuffDef>();

        internal static BuffDef healthmoteBuff;
        internal static BuffDef hastemoteBuff;
        internal static BuffDef breachsurgeDebuff;
        internal static BuffDef breachsurgescepterDebuff;
        internal static BuffDef gloomDebuff;
        internal static BuffDef gloomLifestealBuff;
        internal static BuffDef gloomScepterLifestealBuff;
        internal static BuffDef roarBuff;
        internal static BuffDef roarScepterBuff;
        internal static BuffDef nullifierArmourBuff;
        internal static BuffDef nullifierDebuff;
        internal static BuffDef nullifierPlayersDebuff;

        internal static void RegisterBuffs()
        {
            // All twelve are created with canStack false. Only five are marked as debuffs: the two
            // breach surge ones, gloomDebuff and the two nullifier debuffs.
            healthmoteBuff = AddNewBuff("WispHealthMoteBuff", new Color(0.4f, 1f, 0.4f), false, false);
            hastemoteBuff = AddNewBuff("WispHasteMoteBuff", new Color(1f, 0.85f, 0.3f), false, false);
            breachsurgeDebuff = AddNewBuff("WispBreachSurgeDebuff", new Color(1f, 0.45f, 0.1f), false, true);
            breachsurgescepterDebuff = AddNewBuff("WispBreachSurgeScepterDebuff", new Color(1f, 0.2f, 0.1f), false, true);
            gloomDebuff = AddNewBuff("WispGloomDebuff", new Color(0.3f, 0.2f, 0.5f), false, true);
            gloomLifestealBuff = AddNewBuff("WispGloomLifestealBuff", new Color(0.6f, 0.3f, 0.8f), false, false);
            gloomScepterLifestealBuff = AddNewBuff("WispGloomScepterLifestealBuff", new Color(0.8f, 0.3f, 1f), false, false);
            roarBuff = AddNewBuff("WispRoarBuff", new Color(0.9f, 0.1f, 0.1f), false, false);
            roarScepterBuff = AddNewBuff("WispRoarScepterBuff", new Color(1f, 0f, 0.3f), false, false);
            // nullifierDebuff and nullifierPlayersDebuff share one colour and differ only in name,
            // so code tells them apart by field, not by look.
            nullifierArmourBuff = AddNewBuff("NullifierArmourBuff", new Color(0.69f, 0.29f, 0.95f), false, false);
            nullifierDebuff = AddNewBuff("NullifierDebuff", new Color(0.4f, 0.1f, 0.6f), false, true);
            nullifierPlayersDebuff = AddNewBuff("NullifierPlayersDebuff", new Color(0.4f, 0.1f, 0.6f), false, true);
        }

        /// <summary>
        /// Builds the definition in memory only; it reaches the game when ContentPacks hands
        /// buffDefs over. Only name, colour, stacking and debuff flag are set, so every other field
        /// keeps BuffDef's default, including the icon.
        /// </summary>
        internal static BuffDef AddNewBuff(string buffName, Color buffColor, bool canStack, bool isDebuff)
        {
            BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();
            buffDef.name = buffName;
            buffDef.buffColor = buffColor;
            buffDef.canStack = canStack;
            buffDef.isDebuff = isDebuff;
            buffDefs.Add(buffDef);
            return buffDef;
        }
    }
}
