/*
 * A brief stun that zeroes the body's velocity, plays a fall-stun animation and a sound, then
 * returns to the main state after 0.7 seconds of fixed time.
 */
using RoR2;
using EntityStates;
using UnityEngine;

namespace WispMod.SkillStates.Wisp
{
    internal class FallStun : BaseSkillState
    {
        private float stopwatch;

        public override void OnEnter()
        {
            base.OnEnter();
            stopwatch = 0;
            base.characterMotor.velocity = Vector3.zero;
            AkSoundEngine.PostEvent(189871802, base.gameObject);
            base.PlayAnimation("FullBody, Override", "FallStun", "Emote.playbackRate", 0.5f);
        }

        public override void OnExit()
        {
            base.OnExit();
            base.PlayCrossfade("FullBody, Override", "BufferEmpty", "Emote.playbackRate", 0.1f, 0.5f);
            // Input is turned back on in OnExit, so it is enabled whether the state ends on its
            // timer or is cut short by a state of Stun priority or higher.
            this.characterBody.inputBank.enabled = true;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            stopwatch += Time.fixedDeltaTime;
            if (stopwatch >= 0.7f)
            {
                this.outer.SetNextStateToMain();
                return;
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Stun;
        }

    }
}
