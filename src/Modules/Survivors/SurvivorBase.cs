using RoR2;
using UnityEngine;

namespace WispMod.Modules.Survivors
{
    /// <summary>
    /// A survivor added by this mod. The achievements read instance.fullBodyName to find the body
    /// they require, and WispPlugin.LateSetup calls SetItemDisplays once the catalogs are filled.
    /// </summary>
    internal abstract class SurvivorBase
    {
        internal static SurvivorBase instance;

        internal abstract string bodyName { get; }
        internal string fullBodyName => bodyName + "Body";

        internal GameObject bodyPrefab;
        internal GameObject displayPrefab;
        internal GameObject masterPrefab;
        internal SurvivorDef survivorDef;
        internal ItemDisplayRuleSet itemDisplayRuleSet;

        internal virtual void Initialize()
        {
            instance = this;
            InitializeCharacter();
            InitializeUnlockables();
            InitializeSkills();
            InitializeSkins();
        }

        internal abstract void InitializeCharacter();
        internal abstract void InitializeSkills();
        internal abstract void InitializeSkins();
        internal abstract void InitializeUnlockables();

        /// <summary>
        /// Gives the model its item display rule set. Rules keyed by the model's name (R2API's
        /// equipment and elite displays) are added to it once the content is assigned.
        /// </summary>
        internal virtual void SetItemDisplays()
        {
            itemDisplayRuleSet = ScriptableObject.CreateInstance<ItemDisplayRuleSet>();
            itemDisplayRuleSet.name = "idrs" + bodyName;
            bodyPrefab.GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().itemDisplayRuleSet = itemDisplayRuleSet;
        }
    }
}
