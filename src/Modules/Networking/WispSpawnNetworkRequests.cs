/*
 * Two network messages that act only where a server is running. The spawn message summons a
 * player-team clone from the Will-o-wisp master prefab in front of the sending master's body, sets
 * its direction, owner id and speed, and records it in a plugin-wide dictionary. The destroy
 * message looks up that entry, kills the clone's body, removes its master from the network, and
 * drops the entry. Keys are the numeric value of the summoner's master network id written as a
 * string, so each summoner has at most one clone on record.
 */
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.SkillStates.Wisp.WillOWisp;

namespace WispMod.Modules.Networking
{
    class ClientWispDestroyNetworkRequest : INetMessage, ISerializableObject
    {
        NetworkInstanceId netID;

        public ClientWispDestroyNetworkRequest()
        {
        }

        public ClientWispDestroyNetworkRequest(NetworkInstanceId netID)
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
            // On a machine without an active server the message is received but has no effect.
            if (NetworkServer.active)
            {
                DestroyWispCloneMaster(netID);
            }
        }

        public void DestroyWispCloneMaster(NetworkInstanceId instance)
        {
            // The key format must match the one used when spawning: for example, an id whose Value
            // is 42 is stored under "42".
            if (WispPlugin.summonCharacterMaster.ContainsKey(instance.Value.ToString()))
            {
                // Unity's bool check skips an entry whose master was already destroyed, and the
                // entry is removed either way.
                if (WispPlugin.summonCharacterMaster[instance.Value.ToString()])
                {
                    if (WispPlugin.summonCharacterMaster[instance.Value.ToString()].GetBodyObject())
                    {
                        // The body is killed before the master object is destroyed on the network.
                        WispPlugin.summonCharacterMaster[instance.Value.ToString()].TrueKill();
                    }
                    if (WispPlugin.summonCharacterMaster[instance.Value.ToString()].gameObject)
                    {
                        NetworkServer.Destroy(WispPlugin.summonCharacterMaster[instance.Value.ToString()].gameObject);
                    }
                }

                WispPlugin.summonCharacterMaster.Remove(instance.Value.ToString());
            }
        }
    }

    class ClientWispSpawnNetworkRequest : INetMessage, ISerializableObject
    {
        NetworkInstanceId netID;
        Vector3 direction;
        /// <summary>
        /// Sent as a double and cast to float when it is handed to the clone's controller.
        /// </summary>
        double moveSpeedStat;

        public ClientWispSpawnNetworkRequest()
        {
        }

        public ClientWispSpawnNetworkRequest(NetworkInstanceId netID, Vector3 direction, double moveSpeedStat)
        {
            this.netID = netID;
            this.direction = direction;
            this.moveSpeedStat = moveSpeedStat;
        }

        public void Deserialize(NetworkReader reader)
        {
            netID = reader.ReadNetworkId();
            direction = reader.ReadVector3();
            moveSpeedStat = reader.ReadDouble();
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(netID);

            writer.Write(direction);

            writer.Write(moveSpeedStat);
        }

        public void OnReceived()
        {
            if (NetworkServer.active)
            {
                SpawnWispClone();
            }
        }

        public void SpawnWispClone()
        {
            if (NetworkServer.active)
            {
                GameObject masterObject = Util.FindNetworkObject(netID);
                // netID names the summoner's master, and its current body supplies the spawn
                // position.
                CharacterMaster charMaster = masterObject.GetComponent<CharacterMaster>();
                CharacterBody body = charMaster.GetBody();

                MasterSummon masterSummon = new MasterSummon();
                masterSummon.masterPrefab = Survivors.Wisp.willOWispPrefab;
                masterSummon.ignoreTeamMemberLimit = true;
                masterSummon.teamIndexOverride = TeamIndex.Player;
                masterSummon.summonerBodyObject = masterObject;
                // This places the clone 2 units ahead of the summoner's feet along its facing. A
                // body at the origin facing +Z gives (0, 0, 2).
                masterSummon.position = body.footPosition + (body.transform.forward * 2);
                masterSummon.rotation = Quaternion.LookRotation(direction);

                if (masterSummon != null)
                {
                    CharacterMaster cloneMaster = masterSummon.Perform();
                    // Under the game's armor formula, which lets through 100 / (100 + armor) of
                    // each hit, 1,000,000 armor lets through about 0.01%. Huge regen and mass are
                    // added on top.
                    cloneMaster.bodyInstanceObject.GetComponent<CharacterBody>().baseArmor = 1000000f;
                    cloneMaster.bodyInstanceObject.GetComponent<CharacterBody>().baseRegen = 1000000f;
                    cloneMaster.bodyInstanceObject.GetComponent<Rigidbody>().mass = 1000000f;
                    // These values go on the controller attached to the master object, not to the
                    // body.
                    cloneMaster.gameObject.GetComponent<WillOWispController>().moveDir = direction;
                    cloneMaster.gameObject.GetComponent<WillOWispController>().objID = netID;
                    cloneMaster.gameObject.GetComponent<WillOWispController>().speedScaling = (float)moveSpeedStat;

                    // Dictionary.Add throws on a duplicate key, so any earlier clone for this
                    // summoner is killed and removed before the new one is stored.
                    if (WispPlugin.summonCharacterMaster.ContainsKey(netID.Value.ToString()))
                    {
                        DestroyWispCloneMaster(netID);
                    }

                    WispPlugin.summonCharacterMaster.Add(netID.Value.ToString(), cloneMaster);
                }
            }
        }

        public void DestroyWispCloneMaster(NetworkInstanceId instance)
        {
            if (WispPlugin.summonCharacterMaster.ContainsKey(instance.Value.ToString()))
            {
                if (WispPlugin.summonCharacterMaster[instance.Value.ToString()])
                {
                    if (WispPlugin.summonCharacterMaster[instance.Value.ToString()].GetBodyObject())
                    {
                        WispPlugin.summonCharacterMaster[instance.Value.ToString()].TrueKill();
                    }
                    if (WispPlugin.summonCharacterMaster[instance.Value.ToString()].gameObject)
                    {
                        NetworkServer.Destroy(WispPlugin.summonCharacterMaster[instance.Value.ToString()].gameObject);
                    }
                }

                WispPlugin.summonCharacterMaster.Remove(instance.Value.ToString());
            }
        }
    }
}
