/*
 * Gathers the listed state types into one static list: RegisterStates fills entityStates, and
 * other code reads that list.
 */
using System;
using System.Collections.Generic;
using WispMod.SkillStates;
using WispMod.SkillStates.Wisp;
using RoR2.Skills;
using EntityStates;
using static WispMod.Modules.Helpers;
using WispMod.SkillStates.Wisp.Gloom;

namespace WispMod.Modules
{
    public static class States
    {
        /// <summary>
        /// Created empty when the class initialises, and it only grows through RegisterStates.
        /// </summary>
        internal static List<Type> entityStates = new List<Type>();

        /// <summary>
        /// Appends fifteen types in a fixed order. Calling it twice appends them all again, since
        /// List accepts duplicates.
        /// </summary>
        internal static void RegisterStates()
        {
            entityStates.Add(typeof(WillOWispActivate));
            entityStates.Add(typeof(WillOWispReactivate));
            entityStates.Add(typeof(PullState));
            entityStates.Add(typeof(BreachSurge));
            entityStates.Add(typeof(BreachSurgeScepter));
            entityStates.Add(typeof(GloomState));
            entityStates.Add(typeof(GloomScepterState));
            entityStates.Add(typeof(Roar));
            entityStates.Add(typeof(RoarScepter));
            entityStates.Add(typeof(VitalityMote));
            entityStates.Add(typeof(HasteMote));
            entityStates.Add(typeof(FulminAuto));
            entityStates.Add(typeof(FulminSemi));
            entityStates.Add(typeof(FallStun));
            entityStates.Add(typeof(SolGateState));
        }
    }
}
