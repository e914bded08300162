using EntityStates;

namespace WispMod.SkillStates.Wisp.Motes
{
    /// <summary>
    /// Plays the mote placement animation on peers other than the one placing it, then returns to
    /// the main state.
    /// </summary>
    internal class MotePlacementAnimState : BaseSkillState
    {
        public float moteAnimDuration;

        public override void OnEnter()
        {
            base.OnEnter();
            PlayAnimation("FullBody, Override", "PlaceMote", "ShootGun.playbackRate", moteAnimDuration);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.fixedAge >= moteAnimDuration)
            {
                this.outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
