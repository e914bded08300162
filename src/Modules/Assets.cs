/*
 * Loads, once, the asset bundle embedded in the mod's own assembly and keeps named prefabs, a
 * material and one of the game's skill definitions in static fields that the survivor code reads.
 * Initialize must run before any field is used, since until then every one of them is null. Every
 * asset except the last comes from the bundle by name. The captain skill definition comes from the
 * game's Addressables and is waited on before Initialize returns.
 */
using RoR2.Skills;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace WispMod.Modules
{
    /// <summary>
    /// Loads the mod's asset bundle, shipped inside the assembly, and keeps the assets the code reads.
    /// </summary>
    public static class Assets
    {
        /// <summary>
        /// Held for the life of the process; every LoadAsset call below reads from it.
        /// </summary>
        internal static AssetBundle mainAssetBundle;

        /// <summary>
        /// Wisp.InitializeCharacter instantiates this model under the cloned body's model base,
        /// replacing Commando's model.
        /// </summary>
        internal static GameObject mainPrefab;
        /// <summary>
        /// Used as it is for the survivor definition's display prefab.
        /// </summary>
        internal static GameObject displayPrefab;

        /// <summary>
        /// Registered as an EffectDef in Wisp.InitializeCharacter, as NukorBeamNoLoop is; NukorBeam
        /// itself is not.
        /// </summary>
        internal static GameObject tracerEffectPrefab;
        internal static GameObject NukorBeam;
        internal static GameObject NukorBeamNoLoop;

        /// <summary>
        /// The health and haste motes, like the gloom effect and the Sol Gate beam, are added to
        /// the content's networked prefabs.
        /// </summary>
        internal static GameObject healthMotePrefab;
        internal static GameObject hasteMotePrefab;
        internal static GameObject spinnerPrefab;
        internal static GameObject healthSeedPrefab;
        internal static GameObject hasteSeedPrefab;

        internal static GameObject gloomEffectPrefab;
        internal static GameObject gloomAuraPrefab;
        internal static Material roarOverlayBuff;

        internal static GameObject solGatePrefab;
        internal static GameObject beam;

        internal static GameObject nullifierhalo;
        internal static GameObject nullifierSphere;
        /// <summary>
        /// The only field not read from the mod's bundle; it is one of the game's own assets.
        /// </summary>
        internal static SkillDef captainNullifiedSkill;

        internal static void Initialize()
        {
            // GetManifestResourceStream returns null if no embedded resource has exactly this
            // name.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WispMod.wispbundle"))
            {
                mainAssetBundle = AssetBundle.LoadFromStream(stream);
            }

            // LoadAsset returns null rather than throwing when the bundle has no asset of that
            // name and type, so a misspelt name only shows up where the field is later used.
            mainPrefab = mainAssetBundle.LoadAsset<GameObject>("mdlWarframeWisp");
            displayPrefab = mainAssetBundle.LoadAsset<GameObject>("WarframeWispDisplay");

            tracerEffectPrefab = mainAssetBundle.LoadAsset<GameObject>("FulminTracer");
            NukorBeam = mainAssetBundle.LoadAsset<GameObject>("NukorBeam");
            NukorBeamNoLoop = mainAssetBundle.LoadAsset<GameObject>("NukorBeamNoLoop");

            healthMotePrefab = mainAssetBundle.LoadAsset<GameObject>("HealthMote");
            hasteMotePrefab = mainAssetBundle.LoadAsset<GameObject>("hasteMote");
            spinnerPrefab = mainAssetBundle.LoadAsset<GameObject>("MoteSpinner");
            healthSeedPrefab = mainAssetBundle.LoadAsset<GameObject>("HealthSeed");
            hasteSeedPrefab = mainAssetBundle.LoadAsset<GameObject>("HasteSeed");

            gloomEffectPrefab = mainAssetBundle.LoadAsset<GameObject>("GloomEffect");
            gloomAuraPrefab = mainAssetBundle.LoadAsset<GameObject>("GloomAura");
            roarOverlayBuff = mainAssetBundle.LoadAsset<Material>("matRoarOverlay");

            solGatePrefab = mainAssetBundle.LoadAsset<GameObject>("SolGate");
            beam = mainAssetBundle.LoadAsset<GameObject>("SolGateBeam");

            nullifierhalo = mainAssetBundle.LoadAsset<GameObject>("NullifierHalo");
            nullifierSphere = mainAssetBundle.LoadAsset<GameObject>("NullifierSphere");
            // WaitForCompletion blocks until the Addressables load finishes, so the field is set
            // by the time Initialize returns.
            captainNullifiedSkill = Addressables.LoadAssetAsync<SkillDef>("RoR2/Base/Captain/CaptainSkillDisconnected.asset").WaitForCompletion();
        }
    }
}
