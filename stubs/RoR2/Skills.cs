// Part of the plain stand-in for the game (RoR2): skills, skill families and skill slots.
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using UnityEngine;

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public string skillName;
        public string skillNameToken;
        public string skillDescriptionToken;
        public string[] keywordTokens = new string[0];
        public string activationStateMachineName = "Weapon";
        public SerializableEntityStateType activationState;
        public InterruptPriority interruptPriority = InterruptPriority.Any;
        public float baseRechargeInterval = 1f;
        public int baseMaxStock = 1;
        public int rechargeStock = 1;
        public int requiredStock = 1;
        public int stockToConsume = 1;
        public bool fullRestockOnAssign = true;
        public bool mustKeyPress;

        public virtual bool IsReady(GenericSkill skillSlot) => skillSlot.stock >= requiredStock;

        public virtual bool CanExecute(GenericSkill skillSlot) =>
            IsReady(skillSlot) && skillSlot.stateMachine && !skillSlot.stateMachine.HasPendingState() && skillSlot.stateMachine.CanInterruptState(interruptPriority);

        public virtual void OnExecute(GenericSkill skillSlot)
        {
            EntityState state = EntityStateCatalog.InstantiateState(activationState);
            skillSlot.stateMachine.SetInterruptState(state, interruptPriority);
            skillSlot.stock -= stockToConsume;
        }
    }

    public class SkillFamily : ScriptableObject
    {
        [Serializable]
        public struct Variant
        {
            public SkillDef skillDef;
            public UnlockableDef unlockableDef;
        }

        public Variant[] variants = new Variant[0];
        public uint defaultVariantIndex;
        public SkillDef defaultSkillDef => variants.Length > defaultVariantIndex ? variants[defaultVariantIndex].skillDef : null;
    }

    public static class SkillCatalog
    {
        internal static readonly List<SkillDef> skillDefs = new List<SkillDef>();
        internal static readonly List<SkillFamily> skillFamilies = new List<SkillFamily>();
        public static IEnumerable<SkillDef> allSkillDefs => skillDefs;
    }
}

namespace RoR2
{
    using RoR2.Skills;

    public class GenericSkill : MonoBehaviour
    {
        public enum SkillOverridePriority { Loadout = 1, Upgrade, Replacement, Contextual }

        public SkillFamily _skillFamily;
        public string skillName;
        public SkillDef baseSkill;
        public int stock;
        public float rechargeStopwatch;
        private SkillDef current;
        private readonly List<(object source, SkillDef def, SkillOverridePriority priority)> overrides = new List<(object, SkillDef, SkillOverridePriority)>();

        public SkillFamily skillFamily => _skillFamily;
        public SkillDef skillDef => current;
        public SkillDef defaultSkillDef => _skillFamily ? _skillFamily.defaultSkillDef : null;
        /// <summary>
        /// Only the def's base stock counts, unlike the game, which also adds extra stock that the
        /// body gets from items.
        /// </summary>
        public int maxStock => current ? current.baseMaxStock : 0;
        public EntityStateMachine stateMachine => current ? EntityStateMachine.FindByCustomName(gameObject, current.activationStateMachineName) : null;

        public void Awake()
        {
            if (!baseSkill) baseSkill = defaultSkillDef;
            Refresh();
            stock = maxStock;
        }

        public void SetBaseSkill(SkillDef def) { baseSkill = def; Refresh(); }

        public void SetSkillOverride(object source, SkillDef skillDef, SkillOverridePriority priority)
        {
            if (overrides.Any(o => o.source == source && o.def == skillDef && o.priority == priority)) return;
            overrides.Add((source, skillDef, priority));
            Refresh();
        }

        public void UnsetSkillOverride(object source, SkillDef skillDef, SkillOverridePriority priority)
        {
            if (overrides.RemoveAll(o => o.source == source && o.def == skillDef && o.priority == priority) > 0) Refresh();
        }

        private void Refresh()
        {
            SkillDef next = overrides.Count > 0 ? overrides.OrderBy(o => o.priority).Last().def : baseSkill;
            if (next == current) return;
            current = next;
            stock = current && current.fullRestockOnAssign ? maxStock : Mathf.Min(stock, maxStock);
            rechargeStopwatch = 0f;
        }

        public void FixedUpdate()
        {
            if (!current || stock >= maxStock || current.rechargeStock <= 0) return;
            rechargeStopwatch += Time.fixedDeltaTime;
            // The def's base interval is used as it is, unlike the game, which scales it by the
            // body's cooldown reduction.
            if (rechargeStopwatch >= current.baseRechargeInterval)
            {
                rechargeStopwatch = 0f;
                stock = Mathf.Min(stock + current.rechargeStock, maxStock);
            }
        }

        public void AddOneStock() => stock = Mathf.Min(stock + 1, maxStock);

        public bool ExecuteIfReady()
        {
            if (!current || !current.CanExecute(this)) return false;
            current.OnExecute(this);
            return true;
        }
    }

    public class SkillLocator : MonoBehaviour
    {
        [Serializable]
        public struct PassiveSkill
        {
            public bool enabled;
            public string skillNameToken;
            public string skillDescriptionToken;
        }

        public GenericSkill primary, secondary, utility, special;
        public PassiveSkill passiveSkill;

        public GenericSkill GetSkill(SkillSlot slot) =>
            slot == SkillSlot.Primary ? primary : slot == SkillSlot.Secondary ? secondary : slot == SkillSlot.Utility ? utility : slot == SkillSlot.Special ? special : null;
    }
}
