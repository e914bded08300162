// The host's part of the plain stand-in: the calls the game would make (load the plug-ins, load content,
// start a run with the local user, spawn survivors and monsters, step frames, end the run), shared by the
// example and the tests.
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.Networking;

namespace StandIn
{
    public static class Host
    {
        /// <summary>R2API's plug-ins, which the mod depends on, are always listed as present.</summary>
        public static readonly string[] r2apiGuids =
        {
            "com.bepis.r2api", "com.bepis.r2api.prefab", "com.bepis.r2api.language", "com.bepis.r2api.sound", "com.bepis.r2api.items",
            "com.bepis.r2api.networking", "com.bepis.r2api.elites", "com.bepis.r2api.content_management",
        };

        public static LocalUser localUser => LocalUserManager.GetFirstLocalUser();

        /// <summary>Starts the game: the server is up, the loader loads the plug-ins found in the assemblies
        /// (with R2API and the given optional plug-ins listed), content loads and the local user logs in.</summary>
        public static void Start(string folder, Assembly[] pluginAssemblies, params string[] optionalGuids)
        {
            NetworkServer.active = true;
            ContentPack gamePack = GameContent.Pack;
            Chainloader.Initialize(folder, r2apiGuids.Concat(optionalGuids).ToArray());
            Chainloader.LoadPlugins(pluginAssemblies);
            ContentManager.LoadContent(gamePack);
            LocalUserManager.users.Clear();
            LocalUserManager.users.Add(new LocalUser());
            var hud = new GameObject("HUD").AddComponent<RoR2.UI.HUD>();
            hud.localUserViewer = localUser;
            var canvas = new GameObject("MainCanvas");
            canvas.transform.SetParent(hud.transform, false);
            hud.mainContainer = new GameObject("MainContainer");
            hud.mainContainer.transform.SetParent(canvas.transform, false);
            AchievementManager.InstallFor(localUser, pluginAssemblies);
        }

        public static Run StartRun(bool simulacrum = false, DifficultyIndex difficulty = DifficultyIndex.Normal)
        {
            new GameObject("GlobalEventManager").AddComponent<GlobalEventManager>();
            var runObject = new GameObject("Run");
            Run run = simulacrum ? runObject.AddComponent<InfiniteTowerRun>() : runObject.AddComponent<Run>();
            run.ruleBook.difficulty = difficulty;
            NetworkServer.Spawn(runObject);
            NextStage();
            return run;
        }

        public static void NextStage()
        {
            if (Stage.instance) Object.Destroy(Stage.instance.gameObject);
            new GameObject("Stage").AddComponent<Stage>();
        }

        /// <summary>Spawns the local player as the named survivor body, with the user's loadout.</summary>
        public static CharacterBody SpawnPlayer(string bodyName, Vector3 position)
        {
            CharacterMaster master = SpawnMaster(bodyName, TeamIndex.Player, true);
            master.loadout = localUser.userProfile.loadout;
            localUser.cachedMaster = master;
            return master.SpawnBody(position, Quaternion.identity);
        }

        public static CharacterBody SpawnMonster(string bodyName, Vector3 position, TeamIndex team = TeamIndex.Monster, EquipmentDef equipment = null)
        {
            CharacterMaster master = SpawnMaster(bodyName, team, false);
            CharacterBody body = master.SpawnBody(position, Quaternion.identity);
            // As the director does, an elite gets its EliteDef's health and damage boosts.
            EliteDef elite = equipment && equipment.passiveBuffDef ? equipment.passiveBuffDef.eliteDef : null;
            if (elite)
            {
                body.baseMaxHealth *= elite.healthBoostCoefficient;
                body.baseDamage *= elite.damageBoostCoefficient;
            }
            if (equipment) master.inventory.SetEquipmentIndex(equipment.equipmentIndex);
            return body;
        }

        private static CharacterMaster SpawnMaster(string bodyName, TeamIndex team, bool player)
        {
            var masterObject = new GameObject(player ? "PlayerMaster" : bodyName.Replace("Body", "Master"));
            masterObject.AddComponent<NetworkIdentity>();
            CharacterMaster master = masterObject.AddComponent<CharacterMaster>();
            if (player) masterObject.AddComponent<PlayerCharacterMasterController>();
            master.teamIndex = team;
            master.bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
            NetworkServer.Spawn(masterObject);
            return master;
        }

        public static GravitatePickup SpawnPickup(Vector3 position)
        {
            var pickup = new GameObject("Pickup");
            pickup.transform.position = position;
            return pickup.AddComponent<GravitatePickup>();
        }

        /// <summary>Character select: the survivor's display model as the game shows it.</summary>
        public static GameObject ShowDisplay(string survivorName) => Object.Instantiate(SurvivorCatalog.allSurvivorDefs.First(s => s.cachedName == survivorName).displayPrefab);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                EngineHost.Step();
                AchievementManager.Update();
            }
        }

        public static void Run(float seconds) => Step(Mathf.RoundToInt(seconds / Time.fixedDeltaTime));

        /// <summary>Ends the run with the given ending: clients see the game over, then the run is torn down.</summary>
        public static void EndRun(bool isWin)
        {
            var ending = ScriptableObject.CreateInstance<GameEndingDef>();
            ending.isWin = isWin;
            global::RoR2.Run.instance.BeginGameOver(ending);
            Step();
        }
    }
}
