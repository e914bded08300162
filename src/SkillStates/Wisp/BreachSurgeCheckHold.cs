/*
 * Chooses between the two forms of BreachSurge from how long the fourth skill button is held. On
 * the authority, still holding past timeToHold (0.11 s) starts it with shouldTeleport true, and
 * releasing before then starts it with shouldTeleport false. Released at 0.08 s gives no teleport,
 * and still held at 0.12 s gives a teleport.
 */
using UnityEngine;
using BepInEx.Configuration;
using RoR2;
using EntityStates;
using WispMod.Modules.Survivors;
using WispMod.Modules.Networking;
using RoR2.Skills;

namespace WispMod.SkillStates.Wisp
{
    internal class BreachSurgeCheckHold : BaseSkillState
    {
        internal float timeToHold;
        internal float defaultTimer;

        public override void OnEnter()
        {
            timeToHold = 0.11f;
            this.defaultTimer = 0.2f;
            base.OnEnter();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (base.isAuthority && inputBank.skill4.down)
            {
                if (fixedAge > timeToHold)
                {
                    this.outer.SetNextState(new BreachSurge { shouldTeleport = true });
                }
            }

            if (base.isAuthority && !inputBank.skill4.down)
            {
                this.outer.SetNextState(new BreachSurge { shouldTeleport = false });
            }
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Stun;
        }
    }
}
