/*
 * A network message carrying a character master's network id and a position. On receipt it finds
 * the master's body, and only on the machine with effective authority over that body does it store
 * the position in plugin-wide static fields and flag it as recently updated.
 */
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.Modules.Survivors;

namespace WispMod.Modules.Networking
{
    class ServerWispChildPositionNetworkRequest : INetMessage, ISerializableObject
    {
        NetworkInstanceId netID;
        Vector3 clientWispLocation;

        public ServerWispChildPositionNetworkRequest()
        {
        }

        public ServerWispChildPositionNetworkRequest(NetworkInstanceId netID, Vector3 clientWispLocation)
        {
            this.netID = netID;
            this.clientWispLocation = clientWispLocation;
        }

        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
            // The read order has to match the write order in Serialize: the id first, then the
            // vector.
            clientWispLocation = reader.ReadVector3();
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);

            writer.Write(clientWispLocation);
        }

        public void OnReceived()
        {
            GameObject masterObject = Util.FindNetworkObject(netID);
            CharacterMaster charMaster = masterObject.GetComponent<CharacterMaster>();
            CharacterBody body = charMaster.GetBody();

            if (body)
            {
                // Receivers without authority over the body ignore the message, so only the owning
                // machine's shared fields change.
                if (body.hasEffectiveAuthority)
                {
                    WispPlugin.clientWispLocation = clientWispLocation;
                    // Raising this flag tells readers of clientWispLocation that a fresh value has
                    // arrived.
                    WispPlugin.clientWispUpdatedRecently = true;
                }
            }
        }
    }
}
