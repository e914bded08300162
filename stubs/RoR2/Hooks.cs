// Part of the plain stand-in for the hook assemblies generated for the game (namespace On): for each
// hooked method, orig_/hook_ delegates and an event; the game's method runs the chain, last added outermost.
using System;
using System.Collections.Generic;
using G = global::RoR2;

namespace On
{
    internal class Chain<TOrig, THook> where THook : Delegate
    {
        private readonly List<THook> hooks = new List<THook>();
        public void Add(THook hook) => hooks.Add(hook);
        public void Remove(THook hook) => hooks.Remove(hook);

        public TOrig Build(TOrig body, Func<THook, TOrig, TOrig> wrap)
        {
            TOrig chain = body;
            foreach (THook hook in hooks.ToArray()) chain = wrap(hook, chain);
            return chain;
        }
    }
}

namespace On.RoR2
{
    public static class CharacterBody
    {
        public delegate void orig_RecalculateStats(G.CharacterBody self);
        public delegate void hook_RecalculateStats(orig_RecalculateStats orig, G.CharacterBody self);
        public delegate void orig_OnBuffFirstStackGained(G.CharacterBody self, G.BuffDef buffDef);
        public delegate void hook_OnBuffFirstStackGained(orig_OnBuffFirstStackGained orig, G.CharacterBody self, G.BuffDef buffDef);
        public delegate void orig_OnBuffFinalStackLost(G.CharacterBody self, G.BuffDef buffDef);
        public delegate void hook_OnBuffFinalStackLost(orig_OnBuffFinalStackLost orig, G.CharacterBody self, G.BuffDef buffDef);
        public delegate void orig_OnEquipmentGained(G.CharacterBody self, G.EquipmentDef equipmentDef);
        public delegate void hook_OnEquipmentGained(orig_OnEquipmentGained orig, G.CharacterBody self, G.EquipmentDef equipmentDef);
        public delegate void orig_OnEquipmentLost(G.CharacterBody self, G.EquipmentDef equipmentDef);
        public delegate void hook_OnEquipmentLost(orig_OnEquipmentLost orig, G.CharacterBody self, G.EquipmentDef equipmentDef);

        private static readonly Chain<orig_RecalculateStats, hook_RecalculateStats> recalculateStats = new Chain<orig_RecalculateStats, hook_RecalculateStats>();
        private static readonly Chain<orig_OnBuffFirstStackGained, hook_OnBuffFirstStackGained> buffGained = new Chain<orig_OnBuffFirstStackGained, hook_OnBuffFirstStackGained>();
        private static readonly Chain<orig_OnBuffFinalStackLost, hook_OnBuffFinalStackLost> buffLost = new Chain<orig_OnBuffFinalStackLost, hook_OnBuffFinalStackLost>();
        private static readonly Chain<orig_OnEquipmentGained, hook_OnEquipmentGained> equipmentGained = new Chain<orig_OnEquipmentGained, hook_OnEquipmentGained>();
        private static readonly Chain<orig_OnEquipmentLost, hook_OnEquipmentLost> equipmentLost = new Chain<orig_OnEquipmentLost, hook_OnEquipmentLost>();

        public static event hook_RecalculateStats RecalculateStats { add => recalculateStats.Add(value); remove => recalculateStats.Remove(value); }
        public static event hook_OnBuffFirstStackGained OnBuffFirstStackGained { add => buffGained.Add(value); remove => buffGained.Remove(value); }
        public static event hook_OnBuffFinalStackLost OnBuffFinalStackLost { add => buffLost.Add(value); remove => buffLost.Remove(value); }
        public static event hook_OnEquipmentGained OnEquipmentGained { add => equipmentGained.Add(value); remove => equipmentGained.Remove(value); }
        public static event hook_OnEquipmentLost OnEquipmentLost { add => equipmentLost.Add(value); remove => equipmentLost.Remove(value); }

        internal static void Call_RecalculateStats(G.CharacterBody self, orig_RecalculateStats orig) => recalculateStats.Build(orig, (h, o) => s => h(o, s))(self);
        internal static void Call_OnBuffFirstStackGained(G.CharacterBody self, G.BuffDef def, orig_OnBuffFirstStackGained orig) => buffGained.Build(orig, (h, o) => (s, d) => h(o, s, d))(self, def);
        internal static void Call_OnBuffFinalStackLost(G.CharacterBody self, G.BuffDef def, orig_OnBuffFinalStackLost orig) => buffLost.Build(orig, (h, o) => (s, d) => h(o, s, d))(self, def);
        internal static void Call_OnEquipmentGained(G.CharacterBody self, G.EquipmentDef def, orig_OnEquipmentGained orig) => equipmentGained.Build(orig, (h, o) => (s, d) => h(o, s, d))(self, def);
        internal static void Call_OnEquipmentLost(G.CharacterBody self, G.EquipmentDef def, orig_OnEquipmentLost orig) => equipmentLost.Build(orig, (h, o) => (s, d) => h(o, s, d))(self, def);
    }

    public static class HealthComponent
    {
        public delegate void orig_TakeDamage(G.HealthComponent self, G.DamageInfo damageInfo);
        public delegate void hook_TakeDamage(orig_TakeDamage orig, G.HealthComponent self, G.DamageInfo damageInfo);
        private static readonly Chain<orig_TakeDamage, hook_TakeDamage> takeDamage = new Chain<orig_TakeDamage, hook_TakeDamage>();
        public static event hook_TakeDamage TakeDamage { add => takeDamage.Add(value); remove => takeDamage.Remove(value); }
        internal static void Call_TakeDamage(G.HealthComponent self, G.DamageInfo info, orig_TakeDamage orig) => takeDamage.Build(orig, (h, o) => (s, d) => h(o, s, d))(self, info);
    }

    public static class CharacterMaster
    {
        public delegate void orig_Start(G.CharacterMaster self);
        public delegate void hook_Start(orig_Start orig, G.CharacterMaster self);
        public delegate void orig_OnInventoryChanged(G.CharacterMaster self);
        public delegate void hook_OnInventoryChanged(orig_OnInventoryChanged orig, G.CharacterMaster self);
        private static readonly Chain<orig_Start, hook_Start> start = new Chain<orig_Start, hook_Start>();
        private static readonly Chain<orig_OnInventoryChanged, hook_OnInventoryChanged> inventoryChanged = new Chain<orig_OnInventoryChanged, hook_OnInventoryChanged>();
        public static event hook_Start Start { add => start.Add(value); remove => start.Remove(value); }
        public static event hook_OnInventoryChanged OnInventoryChanged { add => inventoryChanged.Add(value); remove => inventoryChanged.Remove(value); }
        internal static void Call_Start(G.CharacterMaster self, orig_Start orig) => start.Build(orig, (h, o) => s => h(o, s))(self);
        internal static void Call_OnInventoryChanged(G.CharacterMaster self, orig_OnInventoryChanged orig) => inventoryChanged.Build(orig, (h, o) => s => h(o, s))(self);
    }

    public static class CharacterModel
    {
        public delegate void orig_Start(G.CharacterModel self);
        public delegate void hook_Start(orig_Start orig, G.CharacterModel self);
        public delegate void orig_UpdateOverlays(G.CharacterModel self);
        public delegate void hook_UpdateOverlays(orig_UpdateOverlays orig, G.CharacterModel self);
        private static readonly Chain<orig_Start, hook_Start> start = new Chain<orig_Start, hook_Start>();
        private static readonly Chain<orig_UpdateOverlays, hook_UpdateOverlays> updateOverlays = new Chain<orig_UpdateOverlays, hook_UpdateOverlays>();
        public static event hook_Start Start { add => start.Add(value); remove => start.Remove(value); }
        public static event hook_UpdateOverlays UpdateOverlays { add => updateOverlays.Add(value); remove => updateOverlays.Remove(value); }
        internal static void Call_Start(G.CharacterModel self, orig_Start orig) => start.Build(orig, (h, o) => s => h(o, s))(self);
        internal static void Call_UpdateOverlays(G.CharacterModel self, orig_UpdateOverlays orig) => updateOverlays.Build(orig, (h, o) => s => h(o, s))(self);
    }

    public static class GlobalEventManager
    {
        public delegate void orig_OnCharacterDeath(G.GlobalEventManager self, G.DamageReport damageReport);
        public delegate void hook_OnCharacterDeath(orig_OnCharacterDeath orig, G.GlobalEventManager self, G.DamageReport damageReport);
        private static readonly Chain<orig_OnCharacterDeath, hook_OnCharacterDeath> death = new Chain<orig_OnCharacterDeath, hook_OnCharacterDeath>();
        public static event hook_OnCharacterDeath OnCharacterDeath { add => death.Add(value); remove => death.Remove(value); }
        internal static void Call_OnCharacterDeath(G.GlobalEventManager self, G.DamageReport report, orig_OnCharacterDeath orig) => death.Build(orig, (h, o) => (s, r) => h(o, s, r))(self, report);
    }

    public static class GravitatePickup
    {
        public delegate void orig_FixedUpdate(G.GravitatePickup self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, G.GravitatePickup self);
        private static readonly Chain<orig_FixedUpdate, hook_FixedUpdate> fixedUpdate = new Chain<orig_FixedUpdate, hook_FixedUpdate>();
        public static event hook_FixedUpdate FixedUpdate { add => fixedUpdate.Add(value); remove => fixedUpdate.Remove(value); }
        internal static void Call_FixedUpdate(G.GravitatePickup self, orig_FixedUpdate orig) => fixedUpdate.Build(orig, (h, o) => s => h(o, s))(self);
    }

    public static class Run
    {
        public delegate void orig_FixedUpdate(G.Run self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, G.Run self);
        private static readonly Chain<orig_FixedUpdate, hook_FixedUpdate> fixedUpdate = new Chain<orig_FixedUpdate, hook_FixedUpdate>();
        public static event hook_FixedUpdate FixedUpdate { add => fixedUpdate.Add(value); remove => fixedUpdate.Remove(value); }
        internal static void Call_FixedUpdate(G.Run self, orig_FixedUpdate orig) => fixedUpdate.Build(orig, (h, o) => s => h(o, s))(self);
    }

    public static class SurvivorCatalog
    {
        public delegate void orig_Init();
        public delegate void hook_Init(orig_Init orig);
        private static readonly Chain<orig_Init, hook_Init> init = new Chain<orig_Init, hook_Init>();
        public static event hook_Init Init { add => init.Add(value); remove => init.Remove(value); }
        internal static void Call_Init(orig_Init orig) => init.Build(orig, (h, o) => () => h(o))();
    }

    public static class EquipmentSlot
    {
        public delegate bool orig_PerformEquipmentAction(G.EquipmentSlot self, G.EquipmentDef equipmentDef);
        public delegate bool hook_PerformEquipmentAction(orig_PerformEquipmentAction orig, G.EquipmentSlot self, G.EquipmentDef equipmentDef);
        private static readonly Chain<orig_PerformEquipmentAction, hook_PerformEquipmentAction> perform = new Chain<orig_PerformEquipmentAction, hook_PerformEquipmentAction>();
        public static event hook_PerformEquipmentAction PerformEquipmentAction { add => perform.Add(value); remove => perform.Remove(value); }
        internal static bool Call_PerformEquipmentAction(G.EquipmentSlot self, G.EquipmentDef def, orig_PerformEquipmentAction orig) => perform.Build(orig, (h, o) => (s, d) => h(o, s, d))(self, def);
    }

    public static class Loadout
    {
        public static class BodyLoadoutManager
        {
            public delegate uint orig_GetSkillVariant(G.Loadout.BodyLoadoutManager self, G.BodyIndex bodyIndex, int skillSlot);
            public delegate uint hook_GetSkillVariant(orig_GetSkillVariant orig, G.Loadout.BodyLoadoutManager self, G.BodyIndex bodyIndex, int skillSlot);
            private static readonly Chain<orig_GetSkillVariant, hook_GetSkillVariant> getSkillVariant = new Chain<orig_GetSkillVariant, hook_GetSkillVariant>();
            public static event hook_GetSkillVariant GetSkillVariant { add => getSkillVariant.Add(value); remove => getSkillVariant.Remove(value); }
            internal static uint Call_GetSkillVariant(G.Loadout.BodyLoadoutManager self, G.BodyIndex b, int slot, orig_GetSkillVariant orig) => getSkillVariant.Build(orig, (h, o) => (s, x, y) => h(o, s, x, y))(self, b, slot);
        }
    }
}
