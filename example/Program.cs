// The host's part for this mod, and no more: the loader loads the plug-in with R2API's plug-ins listed
// as present, content loads, a run starts, the player spawns as the mod's survivor beside a monster,
// some frames tick, and it prints the survivor as the game has it.
using System;
using System.Linq;
using RoR2;
using StandIn;
using UnityEngine;

Host.Start(AppContext.BaseDirectory, new[] { typeof(WispMod.WispPlugin).Assembly });
Host.StartRun();
CharacterBody wisp = Host.SpawnPlayer("WarframeWispBody", Vector3.zero);
Host.SpawnMonster("BeetleBody", new Vector3(0f, 0f, 20f));
Host.Run(1f);

SurvivorDef survivor = SurvivorCatalog.allSurvivorDefs.First(s => s.bodyPrefab == BodyCatalog.GetBodyPrefab(wisp.bodyIndex));
Console.WriteLine($"Survivor: {Language.GetString(survivor.displayNameToken)} ({Language.GetString(wisp.subtitleNameToken)}), body {BodyCatalog.GetBodyName(wisp.bodyIndex)}");
Console.WriteLine($"Level {wisp.level}: health {wisp.maxHealth}, regen {wisp.regen}, armor {wisp.armor}, damage {wisp.damage}, attack speed {wisp.attackSpeed}, move speed {wisp.moveSpeed}, crit {wisp.crit}%, jumps {wisp.maxJumpCount}");
Console.WriteLine($"Passive: {Language.GetString(wisp.skillLocator.passiveSkill.skillNameToken)}");
foreach (GenericSkill skill in wisp.GetComponents<GenericSkill>())
{
    string variants = string.Join(", ", skill.skillFamily.variants.Select(v => Language.GetString(v.skillDef.skillNameToken) + (v.unlockableDef ? " (locked)" : "")));
    Console.WriteLine($"{skill.skillName}: {Language.GetString(skill.skillDef.skillNameToken)} [{skill.stock}/{skill.maxStock}] - variants: {variants}");
}
Console.WriteLine($"Equipment: {Language.GetString(EquipmentCatalog.GetEquipmentDef(wisp.inventory.currentEquipmentIndex)?.nameToken)}");
