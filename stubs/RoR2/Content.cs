// Part of the plain stand-in for the game (RoR2): content definitions, content packs and catalogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RoR2.Skills;
using UnityEngine;

namespace RoR2
{
    public class BuffDef : ScriptableObject
    {
        public BuffIndex buffIndex = BuffIndex.None;
        public Sprite iconSprite;
        public Color buffColor = Color.white;
        public bool canStack;
        public bool isDebuff;
        public EliteDef eliteDef;
    }

    public class ItemDef : ScriptableObject
    {
        public ItemIndex itemIndex = ItemIndex.None;
        public string nameToken;
    }

    public class EquipmentDef : ScriptableObject
    {
        public EquipmentIndex equipmentIndex = EquipmentIndex.None;
        public string nameToken, pickupToken, descriptionToken, loreToken;
        public GameObject pickupModelPrefab;
        public Sprite pickupIconSprite;
        public bool appearsInSinglePlayer = true, appearsInMultiPlayer = true, canDrop = true;
        public float cooldown = 45f;
        public BuffDef passiveBuffDef;
    }

    public class EliteDef : ScriptableObject
    {
        public string modifierToken;
        public EquipmentDef eliteEquipmentDef;
        public Color32 color;
        public float healthBoostCoefficient = 1f;
        public float damageBoostCoefficient = 1f;
    }

    public class UnlockableDef : ScriptableObject
    {
        public string cachedName;
        public string nameToken;
        public Sprite achievementIcon;
        public Func<string> getHowToUnlockString = () => "";
        public Func<string> getUnlockedString = () => "";
    }

    public class SkinDef : ScriptableObject
    {
        public string nameToken;
        public Sprite icon;
        public UnlockableDef unlockableDef;
        public GameObject rootObject;
    }

    public class SurvivorDef : ScriptableObject
    {
        public string cachedName;
        public GameObject bodyPrefab;
        public GameObject displayPrefab;
        public Color primaryColor;
        public string displayNameToken, descriptionToken, outroFlavorToken, mainEndingEscapeFailureFlavorToken;
        public float desiredSortPosition;
    }

    public class EffectDef
    {
        /// <summary>
        /// The prefab is dropped, unlike the game's EffectDef, which keeps it as its prefab.
        /// </summary>
        public EffectDef(GameObject prefab) { }
    }

    public class CombatDirector : MonoBehaviour
    {
        public static float baseEliteCostMultiplier = 6f;
        public static readonly List<EliteTierDef> eliteTiers = new List<EliteTierDef>();

        public class EliteTierDef
        {
            public float costMultiplier;
            public EliteDef[] eliteTypes = new EliteDef[0];
            public Func<SpawnCard.EliteRules, bool> isAvailable = rules => true;
        }
    }

    public class SpawnCard : ScriptableObject
    {
        public enum EliteRules { Default }
    }

    /// <summary>The game's own content that the mod reads: a plain def per name.</summary>
    public static class RoR2Content
    {
        public static class Buffs
        {
            public static readonly BuffDef DeathMark = Make<BuffDef>("bdDeathMark", b => b.isDebuff = true);
            public static readonly BuffDef Cloak = Make<BuffDef>("bdCloak", b => { });
        }

        public static class Items
        {
            public static readonly ItemDef SlowOnHit = Make<ItemDef>("SlowOnHit", i => i.nameToken = "ITEM_SLOWONHIT_NAME");
        }

        internal static T Make<T>(string name, Action<T> setup) where T : ScriptableObject
        {
            T def = ScriptableObject.CreateInstance<T>();
            def.name = name;
            setup(def);
            return def;
        }
    }
}

namespace RoR2.ContentManagement
{
    public class NamedAssetCollection<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();
        public void Add(T[] newItems) => items.AddRange(newItems);
        public void Add(IEnumerable<T> newItems) => items.AddRange(newItems);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class ContentPack
    {
        public string identifier;
        public NamedAssetCollection<GameObject> bodyPrefabs = new NamedAssetCollection<GameObject>();
        public NamedAssetCollection<GameObject> masterPrefabs = new NamedAssetCollection<GameObject>();
        public NamedAssetCollection<GameObject> projectilePrefabs = new NamedAssetCollection<GameObject>();
        public NamedAssetCollection<GameObject> networkedObjectPrefabs = new NamedAssetCollection<GameObject>();
        public NamedAssetCollection<SurvivorDef> survivorDefs = new NamedAssetCollection<SurvivorDef>();
        public NamedAssetCollection<SkillDef> skillDefs = new NamedAssetCollection<SkillDef>();
        public NamedAssetCollection<SkillFamily> skillFamilies = new NamedAssetCollection<SkillFamily>();
        public NamedAssetCollection<Type> entityStateTypes = new NamedAssetCollection<Type>();
        public NamedAssetCollection<BuffDef> buffDefs = new NamedAssetCollection<BuffDef>();
        public NamedAssetCollection<ItemDef> itemDefs = new NamedAssetCollection<ItemDef>();
        public NamedAssetCollection<EquipmentDef> equipmentDefs = new NamedAssetCollection<EquipmentDef>();
        public NamedAssetCollection<EliteDef> eliteDefs = new NamedAssetCollection<EliteDef>();
        public NamedAssetCollection<UnlockableDef> unlockableDefs = new NamedAssetCollection<UnlockableDef>();
        public NamedAssetCollection<EffectDef> effectDefs = new NamedAssetCollection<EffectDef>();

        public static void Copy(ContentPack src, ContentPack dest)
        {
            foreach (var field in typeof(ContentPack).GetFields().Where(f => f.FieldType.IsGenericType))
            {
                object from = field.GetValue(src), to = field.GetValue(dest);
                to.GetType().GetMethod("Add", new[] { typeof(IEnumerable<>).MakeGenericType(field.FieldType.GetGenericArguments()) }).Invoke(to, new[] { from });
            }
        }
    }

    public class ReadOnlyContentPack
    {
        /// <summary>
        /// The source pack is not kept, so this wrapper exposes nothing, unlike the game's, which
        /// reads through to the wrapped pack.
        /// </summary>
        public ReadOnlyContentPack(ContentPack src) { }
    }

    public class LoadStaticContentAsyncArgs { public void ReportProgress(float progress) { } }
    public class GetContentPackAsyncArgs { public ContentPack output = new ContentPack(); public void ReportProgress(float progress) { } }
    public class FinalizeAsyncArgs { public void ReportProgress(float progress) { } }

    public interface IContentPackProvider
    {
        string identifier { get; }
        IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args);
        IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args);
        IEnumerator FinalizeAsync(FinalizeAsyncArgs args);
    }

    public static class ContentManager
    {
        public delegate void AddContentPackProviderDelegate(IContentPackProvider contentPackProvider);
        public static event Action<AddContentPackProviderDelegate> collectContentPackProviders;
        public static event Action<HG.ReadOnlyArray<ReadOnlyContentPack>> onContentPacksAssigned;
        /// <summary>The stand-in's own: library content (R2API) that lands once the packs are assigned.</summary>
        internal static event Action afterContentPacksAssigned;
        public static readonly List<ContentPack> allLoadedContentPacks = new List<ContentPack>();

        /// <summary>The game's content load: collect the providers, run them, fill the catalogs.</summary>
        public static void LoadContent(ContentPack gamePack)
        {
            var providers = new List<IContentPackProvider>();
            collectContentPackProviders?.Invoke(providers.Add);
            allLoadedContentPacks.Clear();
            allLoadedContentPacks.Add(gamePack);
            foreach (IContentPackProvider provider in providers)
            {
                Drain(provider.LoadStaticContentAsync(new LoadStaticContentAsyncArgs()));
                var args = new GetContentPackAsyncArgs();
                Drain(provider.GenerateContentPackAsync(args));
                args.output.identifier = provider.identifier;
                allLoadedContentPacks.Add(args.output);
            }
            foreach (IContentPackProvider provider in providers) Drain(provider.FinalizeAsync(new FinalizeAsyncArgs()));
            Catalogs.Fill(allLoadedContentPacks);
            onContentPacksAssigned?.Invoke(new HG.ReadOnlyArray<ReadOnlyContentPack>(allLoadedContentPacks.Select(p => new ReadOnlyContentPack(p)).ToArray()));
            afterContentPacksAssigned?.Invoke();
        }

        /// <summary>
        /// Runs the enumerator, and each IEnumerator it yields, to the end at once on the calling
        /// thread; any other yielded value is passed over rather than waited on, unlike the game,
        /// which spreads content loading across frames.
        /// </summary>
        private static void Drain(IEnumerator e) { while (e != null && e.MoveNext()) Drain(e.Current as IEnumerator); }
    }
}

namespace RoR2
{
    using RoR2.ContentManagement;

    internal static class Catalogs
    {
        internal static void Fill(List<ContentPack> packs)
        {
            BodyCatalog.bodyPrefabs = packs.SelectMany(p => p.bodyPrefabs).ToList();
            for (int i = 0; i < BodyCatalog.bodyPrefabs.Count; i++) BodyCatalog.bodyPrefabs[i].GetComponent<CharacterBody>().bodyIndex = (BodyIndex)i;
            BuffCatalog.buffDefs = packs.SelectMany(p => p.buffDefs).ToList();
            for (int i = 0; i < BuffCatalog.buffDefs.Count; i++) BuffCatalog.buffDefs[i].buffIndex = (BuffIndex)i;
            ItemCatalog.itemDefs = packs.SelectMany(p => p.itemDefs).ToList();
            for (int i = 0; i < ItemCatalog.itemDefs.Count; i++) ItemCatalog.itemDefs[i].itemIndex = (ItemIndex)i;
            EquipmentCatalog.equipmentDefs = packs.SelectMany(p => p.equipmentDefs).ToList();
            for (int i = 0; i < EquipmentCatalog.equipmentDefs.Count; i++) EquipmentCatalog.equipmentDefs[i].equipmentIndex = (EquipmentIndex)i;
            EliteCatalog.eliteDefs = packs.SelectMany(p => p.eliteDefs).ToList();
            UnlockableCatalog.unlockableDefs = packs.SelectMany(p => p.unlockableDefs).ToList();
            SkillCatalog.skillDefs.Clear();
            SkillCatalog.skillDefs.AddRange(packs.SelectMany(p => p.skillDefs));
            SkillCatalog.skillFamilies.Clear();
            SkillCatalog.skillFamilies.AddRange(packs.SelectMany(p => p.skillFamilies));
            EntityStateCatalog.stateTypes.Clear();
            EntityStateCatalog.stateTypes.AddRange(packs.SelectMany(p => p.entityStateTypes));
            SurvivorCatalog.pending = packs.SelectMany(p => p.survivorDefs).ToList();
            SurvivorCatalog.Init();
        }
    }

    public static class BodyCatalog
    {
        internal static List<GameObject> bodyPrefabs = new List<GameObject>();
        public static IEnumerable<GameObject> allBodyPrefabs => bodyPrefabs;
        public static BodyIndex FindBodyIndex(string bodyName) => (BodyIndex)bodyPrefabs.FindIndex(b => b.name == bodyName);
        public static GameObject FindBodyPrefab(string bodyName) => GetBodyPrefab(FindBodyIndex(bodyName));
        public static GameObject GetBodyPrefab(BodyIndex index) => index >= 0 && (int)index < bodyPrefabs.Count ? bodyPrefabs[(int)index] : null;
        public static string GetBodyName(BodyIndex index) => GetBodyPrefab(index)?.name;
    }

    public static class BuffCatalog
    {
        internal static List<BuffDef> buffDefs = new List<BuffDef>();
        public static BuffDef GetBuffDef(BuffIndex index) => index >= 0 && (int)index < buffDefs.Count ? buffDefs[(int)index] : null;
        public static BuffIndex FindBuffIndex(string name) => (BuffIndex)buffDefs.FindIndex(b => b.name == name);
    }

    public static class ItemCatalog
    {
        internal static List<ItemDef> itemDefs = new List<ItemDef>();
    }

    public static class EquipmentCatalog
    {
        internal static List<EquipmentDef> equipmentDefs = new List<EquipmentDef>();
        public static EquipmentDef GetEquipmentDef(EquipmentIndex index) => index >= 0 && (int)index < equipmentDefs.Count ? equipmentDefs[(int)index] : null;
        public static EquipmentIndex FindEquipmentIndex(string name) => (EquipmentIndex)equipmentDefs.FindIndex(e => e.name == name);
    }

    public static class EliteCatalog
    {
        internal static List<EliteDef> eliteDefs = new List<EliteDef>();
        public static IEnumerable<EliteDef> allEliteDefs => eliteDefs;
    }

    public static class UnlockableCatalog
    {
        internal static List<UnlockableDef> unlockableDefs = new List<UnlockableDef>();
        public static UnlockableDef GetUnlockableDef(string name) => unlockableDefs.FirstOrDefault(u => u.cachedName == name);
    }

    public static class SurvivorCatalog
    {
        internal static List<SurvivorDef> pending = new List<SurvivorDef>();
        private static SurvivorDef[] survivorDefs = new SurvivorDef[0];
        public static IEnumerable<SurvivorDef> allSurvivorDefs => survivorDefs;

        internal static void Init() => On.RoR2.SurvivorCatalog.Call_Init(() =>
        {
            survivorDefs = pending.ToArray();
        });
    }

    /// <summary>The game's assets by path: a plain placeholder per path, built once.</summary>
    public static class LegacyResourcesAPI
    {
        private static readonly Dictionary<string, UnityEngine.Object> loaded = new Dictionary<string, UnityEngine.Object>();
        internal static readonly Dictionary<string, Func<UnityEngine.Object>> builders = new Dictionary<string, Func<UnityEngine.Object>>();

        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            string key = path.ToLowerInvariant();
            if (!loaded.TryGetValue(key, out UnityEngine.Object asset))
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                // A path with no builder still gets a fresh placeholder of the asked type, named
                // after the last path segment, so Load never gives null in this stub, unlike the
                // game, which gives null for a path with no asset.
                if (builders.TryGetValue(key, out var build)) asset = build();
                else if (typeof(T) == typeof(GameObject)) { var go = new GameObject(name); go.transform.SetParent(EngineHost.PrefabHolder, false); asset = go; }
                else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T))) asset = ScriptableObject.CreateInstance(typeof(T));
                else asset = (UnityEngine.Object)Activator.CreateInstance(typeof(T), true);
                asset.name = name;
                loaded[key] = asset;
            }
            return asset as T;
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    /// <summary>Part of the plain stand-in: Addressables loads the same game placeholders as LegacyResourcesAPI.</summary>
    public static class Addressables
    {
        /// <summary>
        /// The handle is already complete when returned and WaitForCompletion only hands back the
        /// placeholder, with no background load as in the real Addressables.
        /// </summary>
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) where T : Object =>
            new AsyncOperationHandle<T>(RoR2.LegacyResourcesAPI.Load<T>(key.ToString()));
    }

    public struct AsyncOperationHandle<T>
    {
        private readonly T result;
        public AsyncOperationHandle(T result) { this.result = result; }
        public T WaitForCompletion() => result;
    }
}
