// Part of the plain stand-in for the optional Risk of Options mod: the settings menu's registry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx;
using RiskOfOptions.Options;
using UnityEngine;

namespace RiskOfOptions
{
    /// <summary>
    /// Keeps the options mods add to the settings menu, each bound to its config entry. The menu
    /// itself is not drawn; a test reads <see cref="options"/> and can move an option's value with
    /// its SetValue, as a player would in the menu.
    /// </summary>
    public static class ModSettingsManager
    {
        /// <summary>Stand-in extra: every option added, in order.</summary>
        public static List<BaseOption> options = new List<BaseOption>();

        /// <summary>Stand-in extra: the description set per mod GUID.</summary>
        public static Dictionary<string, string> modDescriptions = new Dictionary<string, string>();

        /// <summary>Stand-in extra: the icon set per mod GUID.</summary>
        public static Dictionary<string, Sprite> modIcons = new Dictionary<string, Sprite>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddOption(BaseOption option)
        {
            BepInPlugin owner = FindOwner(Assembly.GetCallingAssembly());
            AddOption(option, owner?.GUID, owner?.Name);
        }

        public static void AddOption(BaseOption option, string modGuid, string modName)
        {
            if (option == null)
            {
                throw new ArgumentNullException(nameof(option));
            }
            option.ModGuid = modGuid;
            option.ModName = modName;
            options.Add(option);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetModDescription(string description)
        {
            BepInPlugin owner = FindOwner(Assembly.GetCallingAssembly());
            SetModDescription(description, owner?.GUID, owner?.Name);
        }

        public static void SetModDescription(string description, string modGuid, string modName)
        {
            modDescriptions[modGuid ?? ""] = description;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetModIcon(Sprite iconSprite)
        {
            BepInPlugin owner = FindOwner(Assembly.GetCallingAssembly());
            SetModIcon(iconSprite, owner?.GUID, owner?.Name);
        }

        public static void SetModIcon(Sprite iconSprite, string modGuid, string modName)
        {
            modIcons[modGuid ?? ""] = iconSprite;
        }

        /// <summary>Stand-in extra: forgets every option, description and icon.</summary>
        public static void Clear()
        {
            options.Clear();
            modDescriptions.Clear();
            modIcons.Clear();
        }

        /// <summary>The [BepInPlugin] of the first plug-in class in the calling mod's assembly.</summary>
        private static BepInPlugin FindOwner(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types
                .Where(t => typeof(BaseUnityPlugin).IsAssignableFrom(t))
                .Select(t => t.GetCustomAttributes(typeof(BepInPlugin), false).OfType<BepInPlugin>().FirstOrDefault())
                .FirstOrDefault(a => a != null);
        }
    }
}
