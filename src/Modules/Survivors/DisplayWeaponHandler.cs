/*
 * Each physics step, copies the target transform's world position and rotation onto the mesh
 * transform, doing nothing while either reference is unset or destroyed.
 */
using EntityStates;
using On;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace WispMod.Modules.Survivors
{
    internal class DisplayWeaponHandler : MonoBehaviour
    {

        public Transform targetTransform;
        public Transform meshTransform;

        public void FixedUpdate()
        {
            if (meshTransform && targetTransform)
            {
                this.meshTransform.position = targetTransform.position;
                this.meshTransform.rotation = targetTransform.rotation;
            }
        }
    }
}
