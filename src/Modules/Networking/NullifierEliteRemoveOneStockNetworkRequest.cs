/*
 * Decrements the static mote counter WispController.currentnumberofmotes. This happens only on the
 * peer with effective authority over the master named by the network ID; other peers ignore the
 * message. The ID is the only payload.
 */
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.Modules.Survivors;

namespace WispMod.Modules.Networking
{
    internal class NullifierEliteRemoveOneStockNetworkRequest : INetMessage, ISerializableObject
    {
        private NetworkInstanceId netID;

        public NullifierEliteRemoveOneStockNetworkRequest()
        {
        }

        public NullifierEliteRemoveOneStockNetworkRequest(NetworkInstanceId networkID)
        {
            this.netID = networkID;
        }

        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
        }

        public void OnReceived()
        {
            GameObject masterObject = Util.FindNetworkObject(netID);
            CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
            if (master)
            {
                // Each authoritative receipt lowers the counter by exactly one, so a count of 3
                // becomes 2.
                if (master.hasEffectiveAuthority)
                {
                    RemoveStock();
                }
            }
        }

        public void RemoveStock()
        {

            WispController.currentnumberofmotes--;
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);
        }
    }
}
