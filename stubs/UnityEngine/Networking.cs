// Part of the plain stand-in for the Unity engine: UnityEngine.Networking (UNET); this process is host, server and local client at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    [Serializable]
    public struct NetworkInstanceId
    {
        [SerializeField] readonly uint m_Value;
        public NetworkInstanceId(uint value) { m_Value = value; }
        public uint Value => m_Value;
        public static NetworkInstanceId Invalid => new NetworkInstanceId(uint.MaxValue);
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value == b.m_Value;
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value != b.m_Value;
        public override bool Equals(object obj) => obj is NetworkInstanceId o && o.m_Value == m_Value;
        public override int GetHashCode() => (int)m_Value;
        public override string ToString() => m_Value.ToString();
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        public NetworkInstanceId netId { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkInstanceId netId { get { var id = GetComponentInParent<NetworkIdentity>(); return id ? id.netId : default; } }
    }

    public static class NetworkServer
    {
        static uint nextId = 1;
        static readonly Dictionary<NetworkInstanceId, NetworkIdentity> spawned = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        public static bool active { get; set; }

        /// <summary>
        /// Adds a NetworkIdentity when one is missing and ignores active, while UNET logs an error
        /// and spawns nothing when the object has no NetworkIdentity or the server is not active.
        /// </summary>
        public static void Spawn(GameObject obj)
        {
            if (!obj) return;
            var id = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
            if (id.netId.Value == 0) id.netId = new NetworkInstanceId(nextId++);
            spawned[id.netId] = id;
        }
        /// <summary>
        /// Destroys only locally and leaves the spawned entry, which FindLocalObject then maps to
        /// null, while UNET also destroys the object on every client.
        /// </summary>
        public static void Destroy(GameObject obj) => Object.Destroy(obj);
        public static GameObject FindLocalObject(NetworkInstanceId netId) => spawned.TryGetValue(netId, out var id) && id ? id.gameObject : null;
    }

    /// <summary>Writes the values as bytes, for a NetworkReader to read back.</summary>
    public class NetworkWriter
    {
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter w;
        public NetworkWriter() { w = new BinaryWriter(ms, new UTF8Encoding(false)); }
        public byte[] ToArray() { w.Flush(); return ms.ToArray(); }

        public void Write(NetworkInstanceId value) => w.Write(value.Value);
        public void Write(bool value) => w.Write(value);
        public void Write(int value) => w.Write(value);
        public void Write(float value) => w.Write(value);
        public void Write(double value) => w.Write(value);
        public void Write(Vector3 v) { w.Write(v.x); w.Write(v.y); w.Write(v.z); }
    }

    public class NetworkReader
    {
        readonly BinaryReader r;
        public NetworkReader(byte[] buffer) { r = new BinaryReader(new MemoryStream(buffer), new UTF8Encoding(false)); }

        public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(r.ReadUInt32());
        public bool ReadBoolean() => r.ReadBoolean();
        public int ReadInt32() => r.ReadInt32();
        public float ReadSingle() => r.ReadSingle();
        public double ReadDouble() => r.ReadDouble();
        public Vector3 ReadVector3() => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
    }
}
