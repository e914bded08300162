// Part of the plain stand-in for the Unity engine: plain rendering assets and components (materials, renderers, camera, particles, animator).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object { }
    public sealed class Sprite : Object { }

    public class Renderer : Component
    {
        [field: SerializeField] public Material sharedMaterial { get; set; }
        /// <summary>
        /// Gives the shared material itself, where Unity hands this renderer its own copy.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes any active enabled camera, ignoring tags, or creates one, while Unity wants the
        /// MainCamera tag and gives null if there is none.
        /// </summary>
        public static Camera main => EngineHost.AllComponents<Camera>().FirstOrDefault(c => c.isActiveAndEnabled) ?? new GameObject("Main Camera").AddComponent<Camera>();
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying => playing;
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<string, int> layers = new Dictionary<string, int>();

        T Get<T>(string name) => parameters.TryGetValue(name, out var v) && v is T t ? t : default;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => Get<int>(name);

        public int GetLayerIndex(string layerName)
        {
            if (!layers.TryGetValue(layerName, out var i)) layers[layerName] = i = layers.Count;
            return i;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
    }
}
