// Part of the plain stand-in for the Unity engine: Time, Random, Debug and SerializeField.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeDouble;
        static float _fixedDeltaTime = 1f / 60f;
        public static float fixedDeltaTime { get => _fixedDeltaTime; set => _fixedDeltaTime = value; }
        /// <summary>
        /// Always the fixed step, where Unity gives the length of the last frame.
        /// </summary>
        public static float deltaTime => _fixedDeltaTime;
        public static float time => (float)timeDouble;
        internal static void Advance() { timeDouble += _fixedDeltaTime; }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run repeats the same sequence, while Unity starts from an
        /// arbitrary seed.
        /// </summary>
        static System.Random rng = new System.Random(0);
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static float value => (float)rng.NextDouble();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => minInclusive < maxExclusive ? rng.Next(minInclusive, maxExclusive) : minInclusive > maxExclusive ? rng.Next(maxExclusive + 1, minInclusive + 1) : minInclusive;
        public static Vector3 insideUnitSphere { get { Vector3 v; do v = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f); while (v.sqrMagnitude > 1f); return v; } }
        public static Vector3 onUnitSphere { get { Vector3 v; do v = insideUnitSphere; while (v.sqrMagnitude < 1e-6f); return v.normalized; } }
    }

    public static class Debug
    {
        static void Write(string level, object message) => Console.Error.WriteLine("[Unity " + level + "] " + message);
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
