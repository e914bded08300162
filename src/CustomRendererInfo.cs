/*
 * Holds a child name, a material and a flag telling whether overlays are ignored.
 */
using RoR2;
using UnityEngine;

class CustomRendererInfo
{
    internal string childName;
    internal Material material;
    internal bool ignoreOverlays;
}
