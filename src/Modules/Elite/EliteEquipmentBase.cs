/*
 * Builds an elite affix from the abstract text, model and icon properties: language tokens, an
 * aspect equipment, an elite buff and an elite definition, each registered through R2API's
 * LanguageAPI, ItemAPI and EliteAPI. The generic subclass keeps one instance per concrete type in
 * a static property. CreateEquipment must run before CreateElite, because CreateElite links the
 * elite and buff to EliteEquipmentDef. Hooks added along the way send activation of this aspect to
 * ActivateEquipment and draw an overlay on bodies that carry the buff.
 */
using R2API;
using UnityEngine;
using RoR2;
using Path = System.IO.Path;
using System;
using Object = UnityEngine.Object;

namespace WispMod.Modules.Elite
{
    public abstract class EliteEquipmentBase<T> : EliteEquipmentBase where T : EliteEquipmentBase<T>
    {
        public static T instance { get; private set; }

        public EliteEquipmentBase()
        {
            // A second construction of the same T throws here, before instance is replaced, so the
            // first object stays the singleton.
            if (instance != null) 
                throw new InvalidOperationException("Singleton class \"" + typeof(T).Name + "\" inheriting EquipmentBoilerplate/Equipment was instantiated twice");

             instance = this as T;
        }
    }

    /// <summary>
    /// An elite and its aspect equipment, given to the game through R2API. WispPlugin creates and
    /// initialises every subclass by reflection, and reads EliteBuffDef right after Init.
    /// </summary>
    public abstract class EliteEquipmentBase
    {
        public abstract string EliteEquipmentName { get; }
        public abstract string EliteAffixToken { get; }
        public abstract string EliteEquipmentPickupDesc { get; }
        public abstract string EliteEquipmentFullDescription { get; }
        public abstract string EliteEquipmentLore { get; }
        public abstract string EliteModifier { get; }
        public abstract GameObject EliteEquipmentModel { get; }
        public abstract Sprite EliteEquipmentIcon { get; }
        public abstract Sprite EliteBuffIcon { get; }

        public virtual Material EliteMaterial { get; } = null;
        public virtual Color EliteBuffColor { get; } = new Color32(255, 255, 255, byte.MaxValue);
        public virtual float HealthMultiplier { get; } = 1f;
        public virtual float DamageMultiplier { get; } = 1f;
        public virtual float Cooldown { get; } = 60f;

        /// <summary>
        /// Static on the non-generic base, so every elite subclass shares this one field and each
        /// CreateElite call replaces it with its own buff.
        /// </summary>
        public static BuffDef EliteBuffDef;
        public EquipmentDef EliteEquipmentDef;
        public EliteDef EliteDef;
        /// <summary>
        /// Empty unless a subclass fills it before CreateElite, in which case the elite is
        /// registered with no tiers to spawn in.
        /// </summary>
        public CombatDirector.EliteTierDef[] CanAppearInEliteTiers = new CombatDirector.EliteTierDef[0];

        public abstract ItemDisplayRuleDict CreateItemDisplayRules();

        public abstract void Hooks();

        public abstract void Init();

        protected void CreateLang()
        {
            // These four keys are the same ones CreateEquipment assigns, so the token text and the
            // equipment stay in step only while both build them from EliteAffixToken.
            LanguageAPI.Add(EliteAffixToken + "_NAME", EliteEquipmentName);
            LanguageAPI.Add(EliteAffixToken + "_PICKUP", EliteEquipmentPickupDesc);
            LanguageAPI.Add(EliteAffixToken + "_DESCRIPTION", EliteEquipmentFullDescription);
            LanguageAPI.Add(EliteAffixToken + "_LORE", EliteEquipmentLore);
        }

        protected void CreateEquipment()
        {
            EliteEquipmentDef = ScriptableObject.CreateInstance<EquipmentDef>();
            EliteEquipmentDef.name = EliteAffixToken;
            EliteEquipmentDef.nameToken = EliteAffixToken + "_NAME";
            EliteEquipmentDef.pickupToken = EliteAffixToken + "_PICKUP";
            EliteEquipmentDef.descriptionToken = EliteAffixToken + "_DESCRIPTION";
            EliteEquipmentDef.loreToken = EliteAffixToken + "_LORE";
            EliteEquipmentDef.pickupModelPrefab = EliteEquipmentModel;
            EliteEquipmentDef.pickupIconSprite = EliteEquipmentIcon;
            // Off in single and multiplayer and not droppable, so the aspect is kept out of the
            // normal drop pools.
            EliteEquipmentDef.appearsInSinglePlayer = false;
            EliteEquipmentDef.appearsInMultiPlayer = false;
            EliteEquipmentDef.canDrop = false;
            EliteEquipmentDef.cooldown = Cooldown;

            ItemAPI.Add(new CustomEquipment(EliteEquipmentDef, CreateItemDisplayRules()));
            // Each elite instance adds its own handler, and each one passes any other equipment on
            // to orig.
            On.RoR2.EquipmentSlot.PerformEquipmentAction += PerformEquipmentAction;
        }

        protected void CreateElite()
        {
            EliteBuffDef = ScriptableObject.CreateInstance<BuffDef>();
            EliteBuffDef.name = "ELITE_" + EliteAffixToken;
            EliteBuffDef.buffColor = EliteBuffColor;
            EliteBuffDef.iconSprite = EliteBuffIcon;

            EliteDef = ScriptableObject.CreateInstance<EliteDef>();
            // ToUpperInvariant keeps the name and token the same whatever the system's culture is.
            EliteDef.name = "ELITE_" + EliteModifier.ToUpperInvariant();
            EliteDef.modifierToken = "POPCORN_WARFRAMEWISP_ELITE_" + EliteModifier.ToUpperInvariant();
            EliteDef.color = EliteBuffColor;
            EliteDef.eliteEquipmentDef = EliteEquipmentDef;
            EliteDef.healthBoostCoefficient = HealthMultiplier;
            EliteDef.damageBoostCoefficient = DamageMultiplier;

            // Links in both directions: the buff points to the elite, and the equipment's passive
            // buff is this buff, which AddEliteOverlay reads to test each body.
            EliteBuffDef.eliteDef = EliteDef;
            EliteEquipmentDef.passiveBuffDef = EliteBuffDef;

            EliteAPI.Add(new CustomElite(EliteDef, CanAppearInEliteTiers));
            // EliteMaterial may load from the bundle on each read, so it is read once here.
            eliteMaterial = EliteMaterial;
            if (eliteMaterial)
            {
                On.RoR2.CharacterModel.UpdateOverlays += AddEliteOverlay;
            }
        }

        private Material eliteMaterial;

        /// <summary>
        /// A body with the elite's buff wears EliteMaterial as an overlay, after the game's own ones.
        /// </summary>
        private void AddEliteOverlay(On.RoR2.CharacterModel.orig_UpdateOverlays orig, CharacterModel self)
        {
            orig(self);
            if (self.body)
            {
                // Runs after orig, so the game's own overlays are already set, and passes whether
                // this body has the elite's buff.
                WispPlugin.LiterallyGarbageOverlayFunction(eliteMaterial, self.body.HasBuff(EliteEquipmentDef.passiveBuffDef), self);
            }
        }

        private bool PerformEquipmentAction(On.RoR2.EquipmentSlot.orig_PerformEquipmentAction orig, EquipmentSlot self, EquipmentDef equipmentDef)
        {
            // Reference comparison, so only this elite's aspect reaches ActivateEquipment; every
            // other equipment goes to orig unchanged.
            if (equipmentDef == EliteEquipmentDef)
            {
                return ActivateEquipment(self);
            }
            return orig(self, equipmentDef);
        }

        /// <summary>
        /// Its result is returned as PerformEquipmentAction's result, in place of the game's own
        /// handling for this aspect.
        /// </summary>
        protected abstract bool ActivateEquipment(EquipmentSlot slot);
    }
}
