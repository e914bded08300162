/*
 * Carries one network ID across the network. On arrival, it resolves the ID to a character master
 * and checks that this side has authority over it and that it has a body. It then switches the
 * body's state machine named "Body" to FallStun. Serialize and Deserialize must write and read the
 * same single field in the same order. The parameterless constructor lets the networking layer
 * create an empty message for Deserialize to fill.
 */
using R2API.Networking.Interfaces;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace WispMod.Modules.Networking
{
    /// <summary>
    /// Sent when a landing hurts the Wisp hard enough: where its master has authority, the body's
    /// "Body" machine, where stuns go, enters FallStun with input off until FallStun's exit.
    /// </summary>
    internal class ServerForceFallStateNetworkRequest : INetMessage, ISerializableObject
    {
        /// <summary>
        /// Identifies the master's object, not the body's; OnReceived reaches the body through the
        /// master.
        /// </summary>
        private NetworkInstanceId netID;

        public ServerForceFallStateNetworkRequest()
        {
        }

        public ServerForceFallStateNetworkRequest(NetworkInstanceId netID)
        {
            this.netID = netID;
        }

        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);
        }

        public void OnReceived()
        {
            GameObject masterObject = Util.FindNetworkObject(netID);
            // If no object has this ID on this side, the message does nothing.
            if (!masterObject)
            {
                return;
            }
            CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
            // Only the side with effective authority over the master acts, so the state change is
            // made once, where that body's states are driven.
            if (!master || !master.hasEffectiveAuthority || !master.GetBodyObject())
            {
                return;
            }

            GameObject bodyObject = master.GetBodyObject();
            foreach (EntityStateMachine stateMachine in bodyObject.GetComponents<EntityStateMachine>())
            {
                if (stateMachine.customName == "Body")
                {
                    // Input is turned off only once a machine named Body is found.
                    master.GetBody().inputBank.enabled = false;
                    stateMachine.SetState(new SkillStates.Wisp.FallStun());
                    // Stops at the first machine named Body; if none has that name, nothing
                    // changes and input stays enabled.
                    break;
                }
            }
        }
    }
}
