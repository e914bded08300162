using RoR2;
using System.Linq;
using UnityEngine;

namespace WispMod.Utils
{
    internal static class ItemHelpers
    {
        /// <summary>
        /// The renderer infos of a display prefab: one per renderer under it, keeping its material.
        /// </summary>
        internal static CharacterModel.RendererInfo[] ItemDisplaySetup(GameObject obj, bool debugmode)
        {
            return obj.GetComponentsInChildren<Renderer>(true).Select(renderer => new CharacterModel.RendererInfo
            {
                renderer = renderer,
                defaultMaterial = renderer.material
            }).ToArray();
        }
    }
}
