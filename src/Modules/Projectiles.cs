using System.Collections.Generic;
using UnityEngine;

namespace WispMod.Modules
{
    /// <summary>
    /// Projectile prefabs handed to the content pack. The survivor fires hitscan bullets and orbs
    /// only, so nothing is added here.
    /// </summary>
    internal static class Projectiles
    {
        internal static List<GameObject> projectilePrefabs = new List<GameObject>();

        internal static void RegisterProjectiles()
        {
        }
    }
}
