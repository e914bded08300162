/*
 * Places a timed gloom field on the body it is added to, and removes gloom auras from bodies that
 * no longer carry a gloom buff. GloomController creates a networked effect object that follows its
 * own body every frame. On the server it periodically applies a timed debuff to nearby Monster
 * team members and a lifesteal buff (the scepter variant when isScepter is set) to nearby Player
 * team members. When the field's lifetime runs out it removes the effect and itself.
 * GloomEffectController keeps an aura object on a body while that body holds any of the three
 * gloom buffs.
 */
using EntityStates;
using R2API.Networking.Interfaces;
using RoR2;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.Modules;
using WispMod.Modules.Networking;
using WispMod.Modules.Survivors;
using WispMod.SkillStates.Wisp;

namespace WispMod.SkillStates.Wisp.Gloom
{
    public class GloomController : MonoBehaviour
    {
        public CharacterBody charBody;
        public GameObject gloomEffect;
        public float stopwatch;
        public float gloomRefreshTimer;
        public bool isScepter;

        /// <summary>
        /// Resets both timers, caches the body and creates the effect. Only the server spawns the
        /// effect on the network, so clients receive it through replication.
        /// </summary>
        public void Awake()
        {
            stopwatch = 0;
            gloomRefreshTimer = 0;
            charBody = gameObject.GetComponent<CharacterBody>();
            gloomEffect = UnityEngine.Object.Instantiate(Assets.gloomEffectPrefab);
            if (NetworkServer.active)
            {
                NetworkServer.Spawn(gloomEffect);
            }
            AkSoundEngine.PostEvent(1495767406, gameObject); //looping gloom noise
        }

        /// <summary>
        /// This parameterless method is separate from Object.Destroy. The server first unspawns the
        /// networked effect, then the local copy is destroyed if it still exists. Removing this
        /// component stops the FixedUpdate ticks.
        /// </summary>
        public void Destroy()
        {
            if (NetworkServer.active)
            {
                NetworkServer.Destroy(gloomEffect);
            }
            if (gloomEffect) { Destroy(gloomEffect); }
            Destroy(this);
        }

        public void Update()
        {
            // Runs every rendered frame, so the effect tracks the body smoothly between physics
            // steps.
            gloomEffect.transform.position = gameObject.transform.position;
        }

        public void FixedUpdate()
        {
            // The stopwatch is never reset and measures the field's whole lifetime. The refresh
            // timer restarts after each buff pass.
            stopwatch += Time.fixedDeltaTime;
            gloomRefreshTimer += Time.fixedDeltaTime;
            // For example, with a refresh interval of 1 and a fixed step of 0.02, buffs are
            // reapplied every 50 ticks.
            if (gloomRefreshTimer >= StaticValues.gloomBuffRefreshTimer) 
            {
                // Buffs are applied only on the server, but the timer also resets on clients so
                // all peers tick alike.
                if (NetworkServer.active) 
                {
                    BuffTeam(TeamComponent.GetTeamMembers(TeamIndex.Monster), 256f, gameObject.transform.position, Buffs.gloomDebuff, StaticValues.gloomDebuffDuration);
                    BuffTeam(TeamComponent.GetTeamMembers(TeamIndex.Player), 256f, gameObject.transform.position, isScepter ? Buffs.gloomScepterLifestealBuff : Buffs.gloomLifestealBuff, StaticValues.gloomDebuffDuration); //16squared
                }
                // Setting the timer to zero drops any overshoot past the interval, so passes drift
                // slightly later rather than catching up.
                gloomRefreshTimer = 0;
            }
            if (stopwatch >= StaticValues.gloomFieldDuration) 
            {
                Destroy();
                AkSoundEngine.PostEvent(3854215730, gameObject);
            }
        }

        /// <summary>
        /// Walks every member of the given team and compares squared distance with radiusSqr, which
        /// avoids a square root. Members without a body are skipped. AddTimedBuff gives each body
        /// in range the buff for debuffDuration.
        /// </summary>
        private void BuffTeam(IEnumerable<TeamComponent> recipients, float radiusSqr, Vector3 currentPosition, BuffDef buffDef, float debuffDuration)
        {
            if (NetworkServer.active)
            {
                foreach (TeamComponent teamMember in recipients)
                {
                    if ((teamMember.transform.position - currentPosition).sqrMagnitude <= radiusSqr)
                    {
                        CharacterBody tempBuffedBody = teamMember.body;
                        if (tempBuffedBody)
                        {
                            tempBuffedBody.AddTimedBuff(buffDef, debuffDuration);
                        }
                    }
                }
            }
        }
    }

    internal class GloomEffectController : MonoBehaviour
    {
        public CharacterBody charbody;
        private GameObject effectObj;

        public void Start()
        {
            charbody = this.gameObject.GetComponent<CharacterBody>();
            // The aura is not parented to the body, so Update has to move it each frame.
            effectObj = UnityEngine.Object.Instantiate(Assets.gloomAuraPrefab, base.transform.position, Quaternion.identity);
        }

        public void Update()
        {
            if (effectObj) 
            {
                effectObj.transform.position = base.transform.position;
            }
        }

        public void FixedUpdate()
        {
            if (charbody) 
            { 
                // The aura stays while any one of the three gloom buffs remains. Once none is
                // left, both the aura and this component are removed.
                if (!charbody.HasBuff(Buffs.gloomDebuff) && !charbody.HasBuff(Buffs.gloomLifestealBuff) && !charbody.HasBuff(Buffs.gloomScepterLifestealBuff)) 
                {
                    Destroy(effectObj);
                    Destroy(this);
                }
            }
            if (!charbody)
            {
                Destroy(effectObj);
            }
        }

        /// <summary>
        /// Removes the aura whenever the component goes away, including when the whole object is
        /// destroyed.
        /// </summary>
        public void OnDestroy()
        {
            Destroy(effectObj);
        }
    }
}
