/*
 * Performs a pull on the server at a client's request. It finds enemies in a cone set by the sent
 * origin and direction. Each one then gets a damage event whose force points toward the caster and
 * that stuns for one second. SearchForTarget fills trackingTargets, which PullTargets then reads,
 * so the search must run first. Only the master ID, origin and direction travel over the network;
 * bodyObj, search and trackingTargets are server-side working state.
 */
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.SkillStates.Wisp.Pull;

namespace WispMod.Modules.Networking
{
    internal class PerformPullNetworkRequest : INetMessage, ISerializableObject
    {
        private NetworkInstanceId netID;
        private Vector3 origin;
        private Vector3 direction;



        private GameObject bodyObj;
        private BullseyeSearch search;
        private List<HurtBox> trackingTargets;

        public PerformPullNetworkRequest()
        {
        }

        public PerformPullNetworkRequest(NetworkInstanceId netID, Vector3 origin, Vector3 direction)
        {
            this.netID = netID;
            this.origin = origin;
            this.direction = direction;
        }

        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
            origin = reader.ReadVector3();
            direction = reader.ReadVector3();
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);
            writer.Write(origin);
            writer.Write(direction);
        }

        public void OnReceived()
        {
            if (NetworkServer.active)
            {
                search = new BullseyeSearch();
                GameObject masterObject = Util.FindNetworkObject(netID);
                CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
                CharacterBody body = master.GetBody();
                // Without a live body there is nothing to pull toward, so the request ends here.
                if (!body) return;
                bodyObj = body.gameObject;
                // A GravitatePickupComponent is added to the caster's body on each pull, with its
                // bodyObj set to that body.
                GravitatePickupComponent gravitate = bodyObj.AddComponent<GravitatePickupComponent>();
                gravitate.bodyObj = bodyObj;
                SearchForTarget(body);
                PullTargets(body);
            }
        }

        private void PullTargets(CharacterBody charBody)
        {
            // With no targets, nothing is damaged.
            if (trackingTargets.Count > 0)
            {
                foreach (HurtBox singletarget in trackingTargets)
                {
                    HealthComponent healthComponent = singletarget.healthComponent;
                    DamageInfo damageInfo = new DamageInfo();
                    // The force is the unit vector from target to caster, scaled by
                    // pullForceMultiplier. For example, a target 10 units straight below the
                    // caster gets (0,1,0) times that multiplier.
                    damageInfo.force = (charBody.transform.position - healthComponent.transform.position).normalized * StaticValues.pullForceMultiplier;
                    damageInfo.damageType = DamageType.Stun1s;
                    damageInfo.attacker = bodyObj;
                    damageInfo.inflictor = bodyObj;
                    damageInfo.position = singletarget.healthComponent.transform.position;
                    damageInfo.crit = false;
                    damageInfo.rejected = false;
                    damageInfo.canRejectForce = false;
                    healthComponent.TakeDamage(damageInfo);
                }
            }
        }

        private void SearchForTarget(CharacterBody charBody)
        {
            // The mask selects teams that the caster's team can hit.
            search.teamMaskFilter = TeamMask.GetUnprotectedTeams(charBody.teamComponent.teamIndex);
            search.filterByLoS = true;
            search.searchOrigin = origin;
            search.searchDirection = direction;
            // Results are sorted nearest first. They are limited to pullMaxRange and to
            // pullMaxTrackingAngle around the sent direction, and line of sight is required.
            search.sortMode = BullseyeSearch.SortMode.Distance;
            search.maxDistanceFilter = StaticValues.pullMaxRange;
            search.maxAngleFilter = StaticValues.pullMaxTrackingAngle;
            search.RefreshCandidates();
            // The caster is removed from the results so it never pulls itself.
            search.FilterOutGameObject(charBody.gameObject);
            trackingTargets = search.GetResults().ToList();
        }
    }
}
