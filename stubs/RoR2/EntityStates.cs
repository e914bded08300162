// Part of the plain stand-in for the game's entity states (EntityStates) and their state machines.
using System;
using System.Collections.Generic;
using System.Linq;
using RoR2;
using UnityEngine;

namespace EntityStates
{
    public enum InterruptPriority { Any, Skill, PrioritySkill, Stun = 4 }

    [Serializable]
    public struct SerializableEntityStateType
    {
        public Type stateType;
        public SerializableEntityStateType(Type stateType) { this.stateType = stateType; }
    }

    public class EntityState
    {
        public EntityStateMachine outer;
        public float fixedAge;
        public float age;
        public GameObject gameObject => outer ? outer.gameObject : null;
        public Transform transform => outer.transform;
        /// <summary>
        /// Always true in this stub, so every state acts as the authority. In the game this depends
        /// on whether this client has authority over the object.
        /// </summary>
        public bool isAuthority => true;
        public CharacterBody characterBody => gameObject.GetComponent<CharacterBody>();
        public InputBankTest inputBank => gameObject.GetComponent<InputBankTest>();
        public SkillLocator skillLocator => gameObject.GetComponent<SkillLocator>();
        public CharacterMotor characterMotor => gameObject.GetComponent<CharacterMotor>();
        public CharacterDirection characterDirection => gameObject.GetComponent<CharacterDirection>();
        public ModelLocator modelLocator => gameObject.GetComponent<ModelLocator>();
        public TeamComponent teamComponent => gameObject.GetComponent<TeamComponent>();

        public virtual void OnEnter() { }
        public virtual void OnExit() { }
        public virtual void FixedUpdate() => fixedAge += Time.fixedDeltaTime;
        public virtual void Update() => age += Time.deltaTime;
        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        protected static void Destroy(UnityEngine.Object obj) => UnityEngine.Object.Destroy(obj);
        protected Transform GetModelTransform() => modelLocator ? modelLocator.modelTransform : null;
        protected Animator GetModelAnimator() { Transform model = GetModelTransform(); return model ? model.GetComponent<Animator>() : null; }
        protected Ray GetAimRay() => inputBank ? inputBank.GetAimRay() : new Ray(transform.position, transform.forward);
        protected TeamIndex GetTeam() => TeamComponent.GetObjectTeam(gameObject);

        protected void PlayAnimation(string layerName, string animationStateName) => Play(layerName, animationStateName);
        protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration)
        {
            Animator animator = GetModelAnimator();
            if (animator && duration > 0f) animator.SetFloat(playbackRateParam, 1f / duration);
            Play(layerName, animationStateName);
        }
        /// <summary>
        /// In this stub crossfadeDuration is ignored and the state starts at once through
        /// PlayAnimation. The game's version blends into the state over that time.
        /// </summary>
        protected void PlayCrossfade(string layerName, string animationStateName, string playbackRateParam, float duration, float crossfadeDuration) =>
            PlayAnimation(layerName, animationStateName, playbackRateParam, duration);

        private void Play(string layerName, string animationStateName)
        {
            Animator animator = GetModelAnimator();
            if (animator) animator.Play(animationStateName, animator.GetLayerIndex(layerName));
        }
    }

    public class BaseState : EntityState
    {
        protected float damageStat, attackSpeedStat = 1f, moveSpeedStat;

        public override void OnEnter()
        {
            CharacterBody body = characterBody;
            if (!body) return;
            damageStat = body.damage;
            attackSpeedStat = body.attackSpeed;
            moveSpeedStat = body.moveSpeed;
        }

        protected bool RollCrit() => characterBody && characterBody.RollCrit();
        /// <summary>Camera recoil: there is no camera to kick.</summary>
        protected void AddRecoil(float verticalMin, float verticalMax, float horizontalMin, float horizontalMax) { }
    }

    public class BaseSkillState : BaseState
    {
    }

    public class Idle : EntityState { }

    /// <summary>The body's main state: as in the game, held buttons execute their skills and the equipment each fixed step.</summary>
    public class GenericCharacterMain : BaseState
    {
        /// <summary>
        /// This stub only fires skills and the equipment from the input bank. The game's main state
        /// also drives movement, jumping, sprinting and aim from the same inputs.
        /// </summary>
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            InputBankTest input = inputBank;
            SkillLocator skills = skillLocator;
            if (!input || !input.enabled || !skills) return;
            Execute(skills.primary, input.skill1);
            Execute(skills.secondary, input.skill2);
            Execute(skills.utility, input.skill3);
            Execute(skills.special, input.skill4);
            if (input.activateEquipment.justPressed && characterBody.equipmentSlot) characterBody.equipmentSlot.ExecuteIfReady();
        }

        private static void Execute(GenericSkill skill, InputBankTest.ButtonState button)
        {
            if (skill && skill.skillDef && (skill.skillDef.mustKeyPress ? button.justPressed : button.down)) skill.ExecuteIfReady();
        }
    }
}

namespace RoR2
{
    using EntityStates;

    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType initialStateType = new SerializableEntityStateType(typeof(Idle));
        public SerializableEntityStateType mainStateType = new SerializableEntityStateType(typeof(Idle));
        public EntityState state { get; private set; }
        public EntityState nextState { get; private set; }

        public static EntityStateMachine FindByCustomName(GameObject gameObject, string customName) =>
            gameObject.GetComponents<EntityStateMachine>().FirstOrDefault(m => m.customName == customName);

        public void Start() { if (state == null) SetState(EntityStateCatalog.InstantiateState(initialStateType)); }

        public void SetState(EntityState newState)
        {
            nextState = null;
            newState.outer = this;
            state?.OnExit();
            state = newState;
            state.OnEnter();
        }

        public void SetNextState(EntityState newNextState) { newNextState.outer = this; nextState = newNextState; }
        public void SetNextStateToMain() => SetNextState(EntityStateCatalog.InstantiateState(mainStateType));
        public bool HasPendingState() => nextState != null;
        public bool IsInMainState() => state != null && state.GetType() == mainStateType.stateType;
        public bool CanInterruptState(InterruptPriority priority) => (nextState ?? state) == null || (nextState ?? state).GetMinimumInterruptPriority() <= priority;

        public bool SetInterruptState(EntityState newNextState, InterruptPriority priority)
        {
            if (!CanInterruptState(priority)) return false;
            SetNextState(newNextState);
            return true;
        }

        public void FixedUpdate()
        {
            if (nextState != null) SetState(nextState);
            state?.FixedUpdate();
        }

        public void Update() => state?.Update();
        public void OnDestroy() => state?.OnExit();
    }
}

namespace EntityStates.Commando.CommandoWeapon
{
    public class FirePistol2 : BaseState
    {
        public static GameObject hitEffectPrefab => LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/HitsparkCommando");
        public static GameObject muzzleEffectPrefab => LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/MuzzleflashCommando");
    }

    public class FireBarrage : BaseState
    {
        public static GameObject hitEffectPrefab => LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/HitsparkCommandoBarrage");
    }
}

namespace EntityStates.Huntress
{
    public class ArrowRain : BaseState
    {
        public static GameObject areaIndicatorPrefab => LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/HuntressArrowRainIndicator");
    }
}

namespace RoR2
{
    public static class EntityStateCatalog
    {
        internal static readonly List<Type> stateTypes = new List<Type>();
        public static IReadOnlyList<Type> allStateTypes => stateTypes;
        /// <summary>
        /// This stub only runs the type's parameterless constructor. The game's catalog also
        /// applies the field values configured for that state type.
        /// </summary>
        public static EntityStates.EntityState InstantiateState(EntityStates.SerializableEntityStateType type) =>
            (EntityStates.EntityState)Activator.CreateInstance(type.stateType);
    }
}
