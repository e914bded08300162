// Part of the plain stand-in for the Unity engine: plain rendering assets and components (materials, renderers, camera, lights, particles, animator, audio).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum LightProbeUsage { Off, BlendProbes, UseProxyVolume = 4, CustomProvided }
}

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
        static readonly Dictionary<int, string> ids = new Dictionary<int, string>();
        internal Shader() { }
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!byName.TryGetValue(name, out var s) || !s) byName[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name) { int id = StableHash(name); ids[id] = name; return id; }
        internal static string IdName(int id) => ids.TryGetValue(id, out var n) ? n : "#" + id;
        internal static int StableHash(string s) { unchecked { int h = (int)2166136261; foreach (char c in s) h = (h ^ c) * 16777619; return h; } }
        public int renderQueue => 2000;
        public bool isSupported => true;
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalColor(string name, Color value) { }
        public static void SetGlobalTexture(string name, Texture value) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;
        public bool enableInstancing { get; set; }
        public string[] shaderKeywords { get => keywords.ToArray(); set { keywords.Clear(); if (value != null) keywords.UnionWith(value); } }
        public bool HasProperty(string name) => props.ContainsKey(name);
        public bool HasProperty(int id) => HasProperty(Shader.IdName(id));
        T Get<T>(string n, T def) => props.TryGetValue(n, out var v) && v is T t ? t : def;
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetColor(int id, Color value) => SetColor(Shader.IdName(id), value);
        public Color GetColor(string name) => Get(name, props.ContainsKey(name) ? default : Color.white);
        public Color GetColor(int id) => GetColor(Shader.IdName(id));
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Shader.IdName(id), value);
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => GetFloat(Shader.IdName(id));
        public void SetInt(string name, int value) => props[name] = (float)value;
        public void SetInt(int id, int value) => SetInt(Shader.IdName(id), value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int id) => GetInt(Shader.IdName(id));
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public void SetVector(int id, Vector4 value) => SetVector(Shader.IdName(id), value);
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public Vector4 GetVector(int id) => GetVector(Shader.IdName(id));
        public void SetTexture(string name, Texture value) => props[name] = value;
        public void SetTexture(int id, Texture value) => SetTexture(Shader.IdName(id), value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int id) => GetTexture(Shader.IdName(id));
        public void SetTextureOffset(string name, Vector2 value) { }
        public void SetTextureScale(string name, Vector2 value) { }
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader; renderQueue = mat.renderQueue;
            foreach (var kv in mat.props) props[kv.Key] = kv.Value;
            keywords.UnionWith(mat.keywords);
        }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBAHalf = 17, RGBAFloat = 20, DXT1 = 10, DXT5 = 12 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
        public TextureFormat format { get; } = TextureFormat.RGBA32;
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "black" };
        public void SetPixel(int x, int y, Color color) { }
        public Color GetPixel(int x, int y) => Color.white;
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public bool LoadImage(byte[] data) => true;
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType = SpriteMeshType.Tight) => Create(texture, rect, pivot, pixelsPerUnit);
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int vertexCount => vertices.Length;
        public Bounds bounds { get; set; }
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
    public sealed class AnimationClip : Object { public float length { get; set; } = 1f; public float frameRate { get; set; } = 60f; }
    public sealed class Avatar : Object { }
    public sealed class Font : Object { }

    public class Renderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        [field: SerializeField] public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        [field: SerializeField] public bool receiveShadows { get; set; } = true;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public bool forceRenderingOff { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public void GetPropertyBlock(MaterialPropertyBlock properties) { }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetFloat(int id, float value) => props[Shader.IdName(id)] = value;
        public float GetFloat(string name) => props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetColor(int id, Color value) => props[Shader.IdName(id)] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public void Clear() => props.Clear();
        public bool isEmpty => props.Count == 0;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }
        [field: SerializeField] public Transform rootBone { get; set; }
        [SerializeField] Transform[] m_Bones = new Transform[0];
        public Transform[] bones { get => m_Bones; set => m_Bones = value; }
        public bool updateWhenOffscreen { get; set; }
    }
    public class MeshFilter : Component
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }
    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_Positions = new List<Vector3>();
        public int positionCount { get => m_Positions.Count; set { while (m_Positions.Count < value) m_Positions.Add(Vector3.zero); if (m_Positions.Count > value) m_Positions.RemoveRange(value, m_Positions.Count - value); } }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { positionCount = positions.Length; for (int i = 0; i < positions.Length; i++) m_Positions[i] = positions[i]; }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Count); m_Positions.CopyTo(0, positions, 0, n); return n; }
        [field: SerializeField] public float startWidth { get; set; } = 1f;
        [field: SerializeField] public float endWidth { get; set; } = 1f;
        [field: SerializeField] public float widthMultiplier { get; set; } = 1f;
        [field: SerializeField] public Color startColor { get; set; } = Color.white;
        [field: SerializeField] public Color endColor { get; set; } = Color.white;
        [field: SerializeField] public bool useWorldSpace { get; set; } = true;
        [field: SerializeField] public bool loop { get; set; }
    }
    public class TrailRenderer : Renderer
    {
        [field: SerializeField] public float time { get; set; } = 5f;
        [field: SerializeField] public float startWidth { get; set; } = 1f;
        [field: SerializeField] public float endWidth { get; set; } = 1f;
        [field: SerializeField] public float widthMultiplier { get; set; } = 1f;
        [field: SerializeField] public Color startColor { get; set; } = Color.white;
        [field: SerializeField] public Color endColor { get; set; } = Color.white;
        [field: SerializeField] public bool emitting { get; set; } = true;
        [field: SerializeField] public bool autodestruct { get; set; }
        public int positionCount => 0;
        public void Clear() { }
    }
    public class ParticleSystemRenderer : Renderer
    {
        [field: SerializeField] public Mesh mesh { get; set; }
        [field: SerializeField] public Material trailMaterial { get; set; }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour
    {
        [field: SerializeField] public LightType type { get; set; } = LightType.Point;
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public float intensity { get; set; } = 1f;
        [field: SerializeField] public float range { get; set; } = 10f;
        [field: SerializeField] public float spotAngle { get; set; } = 30f;
        [field: SerializeField] public LightShadows shadows { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var c = EngineHost.AllComponents<Camera>().FirstOrDefault(x => x.enabled && x.gameObject.activeInHierarchy && x.CompareTag("MainCamera"));
                if (c) return c;
                var go = new GameObject("Main Camera") { tag = "MainCamera" };
                return go.AddComponent<Camera>();
            }
        }
        public static Camera current => main;
        public static Camera[] allCameras => EngineHost.AllComponents<Camera>().Where(x => x.enabled && x.gameObject.activeInHierarchy).ToArray();
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        [field: SerializeField] public float nearClipPlane { get; set; } = 0.3f;
        [field: SerializeField] public float farClipPlane { get; set; } = 1000f;
        [field: SerializeField] public bool orthographic { get; set; }
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
        [field: SerializeField] public int cullingMask { get; set; } = -1;
        [field: SerializeField] public float depth { get; set; }
        public float aspect { get; set; } = 16f / 9f;
        public int pixelWidth => 1920;
        public int pixelHeight => 1080;
        public Vector3 velocity => Vector3.zero;
        public Vector3 WorldToScreenPoint(Vector3 p) { var l = transform.InverseTransformPoint(p); return new Vector3(pixelWidth / 2f + l.x, pixelHeight / 2f + l.y, l.z); }
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, transform.forward);
        public Ray ViewportPointToRay(Vector3 p) => new Ray(transform.position, transform.forward);
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.TransformPoint(new Vector3(p.x - pixelWidth / 2f, p.y - pixelHeight / 2f, p.z));
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }

    public class ParticleSystem : Component
    {
        [SerializeField] internal float m_Duration = 5f, m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_SimulationSpeed = 1f, m_StartDelay;
        [SerializeField] internal bool m_Loop = true, m_PlayOnAwake = true, m_Emission = true;
        [SerializeField] internal int m_MaxParticles = 1000;
        [SerializeField] internal Color m_StartColor = Color.white;
        [SerializeField] internal ParticleSystemSimulationSpace m_SimulationSpace;
        [SerializeField] internal ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;
        bool playing, paused;
        int count;

        public bool isPlaying => playing && !paused;
        public bool isStopped => !playing && !paused;
        public bool isPaused => paused;
        public bool isEmitting => playing && !paused;
        public bool IsAlive(bool withChildren = true) => playing;
        public int particleCount => count;
        public float time { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }
        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { p.playing = true; p.paused = false; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var p in Systems(withChildren)) { p.playing = false; p.paused = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.count = 0; } }
        public void Pause(bool withChildren = true) { foreach (var p in Systems(withChildren)) if (p.playing) p.paused = true; }
        public void Clear(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.count = 0; }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true) { }
        public void Emit(int count) => this.count += count;
        public void Emit(EmitParams emitParams, int count) => this.count += count;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public struct EmitParams { public Vector3 position { get; set; } public Vector3 velocity { get; set; } public float startSize { get; set; } public float startLifetime { get; set; } public Color32 startColor { get; set; } }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public bool playOnAwake { get => ps.m_PlayOnAwake; set => ps.m_PlayOnAwake = value; }
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value.constant; }
            public float startLifetimeMultiplier { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.m_StartSpeed; set => ps.m_StartSpeed = value.constant; }
            public float startSpeedMultiplier { get => ps.m_StartSpeed; set => ps.m_StartSpeed = value; }
            public MinMaxCurve startSize { get => ps.m_StartSize; set => ps.m_StartSize = value.constant; }
            public float startSizeMultiplier { get => ps.m_StartSize; set => ps.m_StartSize = value; }
            public MinMaxCurve startDelay { get => ps.m_StartDelay; set => ps.m_StartDelay = value.constant; }
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value.color; }
            public float simulationSpeed { get => ps.m_SimulationSpeed; set => ps.m_SimulationSpeed = value; }
            public int maxParticles { get => ps.m_MaxParticles; set => ps.m_MaxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.m_SimulationSpace; set => ps.m_SimulationSpace = value; }
            public ParticleSystemScalingMode scalingMode { get => ps.m_ScalingMode; set => ps.m_ScalingMode = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_Emission; set => ps.m_Emission = value; }
            public MinMaxCurve rateOverTime { get; set; }
            public float rateOverTimeMultiplier { get; set; }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get; set; }
            public float radius { get; set; }
        }
        [Serializable]
        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
            public float Evaluate(float time) => constant;
        }
        [Serializable]
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public MinMaxGradient(Color color) { this.color = color; colorMin = colorMax = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        internal int nameHash;
        internal float time;
        public int fullPathHash => nameHash;
        public int shortNameHash => nameHash;
        public float normalizedTime => time;
        public float length => 1f;
        public float speed => 1f;
        public bool loop => false;
        public bool IsName(string name) => Animator.StringToHash(name) == nameHash;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        readonly Dictionary<int, string> states = new Dictionary<int, string>();
        readonly Dictionary<int, float> stateTimes = new Dictionary<int, float>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        [field: SerializeField] public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        [field: SerializeField] public Avatar avatar { get; set; }
        [field: SerializeField] public bool applyRootMotion { get; set; }
        [field: SerializeField] public AnimatorCullingMode cullingMode { get; set; }
        [field: SerializeField] public AnimatorUpdateMode updateMode { get; set; }
        public float speed { get; set; } = 1f;
        public bool isInitialized => true;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        public int layerCount => Math.Max(1, layers.Count);

        public static int StringToHash(string name) => Shader.StableHash(name);
        T Get<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => SetFloat(id, value);
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => parameters[id] = true;
        public void ResetTrigger(string name) => parameters[StringToHash(name)] = false;
        public void ResetTrigger(int id) => parameters[id] = false;
        public bool IsParameterControlledByCurve(string name) => false;

        public int GetLayerIndex(string layerName)
        {
            if (!layers.TryGetValue(layerName, out var i)) layers[layerName] = i = layers.Count;
            return i;
        }
        public string GetLayerName(int layerIndex) => layers.FirstOrDefault(kv => kv.Value == layerIndex).Key;
        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1f : 0f;
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { int l = Math.Max(0, layer); states[l] = stateName; stateTimes[l] = float.IsInfinity(normalizedTime) ? 0f : normalizedTime; }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play("#" + stateNameHash, layer, normalizedTime);
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => Play(stateName, layer, 0f);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f) => Play(stateName, layer, 0f);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f) => Play(stateName, layer, 0f);
        public void Rebind() { }
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var n = GetCurrentStateName(layerIndex);
            return new AnimatorStateInfo { nameHash = n == null ? 0 : StringToHash(n), time = stateTimes.TryGetValue(layerIndex, out var t) ? t : 0f };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;

        // stand-in extra: the last state played on a layer (null when none)
        public string GetCurrentStateName(int layer) => states.TryGetValue(Math.Max(0, layer), out var s) ? s : null;
    }

    public enum HumanBodyBones { Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand }

    public sealed class AudioClip : Object { public float length { get; set; } }
    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool playOnAwake { get; set; } = true;
        [field: SerializeField] public float spatialBlend { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}
