/*
 * Carries a character master's network ID from a client to the server. The server looks up that
 * master's summoned body and broadcasts the body's world position to all clients in a
 * ServerWispChildPositionNetworkRequest.
 */
using R2API.Networking;
using R2API.Networking.Interfaces;
using UnityEngine;
using UnityEngine.Networking;

namespace WispMod.Modules.Networking
{
    internal class ClientWispChildPositionNetworkRequest : INetMessage, ISerializableObject
    {
        private NetworkInstanceId netID;

        public ClientWispChildPositionNetworkRequest()
        {
        }

        public ClientWispChildPositionNetworkRequest(NetworkInstanceId netID)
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
            // Only the server answers; a client that receives this message does nothing.
            if (NetworkServer.active)
            {
                FindAndReturnMiniWispPosition();
            }
        }

        private void FindAndReturnMiniWispPosition()
        {
            // The lookup key is the ID's numeric value as text, so ID 42 becomes key "42". A
            // master with no live body sends nothing.
            if (WispPlugin.summonCharacterMaster[netID.Value.ToString()].GetBody())
            {
                new ServerWispChildPositionNetworkRequest(netID, WispPlugin.summonCharacterMaster[netID.Value.ToString()].GetBody().gameObject.transform.position).Send(NetworkDestination.Clients);
            }
        }
    }
}
