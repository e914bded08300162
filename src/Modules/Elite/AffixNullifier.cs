/*
 * Turns an elite equipment into a null-themed aspect: it registers the elite's text, art and stat
 * multipliers, sets where its halo model sits on each character model, and hooks the game so a
 * body that gains the equipment, or an AI body that gains the elite buff, receives a
 * NullifierController. The controller adds shield to its body and shows a sphere whose size
 * follows how full that shield is. Each physics step it searches inside half that size, debuffing
 * opposing bodies and giving allies an armour buff, and it removes Engineer turrets and pickup
 * motes in range. Losing the equipment or buff takes the added shield back off and destroys the
 * controller. A static stat hook turns the two debuffs into a move-speed cut or a
 * NullifierSkillDisabler that swaps the body's non-primary skills until the debuff ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using R2API;
using RoR2;
using WispMod.Modules.Survivors;

using WispMod.Modules;
using UnityEngine.Networking;
using R2API.Networking;
using R2API.Networking.Interfaces;

namespace WispMod.Modules.Elite
{
    /// <summary>
    /// Elite definition built on the generic EliteEquipmentBase; the overrides below supply the
    /// data it registers, and Init drives the registration order.
    /// </summary>
    class AffixNullifier : EliteEquipmentBase<AffixNullifier>
    {
        public override string EliteEquipmentName => "Blessing of Parvos";

        public override string EliteAffixToken => "AFFIX_NULLIFIER";

        public override string EliteEquipmentPickupDesc => "Become an aspect of Null.";

        /// <summary>
        /// The block chance is read from config each time this string is built, so the text shows
        /// whatever value the config holds at that moment.
        /// </summary>
        public override string EliteEquipmentFullDescription => $"Creates a sphere around you that expands, granting teammates armor and gives you a {Config.nullifierBlockChance.Value}% chance to block damage. Prevents Nullifiers from disabling your abilities.";

        public override string EliteEquipmentLore => "But if you take away my skills, how will I fight anything? \"Lol.\" said the nullifier elite. \"Lmao.\" ";

        public override string EliteModifier => "Nullifier";

        /// <summary>
        /// LoadAsset runs on every read of this property rather than being cached; the same holds
        /// for the two sprite properties below.
        /// </summary>
        public override Material EliteMaterial => Assets.mainAssetBundle.LoadAsset<Material>("Fresnel");

        public override GameObject EliteEquipmentModel => Assets.nullifierhalo;

        public override Sprite EliteEquipmentIcon => Assets.mainAssetBundle.LoadAsset<Sprite>("nullifierEliteEquipmentIcon");

        public override Sprite EliteBuffIcon => Assets.mainAssetBundle.LoadAsset<Sprite>("nullifierEliteIcon");

        public override Color EliteBuffColor => new Color(0.69f, 0.29f, 0.95f);

        /// <summary>
        /// Both stat multipliers come straight from config, so changing the config entries changes
        /// how much tougher and stronger these elites are.
        /// </summary>
        public override float HealthMultiplier => Config.nullifierBaseHealthMultiplier.Value;
        public override float DamageMultiplier => Config.nullifierBaseDamageMultiplier.Value;

        /// <summary>
        /// Holds the halo prefab once CreateItemDisplayRules has run; every display rule below
        /// points to it.
        /// </summary>
        public GameObject ItemBodyModelPrefab;

        /// <summary>
        /// Builds one ParentedPrefab rule per character model name, each attaching the halo to a
        /// named child transform of that model with its own offset, rotation and scale.
        /// </summary>
        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            var model = Assets.nullifierhalo;


            // The halo asset needs an ItemDisplay component with renderer info before it can be
            // shown as an attached display; the helper fills that list from the model's renderers.
            model.AddComponent<ItemDisplay>();
            model.GetComponent<ItemDisplay>().rendererInfos = Utils.ItemHelpers.ItemDisplaySetup(model, false);

            // This is the shared Assets.nullifierhalo object itself, not a copy, so the component
            // added above lives on the asset and every rule references that one prefab.
            ItemBodyModelPrefab = model;


            var rules = new ItemDisplayRuleDict();

            // Keys are model object names; position, angles and scale are in the local space of
            // the named child, so large bodies such as Toolbot or Croco use a scale of 5 where
            // most survivors use about 0.5.
            rules.Add("mdlCommandoDualies", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.0017f, 0.45426f, -0.00889f),
                     localAngles = new Vector3(0, 0F, 0),
                     localScale = new Vector3(0.5F, 0.45f, 0.5F)
                 },
            });

            rules.Add("mdlHuntress", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.00237f, 0.34538f, -0.06892f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(0.5F, 0.5F, 0.5F)
                 },
            });

            rules.Add("mdlToolbot", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.1519f, 2.71484f, 2.21381f),
                     localAngles = new Vector3(60f, 0, 0),
                     localScale = new Vector3(5F, 5f, 5F)
                 },
            });

            rules.Add("mdlEngi", new ItemDisplayRule[]
            {
                           new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "HeadCenter",
                     localPos = new Vector3(-0.00053f, 0.52744f, 0.08005f),
                     localAngles = new Vector3(0, 0F, 0),
                     localScale = new Vector3(0.56F, 0.5f, 0.5F)
                 },
            });

            rules.Add("mdlMage", new ItemDisplayRule[]
            {

                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.0125f, 0.23135f, -0.03155f),
                     localAngles = new Vector3(0, 0F, 0),
                     localScale = new Vector3(0.5F, 0.5f, 0.5F)
                 },
            });

            rules.Add("mdlMerc", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(0.01953f, 0.31854f, 0.01433f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(0.5F, 0.5f, 0.5F)
                 },
            });

            rules.Add("mdlLoader", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.00151f, 0.28744f, -0.00129f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(0.5F, 0.5f, 0.5F)
                 },
            });

            rules.Add("mdlCroco", new ItemDisplayRule[]
            {

                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.02466f, 0.46623f, 2.35514f),
                     localAngles = new Vector3(70.00002f, 180, 180),
                     localScale = new Vector3(5F, 5f, 5F)
                 },
            });

            rules.Add("mdlCaptain", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.01106f, 0.28928f, -0.0017f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(0.5F, 0.5f, 0.5F)
                 },
            });

            rules.Add("mdlBandit2", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.01673f, 0.27646f, -0.00129f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(0.5F, 0.5f, 0.5F)
                 },
            });

            rules.Add("mdlEquipmentDrone", new ItemDisplayRule[]
            {

                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "HeadCenter",
                     localPos = new Vector3(0f, 0.0f, 1.09378f),
                     localAngles = new Vector3(90f, 0f, 0),
                     localScale = new Vector3(3f, 3f, 3f)
                 },
            });

            // The key ends in "(Clone)" because Unity appends that suffix to the names of
            // instantiated objects, and the lookup has to match the name the model has at runtime.
            rules.Add("mdlWarframeWisp(Clone)", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.00284f, 0.25323f, -0.07018f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(0.5F, 0.5f, 0.5F)
                 },
            });

            rules.Add("mdlRailGunner", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.00025f, 0.24998f, -0.01575f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(0.5F, 0.5f, 0.5F)
                 },
            });

            rules.Add("mdlVoidSurvivor", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(0.02781f, 0.27557f, 0.02447f),

                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(0.5F, 0.5F, 0.5F)
                 },
            });

            rules.Add("mdlHeretic", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(0.09251f, 0.05643f, -0.01722f),

                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(1F, 1F, 1F)
                 },
            });

            rules.Add("mdlBeetle", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.02673f, 0.62368f, 0.43346f),

                     localAngles = new Vector3(45f, 0, 0),
                     localScale = new Vector3(1.5F, 1.5F, 1.5F)
                 },
            });

            // This key has no "mdl" prefix and attaches to "BodyBase" rather than a head bone.
            rules.Add("AcidLarva", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "BodyBase",
                     localPos = new Vector3(-0.55948f, 5.77417f, -0.33291f),
                     localAngles = new Vector3(0, 0f, 0),
                     localScale = new Vector3(5f, 5f, 5f)
                 },
});

            rules.Add("mdlBeetleGuard", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",

                     localPos = new Vector3(-0.01662f, -0.13404f, 2.86457f),
                     localAngles = new Vector3(90, 0, 0),
                     localScale = new Vector3(5F, 5F, 5F)
                 },
            });

            rules.Add("mdlBeetleQueen", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.06181f, 4.40589f, 0.24246f),
                     localAngles = new Vector3(0, 0f, 0),
                     localScale = new Vector3(5f, 5f, 5f)
                 },
            });

            rules.Add("mdlBell", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Chain",
                     localPos = new Vector3(0, -1.43253f, 0),
                     localAngles = new Vector3(0, 0f, 0),
                     localScale = new Vector3(3f, 3f, 3f)
                 },
});

            rules.Add("mdlBison", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",

                     localPos = new Vector3(-0.01535f, 0.14477f, 0.84346f),
                     localAngles = new Vector3(90, 0, 0),
                     localScale = new Vector3(2F, 2F, 2F)
                 },
});

            rules.Add("mdlBrother", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.05811f, 0.33004f, -0.01252f),
                     localAngles = new Vector3(0, 0f, 0),
                     localScale = new Vector3(0.8f, 0.8f, 0.8f)
                 },
});

            rules.Add("mdlClayBoss", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "PotLidTop",

                     localPos = new Vector3(0f, 1.43864f, 1.25631f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(3F, 3F, 3F)
                 },
});

            rules.Add("mdlClayBruiser", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",

                     localPos = new Vector3(-0.00255f, 0.59611f, 0.08158f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(1F, 1F, 1F)
                 },
});

            rules.Add("mdlClayGrenadier", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",

                     localPos = new Vector3(-0.02701f, 0.31263f, 0.02993f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(0.5F, 0.5F, 0.5F)
                 },
});

            rules.Add("mdlMagmaWorm", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.00002f, -2.48183f, -0.51458f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(3F, 3F, 3F)
                 },
});

            rules.Add("mdlFlyingVermin", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Body",

                     localPos = new Vector3(0f, 1.77686f, 0.11532f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(2F, 2F, 2F)
                 },
});

            rules.Add("mdlGolem", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(0, 1.39084f, -0.01647f),
                     localAngles = new Vector3(0, 0f, 0),
                     localScale = new Vector3(3f, 3f, 3f)
                 },
});

            rules.Add("mdlGrandparent", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.0854f, 7.61769f, -0.17647f),
                     localAngles = new Vector3(90, 0f, 0),
                     localScale = new Vector3(8f, 8f, 8f)
                 },
});

            rules.Add("mdlGravekeeper", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(0.1399f, 2.9322f, 0.53341f),
                     localAngles = new Vector3(0, 0f, 0),
                     localScale = new Vector3(5f, 5f, 5f)
                 },
});

            rules.Add("mdlGreaterWisp", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "MaskBase",

                     localPos = new Vector3(0f, 1.7257f, 0f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(2F, 2F, 2F)
                 },
});

            rules.Add("mdlGup", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "MainBody2",
                     localPos = new Vector3(0.12951f, 1.5392f, 0.08611f),
                     localAngles = new Vector3(0, 0f, 0),
                     localScale = new Vector3(2f, 2f, 2f)
                 },
});

            rules.Add("mdlHermitCrab", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Base",
                     localPos = new Vector3(0.00001f, 2.24121f, -0.00001f),
                     localAngles = new Vector3(0, 0f, 0),
                     localScale = new Vector3(2f, 2f, 2f)
                 },
});

            rules.Add("mdlImp", new ItemDisplayRule[]
{

                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Neck",

                     localPos = new Vector3(0f, 0.42651f, 0.05615f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(1.2F, 1.2F, 1.2F)
                 },
});

            rules.Add("mdlImpBoss", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Neck",
                     localPos = new Vector3(0f, 1.75499f, -0.04981f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(3.5F, 3.5F, 3.5F)
                 },
});

            rules.Add("mdlJellyfish", new ItemDisplayRule[]
        {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Hull2",
                     localPos = new Vector3(0.11887f, 1.8858f, 0.11731f),

                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(2F, 2F, 2F)
                 },


        });

            rules.Add("mdlLemurian", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(0f, 1.74816f, -2.29201f),
                     localAngles = new Vector3(90f, 0f, 0),
                     localScale = new Vector3(5f, 5f, 5f)
                 },
});

            rules.Add("mdlLemurianBruiser", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(0f, 0.07847f, 2.41218f),
                     localAngles = new Vector3(90, 0f, 0),
                     localScale = new Vector3(5f, 5f, 5f)
                 },
});

            rules.Add("mdlMiniMushroom", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",

                     localPos = new Vector3(-1.0948f, 0f, 0f),
                     localAngles = new Vector3(0, 0, 90f),
                     localScale = new Vector3(2.5f, 2.5f, 2.5f)
                 },
});

            rules.Add("mdlMinorConstruct", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "CapTop",

                     localPos = new Vector3(0f, 1.25985f, -0.02785f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(2F, 2F, 2F)
                 },
});

            rules.Add("mdlNullifier", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Center",
                     localPos = new Vector3(0f, 3.32941f, 0f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(6f, 6f, 6f)
                 },
});

            // Values here are about 150 where most humanoid entries use 0.5, because they are in
            // this model's Head-local space; the 45 degree Z tilt is unique to this entry.
            rules.Add("mdlParent", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-112.8285f, 151.4217f, 0.00002f),
                     localAngles = new Vector3(0, 0, 45f),
                     localScale = new Vector3(150f, 150f, 150f)
                 },
});

            // Attaches to the main eye muzzle with a 90 degree X rotation and no offset, so the
            // halo sits flat on the eye.
            rules.Add("mdlRoboBallBoss", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "MainEyeMuzzle",

                     localPos = new Vector3(0, 0, 0),
                     localAngles = new Vector3(90, 0, 0),
                     localScale = new Vector3(2F, 2F, 2F)
                 },
});

            rules.Add("mdlRoboBallMini", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Muzzle",

                     localPos = new Vector3(0f, 0.09907f, 0.02346f),
                     localAngles = new Vector3(90, 0, 0),
                     localScale = new Vector3(1.5F, 1.5F, 1.5F)
                 },
});

            rules.Add("mdlScav", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(0.00002f, -5.75954f, -13.77031f),
                     localAngles = new Vector3(80.00003f, 0f, 0),
                     localScale = new Vector3(15f, 15f, 15f)
                 },
});

            rules.Add("mdlTitan", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.39177f, 8.86227f, -0.16581f),
                     localAngles = new Vector3(0, 0f, 0),
                     localScale = new Vector3(10f, 10f, 10f)
                 },
});

            rules.Add("mdlVagrant", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Hull",
                     localPos = new Vector3(0f, 2.11688f, 0f),
                     localAngles = new Vector3(0, 0, 0),
                     localScale = new Vector3(3.5F, 3.5F, 3.5F)
                 },
});

            rules.Add("mdlVermin", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(0f, -0.92722f, -0.94452f),
                     localAngles = new Vector3(15, 0, 0),
                     localScale = new Vector3(2F, 2F, 2F)
                 },
});

            rules.Add("mdlVoidBarnacle", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(-0.36053f, 0.04626f, -1.10482f),
                     localAngles = new Vector3(90, 0, 0),
                     localScale = new Vector3(1.5F, 1.5F, 1.5F)
                 },
});

            rules.Add("mdlVoidJailer", new ItemDisplayRule[]
            {
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",

                     localPos = new Vector3(-1.13059f, 0.0642f, -1.17159f),
                     localAngles = new Vector3(90, 225, 0),
                     localScale = new Vector3(2F, 2F, 2F)
                 },
});

            rules.Add("mdlVoidMegaCrab", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "BodyBase",
                     localPos = new Vector3(-0.00216f, 9.20985f, -0.23349f),
                     localAngles = new Vector3(0, 0f, 0),
                     localScale = new Vector3(15f, 15f, 15f)
                 },
});

            rules.Add("mdlVulture", new ItemDisplayRule[]
{

                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",

                     localPos = new Vector3(-0.00002f, 1.43721f, -4.09087f),
                     localAngles = new Vector3(90, 0, 0),
                     localScale = new Vector3(3.5F, 3.5F, 3.5F)
                 },
});

            rules.Add("mdlWisp1Mouth", new ItemDisplayRule[]
{
                       new ItemDisplayRule
                 {
                     ruleType = ItemDisplayRuleType.ParentedPrefab,
                     followerPrefab = ItemBodyModelPrefab,
                     childName = "Head",
                     localPos = new Vector3(0f, 0f, 1.57299f),
                     localAngles = new Vector3(90, 0f, 0),
                     localScale = new Vector3(2f, 2f, 2f)
                 },
});
            // The dictionary is returned to the base class, which applies these rules when the
            // equipment is registered.
            return rules;


        }

        /// <summary>
        /// Equipment hooks cover any body holding the aspect, including players; buff hooks cover
        /// AI elites that get the buff; the RecalculateStats hook is static and applies the debuff
        /// effects to every body in the game.
        /// </summary>
        public override void Hooks()
        {
            On.RoR2.CharacterBody.OnEquipmentGained += GiveNullifierController;
            On.RoR2.CharacterBody.OnEquipmentLost += RemoveNullifierController;

            On.RoR2.CharacterBody.OnBuffFirstStackGained += GiveNullifierControllerOnBuff;
            On.RoR2.CharacterBody.OnBuffFinalStackLost += RemoveNullifierControllerOnBuff;
            On.RoR2.CharacterBody.RecalculateStats += NullifierController.CharacterBody_RecalculateStats;
        }

        /// <summary>
        /// CreateEliteTiers fills CanAppearInEliteTiers before CreateElite runs, and Hooks is
        /// called last, once the equipment and elite exist.
        /// </summary>
        public override void Init()
        {
            CreateLang();
            CreateEquipment();
            CreateEliteTiers();
            CreateElite();
            Hooks();
        }

        private void CreateEliteTiers()
        {

            // Only one custom tier is defined for this elite.
            CanAppearInEliteTiers = new CombatDirector.EliteTierDef[1];

            // LerpUnclamped at 0.5 gives the midpoint between 1 and the base elite cost
            // multiplier, then the config value scales it; for a base of 6 and a config of 2 the
            // cost multiplier is 3.5 × 2 = 7.
            CanAppearInEliteTiers[0] = new CombatDirector.EliteTierDef
            {
                costMultiplier = Mathf.LerpUnclamped(1f, CombatDirector.baseEliteCostMultiplier, 0.5f) * Config.nullifierEliteSpawnCost.Value,
                eliteTypes = new EliteDef[] { },
                isAvailable = SetAvailability
            };
        }

        /// <summary>
        /// Activating the equipment does nothing and reports success; every effect of the aspect
        /// comes from NullifierController instead.
        /// </summary>
        protected override bool ActivateEquipment(EquipmentSlot slot)
        {
            return true;
        }

        /// <summary>
        /// The tier can spawn only once the run's ambient level is at least 1, only for spawn cards
        /// using the Default elite rules, and only while the elite is enabled in config.
        /// </summary>
        private bool SetAvailability(SpawnCard.EliteRules arg)
        {
            return Run.instance.ambientLevel >= 1f && arg == SpawnCard.EliteRules.Default && Config.nullifierEnabled.Value;
        }

        /// <summary>
        /// orig runs first so the game finishes its own equipment handling before the controller is
        /// added; a body that already has a controller keeps it and gets no second one.
        /// </summary>
        public void GiveNullifierController(On.RoR2.CharacterBody.orig_OnEquipmentGained orig, CharacterBody self, EquipmentDef equipmentDef)
        {
            orig(self, equipmentDef);
            if (equipmentDef == EliteEquipmentDef)
            {
                NullifierController nullifierController = self.GetComponent<NullifierController>();
                if (!nullifierController)
                {
                    // isPlayer is fixed when the controller is added; it decides later whether
                    // targets get the player debuff or the skill-disabling debuff, and whether
                    // motes are destroyed.
                    nullifierController = self.gameObject.AddComponent<NullifierController>();
                    if (self.isPlayerControlled)
                    {
                        nullifierController.isPlayer = true;
                    }
                    else
                    {
                        nullifierController.isPlayer = false;
                    }
                }
            }
        }

        /// <summary>
        /// Cleanup runs before orig, while the controller and its recorded shield are still present
        /// on the body.
        /// </summary>
        public void RemoveNullifierController(On.RoR2.CharacterBody.orig_OnEquipmentLost orig, CharacterBody self, EquipmentDef equipmentDef)
        {
            if (equipmentDef == EliteEquipmentDef)
            {
                NullifierController nullifierController = self.GetComponent<NullifierController>();
                if (nullifierController)
                {
                    // Object.Destroy is deferred to the end of the frame, so the equipment-loss
                    // and buff-loss hooks can both reach the same controller; hasBeenSubtracted
                    // makes sure the added shield is taken off baseMaxShield only once.
                    if (nullifierController.hasBeenSubtracted == false)
                    {
                        // Removes exactly the amount Start added, so the body's base shield
                        // returns to what it was before the aspect.
                        self.baseMaxShield -= nullifierController.originalMaxShield;
                        nullifierController.hasBeenSubtracted = true;
                    }
                    UnityEngine.Object.Destroy(nullifierController);
                }
            }

            orig(self, equipmentDef);
        }

        /// <summary>
        /// Gives AI bodies the controller when they gain the elite buff; player-controlled bodies
        /// are skipped here and get theirs only through the equipment hook above.
        /// </summary>
        private void GiveNullifierControllerOnBuff(On.RoR2.CharacterBody.orig_OnBuffFirstStackGained orig, CharacterBody self, BuffDef buffDef)
        {
            orig(self, buffDef);
            if (buffDef == WispPlugin.nullifierEliteDef && !self.isPlayerControlled)
            {
                NullifierController nullifierController = self.GetComponent<NullifierController>();
                if (!nullifierController)
                {
                    // Because this branch is reached only for bodies that are not player
                    // controlled, isPlayer always ends up false on this path.
                    nullifierController = self.gameObject.AddComponent<NullifierController>();
                    if (self.isPlayerControlled)
                    {
                        nullifierController.isPlayer = true;
                    }
                    else
                    {
                        nullifierController.isPlayer = false;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors RemoveNullifierController for the elite buff; the same hasBeenSubtracted guard
        /// keeps the shield from being subtracted twice when both the buff and equipment are lost.
        /// </summary>
        private void RemoveNullifierControllerOnBuff(On.RoR2.CharacterBody.orig_OnBuffFinalStackLost orig, CharacterBody self, BuffDef buffDef)
        {
            if (buffDef == WispPlugin.nullifierEliteDef)
            {
                NullifierController nullifierController = self.GetComponent<NullifierController>();
                if (nullifierController)
                {
                    if (nullifierController.hasBeenSubtracted == false)
                    {
                        self.baseMaxShield -= nullifierController.originalMaxShield;
                        nullifierController.hasBeenSubtracted = true;
                    }
                    UnityEngine.Object.Destroy(nullifierController);
                }
            }

            orig(self, buffDef);
        }

        /// <summary>
        /// Per-body component that owns the elite's shield, visual sphere, area searches and mote
        /// trigger; it is added by the hooks above and removed when the body loses the aspect or
        /// dies.
        /// </summary>
        public class NullifierController : MonoBehaviour
        {
            /// <summary>
            /// Current sphere scale; the searches and the mote trigger use half of it as their
            /// reach.
            /// </summary>
            private float radius;
            private CharacterBody self;

            private HealthComponent selfHealthComponent;
            /// <summary>
            /// Opposing hurtboxes found by the latest BullseyeSearchUpdate; rebuilt every physics
            /// step.
            /// </summary>
            private List<HurtBox> target;
            /// <summary>
            /// Allied hurtboxes found by the latest BullseyeSearchShieldBuff; rebuilt every physics
            /// step.
            /// </summary>
            private List<HurtBox> buffTargets;
            public float dampenRadius;

            private bool shouldGrow;
            /// <summary>
            /// While true, shield regeneration is paused and stopwatch counts toward the configured
            /// recharge delay.
            /// </summary>
            private bool hurtDelayActive;
            private float stopwatch;

            /// <summary>
            /// Visual sphere instance in the world, not parented to the body; Update moves it onto
            /// the body each frame.
            /// </summary>
            private GameObject debuffSphere;

            private bool selfInitialised = false;
            private bool selfHealthInitialised = false;

            /// <summary>
            /// True during the grow-in after spawning, when the sphere scales up from zero instead
            /// of following the shield directly.
            /// </summary>
            public bool justSpawned;
            public float justSpawnedSizeDampener;
            public bool isPlayer;
            /// <summary>
            /// Shield amount this controller added to baseMaxShield in Start; the removal hooks
            /// subtract it again.
            /// </summary>
            public float originalMaxShield;
            public bool hasBeenSubtracted = false;

            /// <summary>
            /// Child object carrying the trigger sphere used to catch motes.
            /// </summary>
            private GameObject moteTurretTriggerObject;
            private SphereCollider moteTurretTriggerDestroyer;

            /// <summary>
            /// Creates the trigger child before Start runs; its radius stays at the SphereCollider
            /// default until FixedUpdate sets it from the sphere size.
            /// </summary>
            public void Awake()
            {
                moteTurretTriggerObject = new GameObject();
                moteTurretTriggerObject.transform.parent = gameObject.transform;
                // The trigger child is placed on layer 9.
                moteTurretTriggerObject.layer = 9;
                moteTurretTriggerDestroyer = moteTurretTriggerObject.AddComponent<SphereCollider>();
                moteTurretTriggerDestroyer.isTrigger = true;
                // Starting the grow-in at zero makes the sphere expand into view instead of
                // appearing at full size.
                justSpawned = true;
                justSpawnedSizeDampener = 0f;
            }

            /// <summary>
            /// Requires a CharacterBody on the same object; Start runs after Awake and before the
            /// first Update, so the fields read by Update and FixedUpdate are set here.
            /// </summary>
            public void Start()
            {
                self = gameObject.GetComponent<CharacterBody>();
                selfHealthComponent = self.healthComponent;
                // Shield added is a share of current max health; with 500 max health and a config
                // value of 0.5, 250 is added to baseMaxShield.
                originalMaxShield = self.maxHealth * Config.nullifierBaseShieldPercentageOfHealth.Value;
                self.baseMaxShield += originalMaxShield;
                // RecalculateStats is needed so maxShield includes the added amount before the
                // initial shield is set from it further down.
                self.RecalculateStats();
                hasBeenSubtracted = false;

                // Each controller adds its own handler to the global TakeDamage hook; the handler
                // looks up the controller on whatever object was damaged, so it marks the right
                // body regardless of which subscription fires.
                Hook();

                debuffSphere = Instantiate(Assets.nullifierSphere, gameObject.transform.position, gameObject.transform.rotation);

                // radius starts at the configured initial size but is overwritten from the shield
                // fraction on the first Update.
                radius = StaticValues.initialBubbleSize;
                shouldGrow = false;
                stopwatch = 0;
                hurtDelayActive = true;
                // Scale zero hides the sphere until Update begins the grow-in.
                debuffSphere.transform.localScale = Vector3.zero;

                // Sets the starting shield to a configured fraction of the new maxShield, which
                // also sets the sphere's first target size.
                selfHealthComponent.shield = self.maxShield * Config.nullifierEliteInitialShieldAmount.Value;

            }

            public void Hook()
            {
                On.RoR2.HealthComponent.TakeDamage += HealthComponent_TakeDamage;
            }

            public void Unhook()
            {
                On.RoR2.HealthComponent.TakeDamage -= HealthComponent_TakeDamage;
            }

            /// <summary>
            /// Runs after the game computes stats, so these changes override the freshly calculated
            /// values for any body carrying one of the debuffs.
            /// </summary>
            public static void CharacterBody_RecalculateStats(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
            {
                orig(self);

                if (self)
                {
                    if (self.HasBuff(Buffs.nullifierDebuff))
                    {
                        // Adds the skill disabler only if none is present, so one set of skill
                        // overrides is active at a time; the disabler removes itself once the
                        // debuff ends.
                        NullifierSkillDisabler nullifierSkillDisabler = self.gameObject.GetComponent<NullifierSkillDisabler>();
                        if (!nullifierSkillDisabler)
                        {
                            self.gameObject.AddComponent<NullifierSkillDisabler>();
                        }
                        // Vision distance is set to the configured value, not multiplied, so every
                        // debuffed body sees exactly that far.
                        self.visionDistance = Config.nullifierVisionDistancePenalty.Value;
                    }

                    if (self.HasBuff(Buffs.nullifierPlayersDebuff))
                    {
                        // Move speed is scaled by the config factor; 7 speed with a factor of 0.5
                        // becomes 3.5.
                        self.moveSpeed *= Config.nullifierMoveSpeedDebuffOnEnemy.Value;
                    }
                }
            }

            /// <summary>
            /// Runs after the damage is applied; flagging hurtDelayActive pauses the damaged body's
            /// shield regeneration until the recharge delay passes.
            /// </summary>
            public void HealthComponent_TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo damageInfo)
            {
                orig(self, damageInfo);

                if (self)
                {
                    if (self.gameObject)
                    {
                        NullifierController nullifierController = self.gameObject.GetComponent<NullifierController>();
                        if (nullifierController)
                        {
                            // stopwatch is not zeroed here, so a hit during an active delay does
                            // not restart it; stopwatch is reset only when a delay completes, and
                            // a hit after that starts a full delay.
                            nullifierController.hurtDelayActive = true;
                        }
                    }
                }
            }

            public void Update()
            {
                if (selfHealthComponent)
                {
                    ShieldController();
                    // Destroy is deferred, so the rest of this Update still runs on the frame the
                    // body dies.
                    if (selfHealthComponent.health <= 0f)
                    {
                        Destroy(this);
                    }

                }

                debuffSphere.transform.position = this.gameObject.transform.position;

                // The base size is the shield fraction, 0 for empty and 1 for full; the branches
                // below scale it by the configured maximum.
                radius = (selfHealthComponent.shield / self.maxShield);
                Vector3 scaleVec = radius * Vector3.one;

                if (justSpawned)
                {
                    // During the grow-in the dampener climbs at a fixed speed per second until it
                    // reaches the current shield fraction; with a growth speed of 1 and a
                    // half-full shield, that takes about half a second.
                    if (justSpawnedSizeDampener < radius)
                    {
                        justSpawnedSizeDampener += StaticValues.justSpawnedGrowthSpeed * Time.deltaTime;

                        scaleVec = justSpawnedSizeDampener * Vector3.one * Config.nullifierEliteMaxBubbleSize.Value;
                        radius = justSpawnedSizeDampener * Config.nullifierEliteMaxBubbleSize.Value;
                    }

                    // On frames where the growth branch ran, radius has just been scaled by the
                    // max size, so with a max of at least 1 this check succeeds only on a later
                    // frame where growth was skipped and radius still holds the raw fraction.
                    if (justSpawnedSizeDampener > radius)
                    {
                        justSpawned = false;
                    }
                }
                else
                {
                    // calculates that it is not just spawned so we can just calc normally
                    radius *= Config.nullifierEliteMaxBubbleSize.Value;
                    // For a half-full shield and a max size of 20 the sphere scale is 10, and the
                    // searches and trigger reach 5.
                    scaleVec = radius * Vector3.one;
                }

                debuffSphere.transform.localScale = scaleVec;
            }

            /// <summary>
            /// The trigger radius mirrors half the sphere size: during the grow-in it follows the
            /// dampener, afterwards the shield fraction.
            /// </summary>
            public void FixedUpdate()
            {
                if (justSpawned)
                {
                    moteTurretTriggerDestroyer.radius = justSpawnedSizeDampener * Config.nullifierEliteMaxBubbleSize.Value * 0.5f;
                }
                else
                {
                    moteTurretTriggerDestroyer.radius = ((selfHealthComponent.shield / self.maxShield)) * Config.nullifierEliteMaxBubbleSize.Value * 0.5f;
                }
                // Zeroing this every physics step keeps the body from ever counting as out of
                // danger; shield refill is handled by ShieldController instead.
                self.outOfDangerStopwatch = 0f;

                // Both searches use the radius last set by Update, so their reach follows the
                // shield size on the previous frame.
                BullseyeSearchUpdate();
                BullseyeSearchShieldBuff();

                if (target != null)
                {
                    foreach (HurtBox h in target)
                    {
                        if (h)
                        {
                            if (h.healthComponent && h.healthComponent.body)
                            {
                                // SetDebuff is called for every body in range, before the turret
                                // check, so turrets are debuffed in the step they are removed.
                                SetDebuff(h.healthComponent.body);
                                // turret check
                                if ((h.healthComponent.body.name.Contains("EngiTurretBody") || h.healthComponent.body.name.Contains("EngiWalkerTurretBody") || h.healthComponent.body.name.Contains("EngiBeamTurretBody")) && !h.healthComponent.body.HasBuff(WispPlugin.nullifierEliteDef))
                                {
                                    CharacterMaster ownerMaster = h.healthComponent.body.master.minionOwnership.ownerMaster;
                                    SkillLocator locator = ownerMaster && ownerMaster.GetBody() ? ownerMaster.GetBody().skillLocator : null;
                                    // The owner gets back one special charge only when that skill
                                    // is below its max stock, so removing a turret never pushes
                                    // the owner above max.
                                    if (locator && locator.special.maxStock > locator.special.stock)
                                    {
                                        locator.special.AddOneStock();
                                    }
                                    // Suicide kills the turret outright, whatever its health.
                                    h.healthComponent.Suicide();
                                }
                            }
                        }
                    }
                }

                if (buffTargets != null)
                {
                    foreach (HurtBox h in buffTargets)
                    {
                        if (h)
                        {
                            if (h.healthComponent && h.healthComponent.body)
                            {
                                // Bodies that already carry the elite buff are skipped, so these
                                // elites do not buff one another.
                                if (!h.healthComponent.body.HasBuff(WispPlugin.nullifierEliteDef))
                                {
                                    SetBuff(h.healthComponent.body);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Called from Update each frame; regeneration and the hurt-delay countdown are
            /// mutually exclusive, one or the other runs per frame.
            /// </summary>
            public void ShieldController()
            {
                if (!hurtDelayActive)
                {
                    var healthComponent = self.healthComponent;
                    if (healthComponent)
                    {
                        if (healthComponent.shield < self.maxShield)
                        {
                            // Regenerates a config percentage of maxShield per second, scaled by
                            // frame time; with 250 max shield and 0.1, that is 25 shield per
                            // second.
                            healthComponent.shield += (self.maxShield * Config.nullifierShieldRegenPerSecondPercentage.Value) * Time.deltaTime;
                        }
                    }
                }
                else
                {
                    stopwatch += Time.deltaTime;
                    // Once the configured delay has passed, regeneration resumes next frame and
                    // the timer resets for the next hit.
                    if (stopwatch >= Config.nullifierEliteHurtDelayShieldRecharge.Value)
                    {
                        hurtDelayActive = false;
                        stopwatch = 0f;
                    }
                }
            }

            /// <summary>
            /// Server only, since buffs are authoritative there. A player-owned controller slows
            /// every target it finds; an AI controller applies the skill-disabling debuff instead,
            /// except to other elites of this type.
            /// </summary>
            public void SetDebuff(CharacterBody targetBody)
            {
                if (NetworkServer.active)
                {
                    if (isPlayer)
                    {
                        // Applied again on every physics step the target stays in range, so the
                        // debuff lasts the configured length after the target leaves the sphere.
                        targetBody.AddTimedBuffAuthority(Buffs.nullifierPlayersDebuff.buffIndex, Config.nullifierBaseDebuffLength.Value);
                    }
                    else
                    {
                        if (!targetBody.HasBuff(WispPlugin.nullifierEliteDef))
                        {
                            targetBody.AddTimedBuffAuthority(Buffs.nullifierDebuff.buffIndex, Config.nullifierBaseDebuffLength.Value);
                        }
                    }
                }
            }

            /// <summary>
            /// Server-only armour buff for allies, given the same configured length as the debuffs
            /// and likewise reapplied every physics step while the ally stays in range.
            /// </summary>
            public void SetBuff(CharacterBody targetBody)
            {
                if (NetworkServer.active)
                {
                    targetBody.AddTimedBuffAuthority(Buffs.nullifierArmourBuff.buffIndex, Config.nullifierBaseDebuffLength.Value);
                }
            }

            /// <summary>
            /// Finds allies within half the sphere size. The team mask is built from this body's
            /// team; a body on any team other than Player, Monster or Neutral gets an empty mask
            /// and so buffs nobody.
            /// </summary>
            public void BullseyeSearchShieldBuff()
            {
                TeamMask teamMask = new TeamMask();
                if (TeamIndex.Player == self.teamComponent.teamIndex)
                {
                    teamMask.AddTeam(TeamIndex.Player);
                }
                else if (TeamIndex.Monster == self.teamComponent.teamIndex)
                {
                    teamMask.AddTeam(TeamIndex.Neutral);
                    teamMask.AddTeam(TeamIndex.Monster);
                }
                else if (self.teamComponent.teamIndex == TeamIndex.Neutral)
                {
                    teamMask.AddTeam(TeamIndex.Neutral);
                    teamMask.AddTeam(TeamIndex.Player);
                    teamMask.AddTeam(TeamIndex.Monster);
                    teamMask.AddTeam(TeamIndex.Void);
                }

                // Line of sight is ignored and the angle filter is 360, so the random search
                // direction does not narrow the results; only distance matters.
                BullseyeSearch search = new BullseyeSearch
                {
                    teamMaskFilter = teamMask,
                    filterByLoS = false,
                    searchOrigin = gameObject.transform.position,
                    searchDirection = UnityEngine.Random.onUnitSphere,
                    sortMode = BullseyeSearch.SortMode.Distance,
                    maxDistanceFilter = radius * 0.5f,
                    maxAngleFilter = 360f,
                };

                search.RefreshCandidates();
                // Removing this body's own object keeps the elite from buffing or debuffing
                // itself.
                search.FilterOutGameObject(gameObject);

                buffTargets = search.GetResults().ToList();
            }

            /// <summary>
            /// Finds opposing bodies within half the sphere size. Player bodies target Monster,
            /// Lunar, Neutral and Void; Monster bodies target Neutral and Player; Neutral bodies
            /// use the same four teams as the buff search, so they both buff and debuff the same
            /// bodies.
            /// </summary>
            public void BullseyeSearchUpdate()
            {
                TeamMask teamMask = new TeamMask();
                if (TeamIndex.Player == self.teamComponent.teamIndex)
                {
                    // Looks for enemies to debuff
                    teamMask.AddTeam(TeamIndex.Monster);
                    teamMask.AddTeam(TeamIndex.Lunar);
                    teamMask.AddTeam(TeamIndex.Neutral);
                    teamMask.AddTeam(TeamIndex.Void);
                }
                else if (TeamIndex.Monster == self.teamComponent.teamIndex)
                {
                    teamMask.AddTeam(TeamIndex.Neutral);
                    teamMask.AddTeam(TeamIndex.Player);
                }
                else if (self.teamComponent.teamIndex == TeamIndex.Neutral)
                {
                    teamMask.AddTeam(TeamIndex.Neutral);
                    teamMask.AddTeam(TeamIndex.Player);
                    teamMask.AddTeam(TeamIndex.Monster);
                    teamMask.AddTeam(TeamIndex.Void);
                }

                BullseyeSearch search = new BullseyeSearch
                {
                    teamMaskFilter = teamMask,
                    filterByLoS = false,
                    searchOrigin = gameObject.transform.position,
                    searchDirection = UnityEngine.Random.onUnitSphere,
                    sortMode = BullseyeSearch.SortMode.Distance,
                    maxDistanceFilter = radius * 0.5f,
                    maxAngleFilter = 360f,
                };

                search.RefreshCandidates();
                search.FilterOutGameObject(gameObject);

                target = search.GetResults().ToList();
            }

            /// <summary>
            /// Removes this instance's TakeDamage subscription and the two objects this controller
            /// created; the sphere is not a child of the body, so it is not destroyed with it.
            /// </summary>
            public void OnDestroy()
            {
                Unhook();
                Destroy(debuffSphere);
                Destroy(moteTurretTriggerObject);
            }

            /// <summary>
            /// Only AI-owned controllers remove motes; motes are recognised by object name
            /// containing "HealthMote" or "hasteMote".
            /// </summary>
            private void OnTriggerEnter(Collider other)
            {
                if (!isPlayer)
                {
                    if (other.gameObject.name.Contains("HealthMote") || other.gameObject.name.Contains("hasteMote"))
                    {
                        GameObject mote = other.gameObject;
                        MoteController moteController = other.gameObject.GetComponent<MoteController>();
                        if (NetworkServer.active)
                        {
                            if (moteController)
                            {
                                // On the server, clients are sent a
                                // NullifierEliteRemoveOneStockNetworkRequest carrying the mote
                                // controller's netID before the mote is destroyed.
                                new Networking.NullifierEliteRemoveOneStockNetworkRequest(moteController.netID).Send(NetworkDestination.Clients);
                            }
                        }
                        Destroy(mote);
                        if (NetworkServer.active)
                        {
                            // Besides the local Destroy, the server also calls
                            // NetworkServer.Destroy on the mote.
                            NetworkServer.Destroy(mote);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Added by the RecalculateStats hook to a body carrying nullifierDebuff; it overrides that
        /// body's secondary, utility and special skills and removes itself once the debuff is gone.
        /// </summary>
        public class NullifierSkillDisabler : MonoBehaviour
        {
            private CharacterBody selfBody;

            /// <summary>
            /// Requires a CharacterBody on the same object. Each present skill slot is overridden
            /// with captainNullifiedSkill at Contextual priority; the primary skill is left
            /// untouched.
            /// </summary>
            public void Awake()
            {
                selfBody = GetComponent<CharacterBody>();
                if (selfBody.skillLocator)
                {
                    if (selfBody.skillLocator.secondary)
                        selfBody.skillLocator.secondary.SetSkillOverride(selfBody.skillLocator.secondary, Assets.captainNullifiedSkill, GenericSkill.SkillOverridePriority.Contextual);
                    if (selfBody.skillLocator.utility)
                        selfBody.skillLocator.utility.SetSkillOverride(selfBody.skillLocator.utility, Assets.captainNullifiedSkill, GenericSkill.SkillOverridePriority.Contextual);
                    if (selfBody.skillLocator.special)
                        selfBody.skillLocator.special.SetSkillOverride(selfBody.skillLocator.special, Assets.captainNullifiedSkill, GenericSkill.SkillOverridePriority.Contextual);
                }

            }

            /// <summary>
            /// Checked every physics step; as soon as the debuff has expired, the same three
            /// overrides are removed with matching arguments and the component is destroyed, and a
            /// later debuff adds a fresh one.
            /// </summary>
            public void FixedUpdate()
            {
                if (!selfBody.HasBuff(Buffs.nullifierDebuff))
                {
                    if (selfBody.skillLocator.secondary)
                        selfBody.skillLocator.secondary.UnsetSkillOverride(selfBody.skillLocator.secondary, Assets.captainNullifiedSkill, GenericSkill.SkillOverridePriority.Contextual);
                    if (selfBody.skillLocator.utility)
                        selfBody.skillLocator.utility.UnsetSkillOverride(selfBody.skillLocator.utility, Assets.captainNullifiedSkill, GenericSkill.SkillOverridePriority.Contextual);
                    if (selfBody.skillLocator.special)
                        selfBody.skillLocator.special.UnsetSkillOverride(selfBody.skillLocator.special, Assets.captainNullifiedSkill, GenericSkill.SkillOverridePriority.Contextual);
                    Destroy(this);
                }
            }
        }
    }
}
