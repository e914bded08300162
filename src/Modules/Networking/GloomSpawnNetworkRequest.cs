/*
 * Attaches a GloomController, carrying a scepter flag, to the body of the master named by a
 * network ID. OnReceived has no NetworkServer.active check, so every peer that receives the
 * message runs it. Serialize and Deserialize must keep the same field order: the ID first, then
 * the flag.
 */
using EntityStates;
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.SkillStates.Wisp.Gloom;


namespace WispMod.Modules.Networking
{
    internal class GloomSpawnNetworkRequest : INetMessage, ISerializableObject
    {
        private NetworkInstanceId netID;
        private bool isScepter;

        public GloomSpawnNetworkRequest()
        {
        }

        public GloomSpawnNetworkRequest(NetworkInstanceId networkID, bool isScepter)
        {
            this.netID = networkID;
            this.isScepter = isScepter;
        }


        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
            isScepter = reader.ReadBoolean();
        }

        public void OnReceived()
        {
            GameObject masterObject = Util.FindNetworkObject(netID);
            CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
            CharacterBody body = master.GetBody();
            GameObject charObj = body ? body.gameObject : null;
            // When the master has no body, nothing happens.
            if (body)
            {
                if (charObj)
                {
                    GloomController gloomController = charObj.GetComponent<GloomController>();
                    // An existing controller is left untouched. A repeated message therefore
                    // neither adds a second controller nor changes isScepter on the one already
                    // there.
                    if (!gloomController)
                    {
                        gloomController = charObj.AddComponent<GloomController>();
                        gloomController.isScepter = isScepter;
                    }
                }
            }
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);
            writer.Write(isScepter);
        }
    }
}
