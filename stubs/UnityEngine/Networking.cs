// Part of the plain stand-in for the Unity engine: UnityEngine.Networking (UNET); this process is host, server and local client at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine.Networking
{
    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        [SerializeField] readonly uint m_Value;
        public NetworkInstanceId(uint value) { m_Value = value; }
        public uint Value => m_Value;
        public bool IsEmpty() => m_Value == 0;
        public static NetworkInstanceId Invalid => new NetworkInstanceId(uint.MaxValue);
        internal static NetworkInstanceId Zero => new NetworkInstanceId(0);
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value == b.m_Value;
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value != b.m_Value;
        public bool Equals(NetworkInstanceId o) => m_Value == o.m_Value;
        public override bool Equals(object obj) => obj is NetworkInstanceId o && o.m_Value == m_Value;
        public override int GetHashCode() => (int)m_Value;
        public override string ToString() => m_Value.ToString();
    }

    [Serializable]
    public struct NetworkSceneId : IEquatable<NetworkSceneId>
    {
        [SerializeField] uint m_Value;
        public NetworkSceneId(uint value) { m_Value = value; }
        public uint Value => m_Value;
        public bool IsEmpty() => m_Value == 0;
        public bool Equals(NetworkSceneId o) => m_Value == o.m_Value;
        public override bool Equals(object obj) => obj is NetworkSceneId o && Equals(o);
        public override int GetHashCode() => (int)m_Value;
        public override string ToString() => m_Value.ToString();
    }

    [Serializable]
    public struct NetworkHash128 : IEquatable<NetworkHash128>
    {
        public ulong hi, lo;
        public void Reset() { hi = lo = 0; }
        public bool IsValid() => hi != 0 || lo != 0;
        public static NetworkHash128 Parse(string text)
        {
            text = (text ?? "").PadLeft(32, '0');
            return new NetworkHash128 { hi = Convert.ToUInt64(text.Substring(0, 16), 16), lo = Convert.ToUInt64(text.Substring(16, 16), 16) };
        }
        public bool Equals(NetworkHash128 o) => hi == o.hi && lo == o.lo;
        public override bool Equals(object obj) => obj is NetworkHash128 o && Equals(o);
        public override int GetHashCode() => hi.GetHashCode() ^ lo.GetHashCode();
        public static bool operator ==(NetworkHash128 a, NetworkHash128 b) => a.Equals(b);
        public static bool operator !=(NetworkHash128 a, NetworkHash128 b) => !a.Equals(b);
        public override string ToString() => hi.ToString("x16") + lo.ToString("x16");
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        [SerializeField] NetworkHash128 m_AssetId;
        [SerializeField] bool m_ServerOnly, m_LocalPlayerAuthority;
        public NetworkInstanceId netId { get; internal set; }
        public NetworkSceneId sceneId => default;
        public NetworkHash128 assetId { get => m_AssetId; set => m_AssetId = value; }
        public bool serverOnly { get => m_ServerOnly; set => m_ServerOnly = value; }
        public bool localPlayerAuthority { get => m_LocalPlayerAuthority; set => m_LocalPlayerAuthority = value; }
        public bool isServer => NetworkServer.active;
        public bool isClient => true;
        public bool hasAuthority => true;
        // stand-in extra setter: the host marks its local player
        public bool isLocalPlayer { get; set; }
        public short playerControllerId => 0;
        public NetworkConnection connectionToClient => NetworkServer.localConnection;
        public NetworkConnection connectionToServer => NetworkServer.localConnection;
        public NetworkConnection clientAuthorityOwner => NetworkServer.localConnection;
        public bool AssignClientAuthority(NetworkConnection conn) => true;
        public bool RemoveClientAuthority(NetworkConnection conn) => true;
        public void RebuildObservers(bool initialize) { }
        public static Action<NetworkIdentity> clientAuthorityCallback;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        uint m_SyncVarDirtyBits;
        NetworkIdentity m_MyView;
        public NetworkIdentity netIdentity => m_MyView ? m_MyView : (m_MyView = GetComponent<NetworkIdentity>() ?? GetComponentInParent<NetworkIdentity>());
        public NetworkInstanceId netId => netIdentity ? netIdentity.netId : NetworkInstanceId.Zero;
        public bool isServer => NetworkServer.active;
        public bool isClient => true;
        public bool hasAuthority => true;
        public bool isLocalPlayer => netIdentity && netIdentity.isLocalPlayer;
        public bool localPlayerAuthority => netIdentity && netIdentity.localPlayerAuthority;
        public short playerControllerId => 0;
        public NetworkConnection connectionToClient => NetworkServer.localConnection;
        public NetworkConnection connectionToServer => NetworkServer.localConnection;
        protected uint syncVarDirtyBits => m_SyncVarDirtyBits;
        protected bool syncVarHookGuard { get; set; }
        public void SetDirtyBit(uint dirtyBit) => m_SyncVarDirtyBits |= dirtyBit;
        public void ClearAllDirtyBits() => m_SyncVarDirtyBits = 0;
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit) { if (!EqualityComparer<T>.Default.Equals(value, fieldValue)) SetDirtyBit(dirtyBit); fieldValue = value; }
        protected void SetSyncVarGameObject(GameObject newGameObject, ref GameObject gameObjectField, uint dirtyBit, ref NetworkInstanceId netIdField)
        {
            var id = newGameObject && newGameObject.GetComponent<NetworkIdentity>() ? newGameObject.GetComponent<NetworkIdentity>().netId : NetworkInstanceId.Zero;
            if (id != netIdField || !ReferenceEquals(newGameObject, gameObjectField)) SetDirtyBit(dirtyBit);
            gameObjectField = newGameObject; netIdField = id;
        }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
        public virtual void PreStartClient() { }
        public virtual void OnNetworkDestroy() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }
        public virtual bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize) => false;
        public virtual void OnSetLocalVisibility(bool vis) { }
        public virtual bool OnCheckObserver(NetworkConnection conn) => true;
        public virtual int GetNetworkChannel() => 0;
        public virtual float GetNetworkSendInterval() => 0.1f;
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName) { }
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName) { }
        protected void SendTargetRPCInternal(NetworkConnection conn, NetworkWriter writer, int channelId, string rpcName) { }
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);
    }

    public class NetworkConnection
    {
        public int connectionId;
        public string address = "localhost";
        public bool isReady = true;
        public bool isConnected => true;
        public HashSet<NetworkInstanceId> clientOwnedObjects { get; } = new HashSet<NetworkInstanceId>();
        public virtual bool Send(short msgType, MessageBase msg) => true;
        public virtual bool SendByChannel(short msgType, MessageBase msg, int channelId) => true;
        public virtual void Disconnect() { }
        public override string ToString() => $"connectionId: {connectionId} address: {address}";
    }

    public static class NetworkServer
    {
        static uint nextId = 1;
        static readonly Dictionary<NetworkInstanceId, NetworkIdentity> spawned = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        internal static readonly NetworkConnection localConnection = new NetworkConnection();
        public static bool active { get; set; }
        public static bool localClientActive => active;
        public static List<NetworkConnection> connections => new List<NetworkConnection> { localConnection };
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects { get { Prune(); return spawned; } }
        static void Prune() { foreach (var k in spawned.Where(kv => !kv.Value).Select(kv => kv.Key).ToList()) spawned.Remove(k); }

        public static void Spawn(GameObject obj)
        {
            if (!obj) return;
            var id = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
            bool fresh = id.netId.IsEmpty() || !spawned.ContainsKey(id.netId);
            if (id.netId.IsEmpty()) id.netId = new NetworkInstanceId(nextId++);
            spawned[id.netId] = id;
            if (!fresh) return;
            foreach (var nb in obj.GetComponents<NetworkBehaviour>()) { nb.OnStartServer(); nb.OnStartClient(); nb.OnStartAuthority(); }
        }
        public static void Spawn(GameObject obj, NetworkHash128 assetId) => Spawn(obj);
        public static bool SpawnWithClientAuthority(GameObject obj, GameObject player) { Spawn(obj); return true; }
        public static bool SpawnWithClientAuthority(GameObject obj, NetworkConnection conn) { Spawn(obj); return true; }
        public static bool SpawnWithClientAuthority(GameObject obj, NetworkHash128 assetId, NetworkConnection conn) { Spawn(obj); return true; }
        public static void Destroy(GameObject obj) { if (obj) { foreach (var nb in obj.GetComponents<NetworkBehaviour>()) nb.OnNetworkDestroy(); Object.Destroy(obj); } }
        public static void UnSpawn(GameObject obj) { var id = obj ? obj.GetComponent<NetworkIdentity>() : null; if (id) spawned.Remove(id.netId); }
        public static GameObject FindLocalObject(NetworkInstanceId netId) => spawned.TryGetValue(netId, out var id) && id ? id.gameObject : null;
        public static bool SendToAll(short msgType, MessageBase msg) => true;
        public static bool SendToClient(int connectionId, short msgType, MessageBase msg) => true;
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId) { Spawn(player); return true; }
    }

    public static class ClientScene
    {
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects => NetworkServer.objects;
        public static GameObject FindLocalObject(NetworkInstanceId netId) => NetworkServer.FindLocalObject(netId);
        public static bool ready => true;
        public static NetworkConnection readyConnection => NetworkServer.localConnection;
        public static void RegisterPrefab(GameObject prefab) { }
        public static void RegisterPrefab(GameObject prefab, NetworkHash128 newAssetId) { }
    }

    public class NetworkClient
    {
        static bool? _active;
        public static bool active { get => _active ?? NetworkServer.active; set => _active = value; }
        public static List<NetworkClient> allClients => new List<NetworkClient>();
        public NetworkConnection connection => NetworkServer.localConnection;
        public bool isConnected => true;
        public bool Send(short msgType, MessageBase msg) => true;
    }

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader) { }
        public virtual void Serialize(NetworkWriter writer) { }
    }

    public class NetworkWriter
    {
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter w;
        public NetworkWriter() { w = new BinaryWriter(ms, new UTF8Encoding(false)); }
        public NetworkWriter(byte[] buffer) : this() { }
        public short Position => (short)ms.Position;
        public void SeekZero() { ms.Position = 0; ms.SetLength(0); }
        public byte[] ToArray() { w.Flush(); return ms.ToArray(); }
        public byte[] AsArray() => ToArray();
        public void StartMessage(short msgType) { SeekZero(); }
        public void FinishMessage() { }

        public void Write(NetworkInstanceId value) => w.Write(value.Value);
        public void Write(NetworkSceneId value) => w.Write(value.Value);
        public void Write(NetworkHash128 value) { w.Write(value.hi); w.Write(value.lo); }
        public void Write(bool value) => w.Write(value);
        public void Write(byte value) => w.Write(value);
        public void Write(sbyte value) => w.Write(value);
        public void Write(char value) => w.Write((ushort)value);
        public void Write(short value) => w.Write(value);
        public void Write(ushort value) => w.Write(value);
        public void Write(int value) => w.Write(value);
        public void Write(uint value) => w.Write(value);
        public void Write(long value) => w.Write(value);
        public void Write(ulong value) => w.Write(value);
        public void Write(float value) => w.Write(value);
        public void Write(double value) => w.Write(value);
        public void Write(decimal value) => w.Write(value);
        public void Write(string value) => w.Write(value ?? "");
        public void Write(byte[] buffer, int count) => w.Write(buffer, 0, count);
        public void Write(byte[] buffer, int offset, int count) => w.Write(buffer, offset, count);
        public void WriteBytesAndSize(byte[] buffer, int count) { if (buffer == null || count == 0) { w.Write((ushort)0); return; } w.Write((ushort)count); w.Write(buffer, 0, count); }
        public void WriteBytesFull(byte[] buffer) { if (buffer == null) { w.Write((ushort)0); return; } w.Write((ushort)buffer.Length); w.Write(buffer); }
        public void WritePackedUInt32(uint value) => WritePackedUInt64(value);
        public void WritePackedUInt64(ulong value) { do { byte b = (byte)(value & 0x7F); value >>= 7; if (value != 0) b |= 0x80; w.Write(b); } while (value != 0); }
        public void Write(Vector2 v) { w.Write(v.x); w.Write(v.y); }
        public void Write(Vector3 v) { w.Write(v.x); w.Write(v.y); w.Write(v.z); }
        public void Write(Vector4 v) { w.Write(v.x); w.Write(v.y); w.Write(v.z); w.Write(v.w); }
        public void Write(Quaternion q) { w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
        public void Write(Color c) { w.Write(c.r); w.Write(c.g); w.Write(c.b); w.Write(c.a); }
        public void Write(Color32 c) { w.Write(c.r); w.Write(c.g); w.Write(c.b); w.Write(c.a); }
        public void Write(Rect r) { w.Write(r.x); w.Write(r.y); w.Write(r.width); w.Write(r.height); }
        public void Write(Ray r) { Write(r.origin); Write(r.direction); }
        public void Write(GameObject value) { var id = value ? value.GetComponent<NetworkIdentity>() : null; Write(id ? id.netId : NetworkInstanceId.Zero); }
        public void Write(NetworkIdentity value) => Write(value ? value.netId : NetworkInstanceId.Zero);
        public void Write(Transform value) => Write(value ? value.gameObject : null);
        public void Write(MessageBase msg) => msg.Serialize(this);
    }

    public class NetworkReader
    {
        readonly MemoryStream ms;
        readonly BinaryReader r;
        public NetworkReader() : this(new byte[0]) { }
        public NetworkReader(byte[] buffer) { ms = new MemoryStream(buffer ?? new byte[0], false); r = new BinaryReader(ms, new UTF8Encoding(false)); }
        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }
        public uint Position => (uint)ms.Position;
        public int Length => (int)ms.Length;
        public void SeekZero() => ms.Position = 0;

        public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(r.ReadUInt32());
        public NetworkSceneId ReadSceneId() => new NetworkSceneId(r.ReadUInt32());
        public NetworkHash128 ReadNetworkHash128() => new NetworkHash128 { hi = r.ReadUInt64(), lo = r.ReadUInt64() };
        public bool ReadBoolean() => r.ReadBoolean();
        public byte ReadByte() => r.ReadByte();
        public sbyte ReadSByte() => r.ReadSByte();
        public char ReadChar() => (char)r.ReadUInt16();
        public short ReadInt16() => r.ReadInt16();
        public ushort ReadUInt16() => r.ReadUInt16();
        public int ReadInt32() => r.ReadInt32();
        public uint ReadUInt32() => r.ReadUInt32();
        public long ReadInt64() => r.ReadInt64();
        public ulong ReadUInt64() => r.ReadUInt64();
        public float ReadSingle() => r.ReadSingle();
        public double ReadDouble() => r.ReadDouble();
        public decimal ReadDecimal() => r.ReadDecimal();
        public string ReadString() => r.ReadString();
        public byte[] ReadBytes(int count) => r.ReadBytes(count);
        public byte[] ReadBytesAndSize() { ushort n = r.ReadUInt16(); return n == 0 ? new byte[0] : r.ReadBytes(n); }
        public uint ReadPackedUInt32() => (uint)ReadPackedUInt64();
        public ulong ReadPackedUInt64() { ulong v = 0; int shift = 0; byte b; do { b = r.ReadByte(); v |= (ulong)(b & 0x7F) << shift; shift += 7; } while ((b & 0x80) != 0); return v; }
        public Vector2 ReadVector2() => new Vector2(r.ReadSingle(), r.ReadSingle());
        public Vector3 ReadVector3() => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        public Vector4 ReadVector4() => new Vector4(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        public Quaternion ReadQuaternion() => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        public Color ReadColor() => new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        public Color32 ReadColor32() => new Color32(r.ReadByte(), r.ReadByte(), r.ReadByte(), r.ReadByte());
        public Rect ReadRect() => new Rect(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        public Ray ReadRay() => new Ray(ReadVector3(), ReadVector3());
        public GameObject ReadGameObject() => ClientScene.FindLocalObject(ReadNetworkId());
        public NetworkIdentity ReadNetworkIdentity() { var go = ReadGameObject(); return go ? go.GetComponent<NetworkIdentity>() : null; }
        public Transform ReadTransform() { var go = ReadGameObject(); return go ? go.transform : null; }
        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new() { var m = new TMsg(); m.Deserialize(this); return m; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { public string hook; }
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { public int channel; }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { public int channel; }
    [AttributeUsage(AttributeTargets.Method)] public class TargetRpcAttribute : Attribute { public int channel; }
    [AttributeUsage(AttributeTargets.Event)] public class SyncEventAttribute : Attribute { public int channel; }
    [AttributeUsage(AttributeTargets.Method)] public class ServerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class NetworkSettingsAttribute : Attribute { public int channel; public float sendInterval = 0.1f; }
    public static class Channels { public const int DefaultReliable = 0, DefaultUnreliable = 1; }
    public enum QosType { Reliable, Unreliable, ReliableSequenced, UnreliableSequenced, AllCostDelivery, StateUpdate }
}
