// Part of the plain stand-in for the optional CustomEmotesAPI mod: it keeps the armatures imported.
using System.Collections.Generic;
using UnityEngine;

namespace EmotesAPI
{
    public static class CustomEmotesAPI
    {
        /// <summary>Stand-in extra: one body prefab paired with the humanoid rig that animates its emotes.</summary>
        public class ImportedArmature
        {
            public GameObject bodyPrefab;
            public GameObject rigToAnimate;
        }

        /// <summary>Stand-in extra: every pairing made, in order.</summary>
        public static List<ImportedArmature> importedArmatures = new List<ImportedArmature>();

        public static void ImportArmature(GameObject bodyPrefab, GameObject rigToAnimate, int meshPos = 0, bool hideMeshes = true) =>
            importedArmatures.Add(new ImportedArmature { bodyPrefab = bodyPrefab, rigToAnimate = rigToAnimate });
    }
}
