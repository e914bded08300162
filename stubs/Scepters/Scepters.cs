// Plain stand-in for the optional AncientScepter and ClassicItems mods: each keeps the scepter skills
// registered with it; a body of that name holding its scepter item uses the replacement skill in that slot and variant.
using System.Collections;
using System.Collections.Generic;
using RoR2;
using RoR2.ContentManagement;
using RoR2.Skills;
using UnityEngine;

namespace StandIn
{
    public class ScepterStandIn : IContentPackProvider
    {
        private struct Registration { public SkillDef replacingDef; public string bodyName; public SkillSlot slot; public int variant; }
        private readonly List<Registration> registrations = new List<Registration>();
        public readonly ItemDef itemDef;
        public string identifier { get; }

        public ScepterStandIn(string itemName)
        {
            identifier = itemName;
            itemDef = ScriptableObject.CreateInstance<ItemDef>();
            itemDef.name = itemName;
            ContentManager.collectContentPackProviders += add => add(this);
            Inventory.onInventoryChangedGlobal += Apply;
        }

        public bool RegisterScepterSkill(SkillDef replacingDef, string targetBodyName, SkillSlot targetSlot, int targetVariant)
        {
            registrations.Add(new Registration { replacingDef = replacingDef, bodyName = targetBodyName, slot = targetSlot, variant = targetVariant });
            return true;
        }

        private void Apply(Inventory inventory)
        {
            CharacterMaster master = inventory.GetComponent<CharacterMaster>();
            CharacterBody body = master ? master.GetBody() : null;
            if (!body || !body.skillLocator) return;
            bool holding = inventory.GetItemCount(itemDef) > 0;
            foreach (Registration r in registrations)
            {
                GenericSkill skill = body.skillLocator.GetSkill(r.slot);
                if (!skill || BodyCatalog.GetBodyName(body.bodyIndex) != r.bodyName || !skill.skillFamily || r.variant >= skill.skillFamily.variants.Length) continue;
                if (holding && skill.baseSkill == skill.skillFamily.variants[r.variant].skillDef) skill.SetSkillOverride(this, r.replacingDef, GenericSkill.SkillOverridePriority.Upgrade);
                else skill.UnsetSkillOverride(this, r.replacingDef, GenericSkill.SkillOverridePriority.Upgrade);
            }
        }

        public IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args) { yield break; }
        public IEnumerator FinalizeAsync(FinalizeAsyncArgs args) { yield break; }
        public IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args) { args.output.itemDefs.Add(new[] { itemDef }); yield break; }
    }
}

namespace AncientScepter
{
    public class AncientScepterItem
    {
        public static readonly StandIn.ScepterStandIn instance = new StandIn.ScepterStandIn("ITEM_ANCIENT_SCEPTER");
    }
}

namespace ThinkInvisible.ClassicItems
{
    public class Scepter
    {
        public static readonly StandIn.ScepterStandIn instance = new StandIn.ScepterStandIn("CLASSICITEMS_SCEPTER");
    }
}
