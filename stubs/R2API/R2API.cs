// Part of the plain stand-in for the R2API library: language, prefabs, custom equipment and elites, sounds, networking.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.Networking;

namespace R2API
{
    public static class LanguageAPI
    {
        public static void Add(string token, string text) => Language.strings[token] = text;
    }

    public static class PrefabAPI
    {
        /// <summary>A copy kept as a prefab: it lives under the prefab holder, so it never runs.</summary>
        public static GameObject InstantiateClone(GameObject original, string name, bool registerNetwork = true)
        {
            // registerNetwork is ignored here; when it is true, R2API also registers the clone for
            // networking.
            GameObject clone = UnityEngine.Object.Instantiate(original, EngineHost.PrefabHolder);
            clone.name = name;
            return clone;
        }
    }

    public class ItemDisplayRuleDict
    {
        public readonly Dictionary<string, ItemDisplayRule[]> Dictionary = new Dictionary<string, ItemDisplayRule[]>();
        /// <summary>
        /// The default rules are dropped in this stub, while R2API keeps them for bodies that have
        /// no rules of their own.
        /// </summary>
        public ItemDisplayRuleDict(params ItemDisplayRule[] defaultRules) { }
        public void Add(string bodyPrefabName, params ItemDisplayRule[] rules) => Dictionary[bodyPrefabName] = rules;
    }

    public class CustomEquipment
    {
        public EquipmentDef EquipmentDef;
        public ItemDisplayRuleDict ItemDisplayRules;
        public CustomEquipment(EquipmentDef equipmentDef, ItemDisplayRuleDict itemDisplayRules) { EquipmentDef = equipmentDef; ItemDisplayRules = itemDisplayRules; }
    }

    public class CustomElite
    {
        public EliteDef EliteDef;
        public IEnumerable<CombatDirector.EliteTierDef> EliteTierDefs;
        public CustomElite(EliteDef eliteDef, IEnumerable<CombatDirector.EliteTierDef> eliteTierDefs) { EliteDef = eliteDef; EliteTierDefs = eliteTierDefs; }
    }

    /// <summary>Custom equipment reaches the game's catalogs at content load; its display rules then go to the models they name.</summary>
    public static class ItemAPI
    {
        internal static readonly List<CustomEquipment> equipment = new List<CustomEquipment>();
        static ItemAPI() => ContentManager.afterContentPacksAssigned += ApplyDisplayRules;

        public static bool Add(CustomEquipment item)
        {
            R2APIContent.Register();
            equipment.Add(item);
            // This stub always returns true, while R2API checks the equipment and can return
            // false.
            return true;
        }

        private static void ApplyDisplayRules()
        {
            foreach (GameObject bodyPrefab in BodyCatalog.allBodyPrefabs)
            {
                ModelLocator locator = bodyPrefab.GetComponent<ModelLocator>();
                CharacterModel model = locator && locator.modelTransform ? locator.modelTransform.GetComponent<CharacterModel>() : null;
                if (!model || !model.itemDisplayRuleSet) continue;
                foreach (CustomEquipment item in equipment)
                    if (item.ItemDisplayRules != null && item.ItemDisplayRules.Dictionary.TryGetValue(model.name, out var rules))
                        model.itemDisplayRuleSet.SetDisplayRuleGroup(item.EquipmentDef, new DisplayRuleGroup { rules = rules });
            }
        }
    }

    /// <summary>Custom elites reach the catalogs at content load and join the elite tiers they name.</summary>
    public static class EliteAPI
    {
        internal static readonly List<CustomElite> elites = new List<CustomElite>();

        public static bool Add(CustomElite elite)
        {
            R2APIContent.Register();
            elites.Add(elite);
            foreach (CombatDirector.EliteTierDef tier in elite.EliteTierDefs ?? Enumerable.Empty<CombatDirector.EliteTierDef>())
            {
                tier.eliteTypes = tier.eliteTypes.Concat(new[] { elite.EliteDef }).ToArray();
                if (!CombatDirector.eliteTiers.Contains(tier)) CombatDirector.eliteTiers.Add(tier);
            }
            return true;
        }
    }

    internal class R2APIContent : IContentPackProvider
    {
        private static bool registered;
        public string identifier => "R2API";

        internal static void Register()
        {
            if (registered) return;
            registered = true;
            ContentManager.collectContentPackProviders += add => add(new R2APIContent());
        }

        public IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args) { yield break; }
        public IEnumerator FinalizeAsync(FinalizeAsyncArgs args) { yield break; }

        public IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args)
        {
            args.output.equipmentDefs.Add(ItemAPI.equipment.Select(e => e.EquipmentDef).Concat(EliteAPI.elites.Select(e => e.EliteDef.eliteEquipmentDef)).Where(e => e).Distinct().ToArray());
            args.output.eliteDefs.Add(EliteAPI.elites.Select(e => e.EliteDef).ToArray());
            args.output.buffDefs.Add(EliteAPI.elites.Select(e => e.EliteDef.eliteEquipmentDef ? e.EliteDef.eliteEquipmentDef.passiveBuffDef : null).Where(b => b).ToArray());
            yield break;
        }
    }
}

namespace R2API.Utils
{
    public enum CompatibilityLevel { EveryoneMustHaveMod = 1 }
    public enum VersionStrictness { EveryoneNeedSameModVersion = 1 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public class NetworkCompatibility : Attribute
    {
        public NetworkCompatibility(CompatibilityLevel compatibility = CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness versionStrictness = VersionStrictness.EveryoneNeedSameModVersion)
        {
        }
    }
}

namespace R2API.Networking
{
    public enum NetworkDestination : byte { Clients = 1, Server = 2 }

    public static class NetworkingAPI
    {
        internal static readonly HashSet<Type> registered = new HashSet<Type>();
        public static bool RegisterMessageType<TMessage>() where TMessage : Interfaces.INetMessage, new() => registered.Add(typeof(TMessage)) || true;
    }
}

namespace R2API.Networking.Interfaces
{
    public interface ISerializableObject
    {
        void Serialize(NetworkWriter writer);
        void Deserialize(NetworkReader reader);
    }

    public interface INetMessage : ISerializableObject
    {
        void OnReceived();
    }

    public static class NetMessageExtensions
    {
        /// <summary>This process is host, server and client: either destination reaches it. The message
        /// goes through its bytes into a new instance; a type never registered is not delivered.</summary>
        public static void Send(this INetMessage message, NetworkDestination destination)
        {
            if (!NetworkingAPI.registered.Contains(message.GetType())) return;
            var writer = new NetworkWriter();
            message.Serialize(writer);
            var received = (INetMessage)Activator.CreateInstance(message.GetType(), true);
            received.Deserialize(new NetworkReader(writer.ToArray()));
            received.OnReceived();
        }
    }
}
