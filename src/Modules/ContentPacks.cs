/*
 * Registers itself with the game's ContentManager as a content pack provider. When static content
 * loads, it copies the mod's static lists into one ContentPack: bodies, masters, projectiles,
 * networked prefabs, survivors, skills, families, entity states, buffs, unlockables and effects.
 * Initialize must be called before the game collects providers. The lists must be filled before
 * LoadStaticContentAsync runs, because it snapshots them. GenerateContentPackAsync then copies
 * that pack to the game's output.
 */
using RoR2;
using RoR2.ContentManagement;
using RoR2.Skills;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WispMod.Modules
{
    /// <summary>
    /// Hands everything the mod made to the game's content. Equipment and elites reach the game
    /// through R2API.
    /// </summary>
    internal class ContentPacks : IContentPackProvider
    {
        internal ContentPack contentPack = new ContentPack();
        /// <summary>
        /// The pack is named by the plug-in's unique ID.
        /// </summary>
        public string identifier => WispPlugin.MODUID;

        /// <summary>
        /// Static, so every part of the mod can add to them without holding this provider instance.
        /// </summary>
        internal static List<GameObject> bodyPrefabs = new List<GameObject>();
        internal static List<GameObject> masterPrefabs = new List<GameObject>();
        internal static List<GameObject> networkPrefabs = new List<GameObject>();
        internal static List<SurvivorDef> survivorDefs = new List<SurvivorDef>();
        internal static List<SkillDef> skillDefs = new List<SkillDef>();
        internal static List<SkillFamily> skillFamilies = new List<SkillFamily>();
        internal static List<UnlockableDef> unlockableDefs = new List<UnlockableDef>();
        internal static List<EffectDef> effectDefs = new List<EffectDef>();

        public void Initialize()
        {
            // Subscribing only queues the provider; each time the game raises this event, it adds
            // this same instance.
            ContentManager.collectContentPackProviders += ContentManager_collectContentPackProviders;
        }

        private void ContentManager_collectContentPackProviders(ContentManager.AddContentPackProviderDelegate addContentPackProvider)
        {
            addContentPackProvider(this);
        }

        public IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args)
        {
            contentPack.identifier = identifier;
            // ToArray snapshots each list at this moment, so items added after this call never
            // reach the pack.
            contentPack.bodyPrefabs.Add(bodyPrefabs.ToArray());
            contentPack.masterPrefabs.Add(masterPrefabs.ToArray());
            contentPack.projectilePrefabs.Add(Projectiles.projectilePrefabs.ToArray());
            contentPack.networkedObjectPrefabs.Add(networkPrefabs.ToArray());
            contentPack.survivorDefs.Add(survivorDefs.ToArray());
            contentPack.skillDefs.Add(skillDefs.ToArray());
            contentPack.skillFamilies.Add(skillFamilies.ToArray());
            contentPack.entityStateTypes.Add(States.entityStates.ToArray());
            contentPack.buffDefs.Add(Buffs.buffDefs.ToArray());
            contentPack.unlockableDefs.Add(unlockableDefs.ToArray());
            contentPack.effectDefs.Add(effectDefs.ToArray());
            // Progress goes straight to complete because all the work above is synchronous and
            // happens before the first yield.
            args.ReportProgress(1f);
            yield break;
        }

        public IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args)
        {
            // Copies the prepared pack into the game's output instead of handing over this
            // instance.
            ContentPack.Copy(contentPack, args.output);
            args.ReportProgress(1f);
            yield break;
        }

        public IEnumerator FinalizeAsync(FinalizeAsyncArgs args)
        {
            args.ReportProgress(1f);
            yield break;
        }
    }
}
