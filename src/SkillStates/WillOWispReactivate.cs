/*
 * Ends a wisp-clone skill by moving the body to where the clone is. On entry it works out a
 * fallback end point along the stored aim direction, and the authority asks the server for the
 * clone's position. On each fixed tick the authority teleports to WispPlugin.clientWispLocation
 * once WispPlugin.clientWispUpdatedRecently is set. If no reply comes within teleportMaxWait
 * seconds, it moves to the fallback point instead. Both paths clear the flag and return to the
 * main state, whose exit resets the controller, removes the utility skill override and asks the
 * server to destroy the clone.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using R2API.Networking.Interfaces;
using R2API.Networking;
using WispMod.Modules.Networking;
using WispMod;
using WispMod.Modules.Survivors;
using WispMod.Modules;

namespace WispMod.SkillStates
{
    public class WillOWispReactivate : BaseSkillState
    {
        /// <summary>
        /// Fallback destination, set in OnEnter and read only by FallbackTeleport, which may pull
        /// it back in front of an obstacle.
        /// </summary>
        private Vector3 endPoint;
        private Vector3 newDirectionalVector;
        private Vector3 originalDirectionalVector;
        
        /// <summary>
        /// Seconds the authority waits for the server's clone position before it uses the fallback
        /// end point.
        /// </summary>
        public float teleportMaxWait = 0.50f;

        private float stopwatch;

        private WispMod.Modules.Survivors.WispController wispCon;


        public override void OnEnter()
        {
            // Set endpoint
            this.stopwatch = 0f;
            this.wispCon = base.gameObject.GetComponent<WispMod.Modules.Survivors.WispController>();
            // The distance grows with the controller's elapsed wisp time: with a willowispSpeed of
            // 20 and a wispStopwatch of 1.5, the point lies 30 units along the aim. A negative
            // stopwatch uses one second of travel.
            if (this.wispCon.wispStopwatch >= 0)
            {
                endPoint = wispCon.originalLoc + (wispCon.aimDir.normalized * (StaticValues.willowispSpeed * wispCon.wispStopwatch));
            }
            else
            {
                endPoint = wispCon.originalLoc + (wispCon.aimDir.normalized * StaticValues.willowispSpeed);
            }
            // Only the authority asks for the clone position. Teleport then waits for
            // WispPlugin.clientWispUpdatedRecently, cleared first so a late reply to an earlier
            // reactivation is not taken for this one.
            if (base.isAuthority)
            {
                WispPlugin.clientWispUpdatedRecently = false;
                ClientWispChildPositionNetworkRequest clientWispChildPosition = new ClientWispChildPositionNetworkRequest(base.characterBody.masterObjectId);
                clientWispChildPosition.Send(R2API.Networking.NetworkDestination.Server);
            }
        }

        public override void OnExit()
        {
            AkSoundEngine.PostEvent(530129416U, base.gameObject);
            AkSoundEngine.PostEvent(3664384312U, base.gameObject);
            AkSoundEngine.StopPlayingID(3989137411U);
            
            // Skill bookkeeping is reset only on the authority, and the destroy request is sent on
            // every authority exit, whichever teleport path ran.
            if (base.isAuthority)
            {
                this.wispCon.hasFiredClone = false;
                this.wispCon.wispStopwatch = 0;
                this.wispCon.CustomUIObject.SetActive(false);
                this.wispCon.willOWisptimeleft.enabled = false;
                base.skillLocator.utility.UnsetSkillOverride(base.skillLocator.utility, WispMod.Modules.Survivors.Wisp.willOWispReactivate, GenericSkill.SkillOverridePriority.Replacement);
                ClientWispDestroyNetworkRequest clientWispDestroy = new ClientWispDestroyNetworkRequest(base.characterBody.masterObjectId);
                clientWispDestroy.Send(R2API.Networking.NetworkDestination.Server);
            }
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            stopwatch += Time.fixedDeltaTime;

            
            if (base.isAuthority)
            {
                // The reply flag is checked before the timeout, so a reply that arrives on the
                // same tick as the deadline still uses the clone's position.
                if (WispPlugin.clientWispUpdatedRecently)
                {
                    Teleport();
                }
                else if (stopwatch > teleportMaxWait)
                {
                    FallbackTeleport();
                }
            }
        }

        public void Teleport()
        {
            // Teleport to line position

            this.characterMotor.velocity = Vector3.zero;
            base.characterMotor.Motor.SetPositionAndRotation(WispPlugin.clientWispLocation, base.transform.rotation, true);

            // Cleared after use as well, so the flag is false again whenever the state leaves
            // through this path.
            WispPlugin.clientWispUpdatedRecently = false;
            this.outer.SetNextStateToMain();
        }

        public void FallbackTeleport()
        {
            originalDirectionalVector = (endPoint - wispCon.originalLoc).normalized;
            newDirectionalVector = (endPoint - base.transform.position).normalized;


            Ray ray = new Ray(wispCon.originalLoc, originalDirectionalVector);
            RaycastHit raycastHit;
            // The ray runs from the stored origin toward the end point. On a hit, the end point
            // becomes 1.5 units short of the hit along the same direction, so with a wall 20 units
            // out on a 30-unit path the body lands at 18.5.
            if (Physics.Raycast(ray, out raycastHit, Vector3.Distance(wispCon.originalLoc, endPoint)))
            {
                endPoint = raycastHit.point - (originalDirectionalVector * 1.5f);
            }
            this.characterMotor.velocity = Vector3.zero;
            base.characterMotor.Motor.SetPositionAndRotation(endPoint, base.transform.rotation, true);
            this.characterMotor.velocity = Vector3.zero;
            base.characterMotor.Motor.SetPositionAndRotation(endPoint, base.transform.rotation, false);
            WispPlugin.clientWispUpdatedRecently = false;
            this.outer.SetNextStateToMain();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
