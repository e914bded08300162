/*
 * Shows one of two primary-weapon models, fulmin or nukor, based on the slot-0 skill variant for
 * the body named WarframeWispBody. Start reads the variant from the loadout. While the component
 * exists, a hook on GetSkillVariant updates isNukor whenever anything queries that body's slot 0.
 * Update applies the choice every frame. The hook is added in Awake and removed in OnDestroy.
 */
using RoR2.Skills;
using RoR2;
using UnityEngine;


namespace WispMod.Modules.Survivors
{
    internal class WispDisplayPrimaryController : MonoBehaviour
    {
        public GameObject fulmin;
        public GameObject nukor;

        public bool isNukor;

        public void Awake()
        {
            Hooks();
        }

        public void Start()
        {
            uint startingvariant = Loadout.RequestInstance().bodyLoadoutManager.GetSkillVariant(BodyCatalog.FindBodyIndex("WarframeWispBody"), 0);
            // Variant 0 selects fulmin and 1 selects nukor. Any other value leaves isNukor as it
            // was, false by default.
            if (startingvariant == 0)
            {
                isNukor = false;
            }
            if (startingvariant == 1)
            {
                isNukor = true;
            }
        }

        public void Update()
        {
            // No model is toggled until both are assigned.
            if (nukor && fulmin)
            {
                if (isNukor)
                {
                    nukor.SetActive(true);
                    fulmin.SetActive(false);
                    return;
                }
                nukor.SetActive(false);
                fulmin.SetActive(true);
            }
        }
        public void OnDestroy()
        {
            On.RoR2.Loadout.BodyLoadoutManager.GetSkillVariant -= Loadout_BodyLoadoutManager_GetSkillVariant;
        }

        private void Hooks()
        {
            On.RoR2.Loadout.BodyLoadoutManager.GetSkillVariant += Loadout_BodyLoadoutManager_GetSkillVariant;
        }

        private uint Loadout_BodyLoadoutManager_GetSkillVariant(On.RoR2.Loadout.BodyLoadoutManager.orig_GetSkillVariant orig, Loadout.BodyLoadoutManager self, BodyIndex bodyIndex, int skillSlot)
        {
            // The original result is returned unchanged; the hook only observes it to track the
            // choice.
            var variant = orig(self, bodyIndex, skillSlot);
            if (BodyCatalog.FindBodyIndex("WarframeWispBody") == bodyIndex)
            {
                if (skillSlot == 0)
                {
                    if (variant == 1)
                    {
                        isNukor = true;
                    }
                    if (variant == 0)
                    {
                        isNukor = false;
                    }
                }
            }

            return variant;
        }
    }
}
