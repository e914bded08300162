/*
 * Two messages for the Sol Gate equipment, each carrying only a master's network ID. The equipment
 * message ends any SolGateHandler already on the body and attaches a new one. It also gives the
 * new handler a fresh beam, which is network-spawned only when the receiver is the server. The
 * state message acts only on the peer with authority over the master, switching that body's Weapon
 * state machine to SolGateState.
 */
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace WispMod.Modules.Networking
{
    internal class ServerForceSolGateEquipmentNetworkRequest : INetMessage, ISerializableObject
    {
        private NetworkInstanceId netID;

        public ServerForceSolGateEquipmentNetworkRequest()
        {
        }

        public ServerForceSolGateEquipmentNetworkRequest(NetworkInstanceId netID)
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
            ForceSolGateEquipment();
        }

        public void ForceSolGateEquipment()
        {
            GameObject masterObject = Util.FindNetworkObject(netID);
            if (!masterObject)
            {
                Debug.Log("No masterobject!");
                return;
            }
            GameObject bodyObject = masterObject.GetComponent<CharacterMaster>().GetBodyObject();
            CharacterBody body = masterObject.GetComponent<CharacterMaster>().GetBody();
            // A master with no live body gets no handler.
            if (!body) return;
            Modules.Equipment.SolGate.SolGateHandler solGateHandler = bodyObject.GetComponent<Modules.Equipment.SolGate.SolGateHandler>();
            // Any handler already present has EndSolGate called before a new handler is added.
            if (solGateHandler != null)
            {
                solGateHandler.EndSolGate();
            }
            solGateHandler = body.gameObject.AddComponent<Modules.Equipment.SolGate.SolGateHandler>();
            // Every receiving peer creates a beam; only the server also network-spawns it, which
            // replicates it to clients.
            GameObject beam = Object.Instantiate(Assets.beam);
            if (NetworkServer.active)
            {
                NetworkServer.Spawn(beam);
            }
            solGateHandler.beam = beam;
            solGateHandler.charBody = body;
            solGateHandler.instance = solGateHandler;
        }
    }

    internal class ServerForceSolGateStateNetworkRequest : INetMessage, ISerializableObject
    {
        private NetworkInstanceId netID;

        public ServerForceSolGateStateNetworkRequest()
        {
        }

        public ServerForceSolGateStateNetworkRequest(NetworkInstanceId netID)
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
            ForceSolGateState();
        }

        public void ForceSolGateState()
        {
            GameObject masterObject = Util.FindNetworkObject(netID);
            if (!masterObject)
            {
                Debug.Log("Specified GameObject not found! Fix your shit Nimbus 7.");
                return;
            }
            CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
            if (!master)
            {
                Debug.Log("charMaster failed to locate");
                return;
            }

            // Only the peer with effective authority changes the state; others stop here.
            if (!master.hasEffectiveAuthority)
                return;

            GameObject bodyObject = master.GetBodyObject();
            EntityStateMachine[] eSM = bodyObject.GetComponents<EntityStateMachine>();
            // A destroyed first state machine is taken as a wrong object, so a warning is logged
            // and the method returns.
            if (!eSM[0])
            {
                Debug.LogWarning("StateMachine search failed! Wrong object?");
                return;
            }
            foreach (EntityStateMachine stateMachine in eSM)
            {
                // The first machine named Weapon gets a new SolGateState; the break skips any
                // later ones.
                if (stateMachine.customName == "Weapon")
                {
                    stateMachine.SetState(new SkillStates.Wisp.SolGateState());
                    break;
                }
            }
        }
    }
}
