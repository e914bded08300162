/*
 * Defines two network messages that each carry a character master's network id. On receipt, each
 * looks up that master, then its current body, then the WispController on the body, and either
 * starts or stops the beam effect. Nothing happens when the body or the controller is missing.
 */
using R2API.Networking.Interfaces;
using UnityEngine.Networking;
using RoR2;
using UnityEngine;
using WispMod.Modules.Survivors;

namespace WispMod.Modules.Networking.Nukor
{
    class NukorEffectOnNetworkRequest : INetMessage, ISerializableObject
    {
        NetworkInstanceId netID;

        /// <summary>
        /// The empty constructor lets the receiving side create the message before Deserialize
        /// fills in netID.
        /// </summary>
        public NukorEffectOnNetworkRequest()
        {
        }

        public NukorEffectOnNetworkRequest(NetworkInstanceId netID)
        {
            this.netID = netID;
        }

        /// <summary>
        /// Has to read the same fields in the same order that Serialize writes them.
        /// </summary>
        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
        }

        public void OnReceived()
        {
            // Only the body and the controller are checked for null; the lookup and the master
            // component are used as found.
            GameObject masterObject = Util.FindNetworkObject(netID);
            CharacterMaster charMaster = masterObject.GetComponent<CharacterMaster>();
            CharacterBody body = charMaster.GetBody();
            GameObject bodyObject = body ? body.gameObject : null;

            if (bodyObject)
            {
                WispController controller = bodyObject.GetComponent<WispController>();

                if (controller)
                {
                    controller.PlayNukorBeam();
                }
            }
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);
        }
    }

    /// <summary>
    /// Mirrors the message above, but calls StopNukorBeam instead.
    /// </summary>
    class NukorEffectOffNetworkRequest : INetMessage, ISerializableObject
    {
        NetworkInstanceId netID;

        public NukorEffectOffNetworkRequest()
        {
        }

        public NukorEffectOffNetworkRequest(NetworkInstanceId netID)
        {
            this.netID = netID;
        }

        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
        }

        public void OnReceived()
        {
            GameObject masterObject = Util.FindNetworkObject(netID);
            CharacterMaster charMaster = masterObject.GetComponent<CharacterMaster>();
            CharacterBody body = charMaster.GetBody();
            GameObject bodyObject = body ? body.gameObject : null;

            if (bodyObject)
            {
                WispController controller = bodyObject.GetComponent<WispController>();

                if (controller)
                {
                    controller.StopNukorBeam();
                }
            }
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);
        }
    }
}
