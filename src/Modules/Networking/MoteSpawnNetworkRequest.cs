/*
 * Spawns a buff mote on the server at a client's request, then has clients build a local copy and
 * replay the placement animation. ClientMoteSpawnNetworkRequest runs on the server. It
 * instantiates the health or haste prefab, configures its MoteController and network-spawns it. It
 * then sends ServerMoteShadowNetworkRequest followed by ServerForceMotePlacementAnimNetworkRequest
 * to clients. The shadow request builds a mote whose MoteController is replaced by
 * MoteControllerShadow. The animation request sets the owner's Weapon state machine to
 * MotePlacementAnimState on peers without authority. Each message reads its fields in the order it
 * writes them.
 */
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.Modules.Survivors;

namespace WispMod.Modules.Networking
{
    internal class ClientMoteSpawnNetworkRequest : INetMessage, ISerializableObject
    {
        private NetworkInstanceId netID;
        private bool isHealthMote;
        private Vector3 position;
        /// <summary>
        /// Whole seconds added to the mote's buff duration; this value is copied into
        /// MoteController.secondsToAdd.
        /// </summary>
        private int backupAddition;
        private float motePlacementTime;

        public ClientMoteSpawnNetworkRequest()
        {
        }

        public ClientMoteSpawnNetworkRequest(NetworkInstanceId netID, bool isHealthMote, Vector3 position, int backupAddition, float motePlacementTime)
        {
            this.netID = netID;
            this.isHealthMote = isHealthMote;
            this.position = position;
            this.backupAddition = backupAddition;
            this.motePlacementTime = motePlacementTime;
        }

        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
            isHealthMote = reader.ReadBoolean();
            position = reader.ReadVector3();
            backupAddition = reader.ReadInt32();
            motePlacementTime = reader.ReadSingle();
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);
            writer.Write(isHealthMote);
            writer.Write(position);
            writer.Write(backupAddition);
            writer.Write(motePlacementTime);
        }

        public void OnReceived()
        {
            // Only the server spawns the mote; on a client this message is ignored.
            if (NetworkServer.active)
            {
                SpawnMote();
                // This is sent after SpawnMote, so clients receive the shadow request before the
                // animation request.
                new ServerForceMotePlacementAnimNetworkRequest(netID, motePlacementTime).Send(NetworkDestination.Clients);
            }
        }

        public void SpawnMote()
        {
            GameObject mote = Object.Instantiate(isHealthMote ? Assets.healthMotePrefab : Assets.hasteMotePrefab, position, Quaternion.identity);
            BuffWard buffWard = mote.GetComponent<BuffWard>();
            // The ward radius and MoteController's default search radius both come from
            // StaticValues.moteRadius.
            buffWard.Networkradius = StaticValues.moteRadius;
            MoteController moteController = mote.GetComponent<MoteController>();
            moteController.ishealthmote = isHealthMote;
            // Instantiate has already run MoteController.Awake, which cleared moteTypeSet. Setting
            // it here is what lets the controller's pulse loop start.
            moteController.moteTypeSet = true;
            moteController.secondsToAdd = backupAddition;
            moteController.netID = netID;
            // The mote is network-spawned only after all its fields are configured.
            NetworkServer.Spawn(mote);

            // Clients also get a separate, non-networked shadow mote at the same position, which
            // only spawns seeds.
            new ServerMoteShadowNetworkRequest(netID, isHealthMote, position).Send(NetworkDestination.Clients);
        }

    }

    /// <summary>
    /// Each receiver finds the owner's body and replays the placement animation for
    /// motePlacementTime seconds.
    /// </summary>
    internal class ServerForceMotePlacementAnimNetworkRequest : INetMessage, ISerializableObject
    {
        private NetworkInstanceId netID;
        private float motePlacementTime;

        public ServerForceMotePlacementAnimNetworkRequest()
        {
        }

        public ServerForceMotePlacementAnimNetworkRequest(NetworkInstanceId netID, float motePlacementTime)
        {
            this.netID = netID;
            this.motePlacementTime = motePlacementTime;
        }

        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
            motePlacementTime = reader.ReadSingle();
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);
            writer.Write(motePlacementTime);
        }

        public void OnReceived()
        {
            ForceMotePlacementAnimation();
        }

        public void ForceMotePlacementAnimation()
        {
            GameObject masterObject = Util.FindNetworkObject(netID);
            GameObject bodyObject = masterObject.GetComponent<CharacterMaster>().GetBodyObject();
            CharacterBody body = masterObject.GetComponent<CharacterMaster>().GetBody();
            // This step is skipped where the body has effective authority, and when the master has
            // no body.
            if (body && !body.hasEffectiveAuthority)
            {
                EntityStateMachine[] eSM = bodyObject.GetComponents<EntityStateMachine>();

                // If the component array is empty or its first entry is destroyed, a warning is
                // logged and the method returns.
                if (eSM.Length == 0 || !eSM[0])
                {
                    Debug.LogWarning("StateMachine search failed! Wrong object?");
                    return;
                }

                foreach (EntityStateMachine stateMachine in eSM)
                {
                    // Only the first state machine named Weapon is switched; the break leaves any
                    // later ones alone.
                    if (stateMachine.customName == "Weapon")
                    {
                        stateMachine.SetState(new SkillStates.Wisp.Motes.MotePlacementAnimState
                        {
                            moteAnimDuration = motePlacementTime
                        });
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a local mote whose controller places seeds but grants no buffs.
    /// </summary>
    internal class ServerMoteShadowNetworkRequest : INetMessage, ISerializableObject
    {
        private NetworkInstanceId netID;
        private bool isHealthMote;
        private Vector3 position;

        public ServerMoteShadowNetworkRequest()
        {
        }

        public ServerMoteShadowNetworkRequest(NetworkInstanceId netID, bool isHealthMote, Vector3 position)
        {
            this.netID = netID;
            this.isHealthMote = isHealthMote;
            this.position = position;
        }

        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
            isHealthMote = reader.ReadBoolean();
            position = reader.ReadVector3();
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);
            writer.Write(isHealthMote);
            writer.Write(position);
        }

        public void OnReceived()
        {
            GameObject masterObject = Util.FindNetworkObject(netID);
            CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
            CharacterBody body = master.GetBody();
            SpawnShadowMote();
        }

        private void SpawnShadowMote()
        {
            // This instance is never network-spawned, so it exists only on the receiving peer.
            GameObject mote = Object.Instantiate(isHealthMote ? Assets.healthMotePrefab : Assets.hasteMotePrefab, position, Quaternion.identity);
            BuffWard buffWard = mote.GetComponent<BuffWard>();
            buffWard.Networkradius = StaticValues.moteRadius;
            // The prefab's MoteController is swapped for MoteControllerShadow, so the
            // buff-granting logic does not run on this copy.
            Object.Destroy(mote.GetComponent<MoteController>());
            MoteControllerShadow moteController = mote.AddComponent<MoteControllerShadow>();
            moteController.ishealthmote = isHealthMote;
            // MoteControllerShadow.Awake clears moteTypeSet; setting it here starts its pulse
            // loop.
            moteController.moteTypeSet = true;
            moteController.netID = netID;
        }
    }
}
