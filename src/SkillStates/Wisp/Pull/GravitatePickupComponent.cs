/*
 * While attached, hooks GravitatePickup.FixedUpdate for every pickup. After the normal update, any
 * pickup within pullLootRange of bodyObj is retargeted to fly to it with acceleration 10 and top
 * speed 100. After gravitateLootTimer seconds the component unhooks and removes itself, and
 * OnDestroy also unhooks so the hook does not outlive the component.
 */
using RoR2;
using UnityEngine;
using WispMod.Modules;

namespace WispMod.SkillStates.Wisp.Pull
{
    internal class GravitatePickupComponent : MonoBehaviour
    {
        public float stopwatch;
        public GameObject bodyObj;


        public void Awake()
        {
            OnHook();
            stopwatch = 0f;

        }


        public void FixedUpdate()
        {
            stopwatch += Time.fixedDeltaTime;
            if (stopwatch > StaticValues.gravitateLootTimer)
            {
                UnHook();
                Object.Destroy(this);
            }

        }

        public void OnDestroy()
        {
            UnHook();
        }

        public void OnHook()
        {
            On.RoR2.GravitatePickup.FixedUpdate += GravitatePickup_Update;
        }
        public void UnHook()
        {
            On.RoR2.GravitatePickup.FixedUpdate -= GravitatePickup_Update;
        }
        public void GravitatePickup_Update(On.RoR2.GravitatePickup.orig_FixedUpdate orig, RoR2.GravitatePickup self)
        {
            orig(self);

            // The hook is added in Awake, before bodyObj can be assigned, so pickups are left
            // untouched until it is set.
            if (bodyObj)
            {
                if (Vector3.Distance(self.transform.position, bodyObj.transform.position) < StaticValues.pullLootRange)
                {
                    self.gravitateTarget = bodyObj.transform;
                    self.acceleration = 10f;
                    self.maxSpeed = 100f;
                }
            }
        }
    }
}
