/*
 * Gives each equipment subclass a single instance and a shared path into the game. The subclass
 * supplies names, texts, model, icon and display rules. CreateLang registers four language tokens,
 * and CreateEquipment builds the EquipmentDef, adds it through R2API and hooks equipment
 * activation. Both methods build their tokens from the same EQUIPMENT_ prefix plus
 * EquipmentLangTokenName, so the definition's tokens resolve to the texts CreateLang added. When
 * any equipment is used, each hook either handles its own definition or passes the call on.
 */
using R2API;
using RoR2;
using System;
using UnityEngine;

namespace WispMod.Equipment
{
    /// <summary>
    /// The type parameter is the subclass itself, so each concrete equipment gets its own static
    /// instance.
    /// </summary>
    public abstract class EquipmentBase<T> : EquipmentBase where T : EquipmentBase<T>
    {
        public static T instance { get; private set; }

        public EquipmentBase()
        {
            // Constructing the same subclass a second time throws, so instance keeps pointing at
            // the first object.
            if (instance != null)
                throw new InvalidOperationException("Singleton class \"" + typeof(T).Name + "\" inheriting EquipmentBase was instantiated twice");

            // Set in the base constructor, so instance is assigned before the subclass constructor
            // body runs.
            instance = this as T;
        }
    }

    /// <summary>
    /// An equipment given to the game through R2API. WispPlugin creates and initialises every
    /// subclass by reflection.
    /// </summary>
    public abstract class EquipmentBase
    {
        public abstract string EquipmentName { get; }
        public abstract string EquipmentLangTokenName { get; }
        public abstract string EquipmentPickupDesc { get; }
        public abstract string EquipmentFullDescription { get; }
        public abstract string EquipmentLore { get; }
        public abstract GameObject EquipmentModel { get; }
        public abstract Sprite EquipmentIcon { get; }

        /// <summary>
        /// Unless overridden, the equipment can drop and has a 60 second cooldown.
        /// </summary>
        public virtual bool CanDrop { get; } = true;
        public virtual float Cooldown { get; } = 60f;

        /// <summary>
        /// Null until CreateEquipment runs; PerformEquipmentAction compares against it by
        /// reference.
        /// </summary>
        public EquipmentDef EquipmentDef;

        public abstract ItemDisplayRuleDict CreateItemDisplayRules();

        public abstract void Hooks();

        public abstract void Init();

        protected void CreateLang()
        {
            // With EquipmentLangTokenName X, this adds EQUIPMENT_X_NAME, EQUIPMENT_X_PICKUP,
            // EQUIPMENT_X_DESCRIPTION and EQUIPMENT_X_LORE, the same tokens CreateEquipment puts
            // on the definition.
            LanguageAPI.Add("EQUIPMENT_" + EquipmentLangTokenName + "_NAME", EquipmentName);
            LanguageAPI.Add("EQUIPMENT_" + EquipmentLangTokenName + "_PICKUP", EquipmentPickupDesc);
            LanguageAPI.Add("EQUIPMENT_" + EquipmentLangTokenName + "_DESCRIPTION", EquipmentFullDescription);
            LanguageAPI.Add("EQUIPMENT_" + EquipmentLangTokenName + "_LORE", EquipmentLore);
        }

        protected void CreateEquipment()
        {
            EquipmentDef = ScriptableObject.CreateInstance<EquipmentDef>();
            EquipmentDef.name = "EQUIPMENT_" + EquipmentLangTokenName;
            EquipmentDef.nameToken = "EQUIPMENT_" + EquipmentLangTokenName + "_NAME";
            EquipmentDef.pickupToken = "EQUIPMENT_" + EquipmentLangTokenName + "_PICKUP";
            EquipmentDef.descriptionToken = "EQUIPMENT_" + EquipmentLangTokenName + "_DESCRIPTION";
            EquipmentDef.loreToken = "EQUIPMENT_" + EquipmentLangTokenName + "_LORE";
            EquipmentDef.pickupModelPrefab = EquipmentModel;
            EquipmentDef.pickupIconSprite = EquipmentIcon;
            EquipmentDef.canDrop = CanDrop;
            EquipmentDef.cooldown = Cooldown;

            // CreateItemDisplayRules is called here, once, when the equipment is added.
            ItemAPI.Add(new CustomEquipment(EquipmentDef, CreateItemDisplayRules()));
            // Every equipment that calls CreateEquipment adds its own hook, so several equipments
            // chain, each passing on what is not its own.
            On.RoR2.EquipmentSlot.PerformEquipmentAction += PerformEquipmentAction;
        }

        private bool PerformEquipmentAction(On.RoR2.EquipmentSlot.orig_PerformEquipmentAction orig, EquipmentSlot self, EquipmentDef equipmentDef)
        {
            // Only this subclass's definition is handled here. Any other goes to orig, which is
            // the next hook or the game's own handling.
            if (equipmentDef == EquipmentDef)
            {
                // The subclass's result is returned to the game as the activation result, and the
                // game's own action for this equipment is skipped.
                return ActivateEquipment(self);
            }
            return orig(self, equipmentDef);
        }

        protected abstract bool ActivateEquipment(EquipmentSlot slot);
    }
}
