using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using RoR2;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using WispMod;

namespace WispMod.Tests
{
    /// <summary>
    /// Each test runs in its own load context, so the game, the loader and the plug-in start fresh
    /// every time, as in a new game session.
    /// </summary>
    public static class Game
    {
        private class FreshContext : AssemblyLoadContext
        {
            private static readonly string folder = Path.GetDirectoryName(typeof(Game).Assembly.Location);
            public FreshContext() : base("fresh", isCollectible: true) { }
            protected override Assembly Load(AssemblyName name) =>
                name.Name is "WispMod" or "Stubs" or "WispMod.Tests" ? LoadFromAssemblyPath(Path.Combine(folder, name.Name + ".dll")) : null;
        }

        /// <summary>Outside a fresh context, runs the calling test again inside one and returns true.</summary>
        public static bool Isolate(object test, [CallerMemberName] string method = null)
        {
            if (AssemblyLoadContext.GetLoadContext(typeof(Game).Assembly).Name == "fresh") return false;
            Type type = new FreshContext().LoadFromAssemblyPath(typeof(Game).Assembly.Location).GetType(test.GetType().FullName);
            try
            {
                type.GetMethod(method).Invoke(Activator.CreateInstance(type), null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        /// <summary>The game starts with the plug-in, a run starts; the config goes to a new folder.</summary>
        public static string Start(params string[] optionalGuids) => StartIn(Path.Combine(Path.GetTempPath(), "wispmod-tests", Guid.NewGuid().ToString("N")), optionalGuids);

        public static string StartIn(string folder, params string[] optionalGuids)
        {
            Host.Start(folder, new[] { typeof(WispPlugin).Assembly }, optionalGuids);
            Host.StartRun();
            return folder;
        }

        public static CharacterBody Wisp(Vector3 position = default) => Host.SpawnPlayer("WarframeWispBody", position);

        public static CharacterBody Monster(float z, string body = "BeetleBody") => Host.SpawnMonster(body, new Vector3(0f, 0f, z));

        public static CharacterBody Ally(float z) => Host.SpawnMonster("CommandoBody", new Vector3(0f, 0f, z), TeamIndex.Player);

        /// <summary>Holds a button down for the given frames, then lets it go.</summary>
        public static void Press(ref InputBankTest.ButtonState button, int frames = 1)
        {
            button.down = true;
            Host.Step(frames);
            button.down = false;
        }

        /// <summary>Chooses a skill variant for the Wisp in the local user's loadout, its unlockable granted first.</summary>
        public static void Choose(int slot, uint variant)
        {
            UserProfile profile = Host.localUser.userProfile;
            profile.AddUnlockToProfile(BodyCatalog.FindBodyPrefab("WarframeWispBody").GetComponents<GenericSkill>()[slot].skillFamily.variants[variant].unlockableDef);
            profile.loadout.bodyLoadoutManager.SetSkillVariant(BodyCatalog.FindBodyIndex("WarframeWispBody"), slot, variant);
        }

        /// <summary>As a client that is not the host, taps special once it has recharged: the state starts, then ends.</summary>
        public static void SpecialEndsOnClient<TState>(CharacterBody wisp)
        {
            Host.Run(15f);
            NetworkServer.active = false;
            Press(ref wisp.inputBank.skill4);
            EntityStateMachine weapon = EntityStateMachine.FindByCustomName(wisp.gameObject, "Weapon");
            Assert.IsType<TState>(weapon.state);
            Host.Run(0.4f);
            Assert.IsNotType<TState>(weapon.state);
            NetworkServer.active = true;
        }

        public static BuffDef Buff(string name) => BuffCatalog.GetBuffDef(BuffCatalog.FindBuffIndex(name));
    }
}
