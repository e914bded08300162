/*
 * Checks that, once the game starts with the plugin loaded, its body, survivor, equipment, elite,
 * buffs and entity states are in the game's catalogs and its language tokens resolve to the
 * expected names.
 */
using System.Linq;
using BepInEx.Bootstrap;
using RoR2;
using RoR2.Skills;
using Xunit;

namespace WispMod.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_loaded_plugin_puts_its_content_into_the_games_catalogs_and_language()
        {
            if (Game.Isolate(this)) return;
            Game.Start();

            // The plugin is looked up by its GUID and must have a live instance, so the
            // Chainloader really constructed it.
            Assert.NotNull(Chainloader.PluginInfos["com.BriviFen.WispMod"].Instance);
            Assert.NotEqual(BodyIndex.None, BodyCatalog.FindBodyIndex("WarframeWispBody"));
            Assert.Contains(SurvivorCatalog.allSurvivorDefs, s => s.bodyPrefab.name == "WarframeWispBody");
            Assert.NotEqual(EquipmentIndex.None, EquipmentCatalog.FindEquipmentIndex("EQUIPMENT_SOL_GATE"));
            Assert.Contains(EliteCatalog.allEliteDefs, e => e.modifierToken == "POPCORN_WARFRAMEWISP_ELITE_NULLIFIER");
            foreach (string buff in new[] { "WispHealthMoteBuff", "WispBreachSurgeDebuff", "WispRoarScepterBuff", "NullifierPlayersDebuff", "ELITE_AFFIX_NULLIFIER" })
                Assert.NotEqual(BuffIndex.None, BuffCatalog.FindBuffIndex(buff));
            Assert.Contains(EntityStateCatalog.allStateTypes, t => t == typeof(SkillStates.FulminAuto));
            Assert.Contains(EntityStateCatalog.allStateTypes, t => t == typeof(SkillStates.Wisp.FallStun));
            // This uses Single rather than Contains, so a duplicate registration of the built-in
            // Idle state fails the test.
            Assert.Single(EntityStateCatalog.allStateTypes, t => t == typeof(EntityStates.Idle));
            Assert.Equal("Wisp", Language.GetString("POPCORN_WARFRAMEWISP_BODY_NAME"));
            Assert.Equal("Sol Gate", Language.GetString("EQUIPMENT_SOL_GATE_NAME"));
            // The elite's equipment name is read through its nameToken instead of a literal token.
            Assert.Equal("Blessing of Parvos", Language.GetString(EquipmentCatalog.GetEquipmentDef(EquipmentCatalog.FindEquipmentIndex("AFFIX_NULLIFIER")).nameToken));
        }
    }
}
