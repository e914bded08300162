/*
 * Starts the clone phase on the WispController. It stores the start point and aim direction,
 * resets the clone timer and shows its HUD bar. The authority asks the server to spawn the image
 * and swaps the utility to the reactivation, while the server adds the cloak. The controller's
 * FixedUpdate then counts wispStopwatch up to willowispDuration and forces WillOWispReactivate
 * itself.
 */
using EntityStates;
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.Modules.Networking;
using WispMod.Modules.Survivors;

namespace WispMod.SkillStates
{
    /// <summary>
    /// Casts the spectral image forward and turns the Wisp invisible for a short time. The utility
    /// becomes WillOWispReactivate, which travels to the image.
    /// </summary>
    public class WillOWispActivate : BaseSkillState
    {
        public static float cloakDuration = 2f;

        private WispController wispCon;

        public override void OnEnter()
        {
            base.OnEnter();
            this.wispCon = base.gameObject.GetComponent<WispController>();
            Ray aimRay = base.GetAimRay();
            this.wispCon.originalLoc = base.transform.position;
            this.wispCon.aimDir = aimRay.direction;
            this.wispCon.hasFiredClone = true;
            // The reset makes the timer bar start full and puts the forced reactivation a full
            // willowispDuration away.
            this.wispCon.wispStopwatch = 0f;
            this.wispCon.CustomUIObject.SetActive(true);
            this.wispCon.willOWisptimeleft.enabled = true;

            if (base.isAuthority)
            {
                new ClientWispSpawnNetworkRequest(base.characterBody.masterObjectId, aimRay.direction, this.moveSpeedStat).Send(NetworkDestination.Server);
                base.skillLocator.utility.SetSkillOverride(base.skillLocator.utility, WispMod.Modules.Survivors.Wisp.willOWispReactivate, GenericSkill.SkillOverridePriority.Replacement);
            }
            if (NetworkServer.active)
            {
                // Buffs are added only where the server runs. The cloak lasts cloakDuration,
                // separate from the image's own duration.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Cloak, cloakDuration);
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.isAuthority)
            {
                // The state leaves on its first fixed tick, so it only does the setup.
                this.outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
