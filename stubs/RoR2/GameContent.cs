// Part of the plain stand-in for the game (RoR2): the game's own bodies, masters, buffs and items that the
// mod builds on or meets, built from the stand-in's components.
using System.Linq;
using EntityStates;
using KinematicCharacterController;
using RoR2.ContentManagement;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public static class GameContent
    {
        private static readonly (string name, string token)[] bodies =
        {
            ("CommandoBody", "COMMANDO_BODY_NAME"), ("BeetleBody", "BEETLE_BODY_NAME"), ("GrandParentBody", "GRANDPARENT_BODY_NAME"),
            ("SuperRoboBallBossBody", "SUPERROBOBALLBOSS_BODY_NAME"), ("VoidRaidCrabBody", "VOIDRAIDCRAB_BODY_NAME"), ("EngiTurretBody", "ENGITURRET_BODY_NAME"),
        };

        private static ContentPack pack;
        private static readonly SkillDef genericSkill = RoR2Content.Make<SkillDef>("GenericSkill", s => { s.activationState = new SerializableEntityStateType(typeof(Idle)); s.skillNameToken = "GENERIC_SKILL"; });
        private static readonly SkillFamily genericFamily = RoR2Content.Make<SkillFamily>("GenericFamily", f => f.variants = new[] { new SkillFamily.Variant { skillDef = genericSkill } });

        static GameContent()
        {
            LegacyResourcesAPI.builders["prefabs/characterbodies/commandobody"] = () => Pack.bodyPrefabs.First(b => b.name == "CommandoBody");
            LegacyResourcesAPI.builders["prefabs/charactermasters/commandomonstermaster"] = () => MakeMaster("CommandoMonsterMaster");
            LegacyResourcesAPI.builders["ror2/base/captain/captainskilldisconnected.asset"] = () => RoR2Content.Make<SkillDef>("CaptainSkillDisconnected", s =>
            {
                s.skillNameToken = "CAPTAIN_SKILL_DISCONNECT_NAME";
                s.activationState = new SerializableEntityStateType(typeof(Idle));
                s.baseMaxStock = 0;
            });
        }

        /// <summary>The game's own content pack, loaded before any mod's.</summary>
        public static ContentPack Pack
        {
            get
            {
                if (pack != null) return pack;
                // This pack holds only the six bodies, two buffs, one item, one skill, one skill
                // family and two states listed below. The game's own base pack holds all of its
                // content.
                pack = new ContentPack { identifier = "RoR2.BaseContent" };
                pack.bodyPrefabs.Add(bodies.Select(b => MakeBody(b.name, b.token)).ToArray());
                pack.buffDefs.Add(new[] { RoR2Content.Buffs.DeathMark, RoR2Content.Buffs.Cloak });
                pack.itemDefs.Add(new[] { RoR2Content.Items.SlowOnHit });
                pack.skillDefs.Add(new[] { genericSkill });
                pack.skillFamilies.Add(new[] { genericFamily });
                pack.entityStateTypes.Add(new[] { typeof(Idle), typeof(GenericCharacterMain) });
                return pack;
            }
        }

        public static GameObject MakeMaster(string name)
        {
            var master = new GameObject(name);
            master.transform.SetParent(EngineHost.PrefabHolder, false);
            master.AddComponent<NetworkIdentity>();
            master.AddComponent<CharacterMaster>();
            return master;
        }

        public static GameObject MakeBody(string name, string token)
        {
            var body = new GameObject(name);
            body.transform.SetParent(EngineHost.PrefabHolder, false);
            body.AddComponent<NetworkIdentity>();
            CharacterBody characterBody = body.AddComponent<CharacterBody>();
            characterBody.baseNameToken = token;
            // Every body built here gets the same base health of 1000, and four slots that share
            // one generic skill entering Idle. The game's bodies each have their own stats and
            // skill families.
            characterBody.baseMaxHealth = 1000f;
            HealthComponent health = body.AddComponent<HealthComponent>();
            body.AddComponent<TeamComponent>();
            body.AddComponent<InputBankTest>();
            body.AddComponent<KinematicCharacterMotor>();
            body.AddComponent<CharacterMotor>();
            body.AddComponent<CharacterDirection>();
            body.AddComponent<Rigidbody>();
            body.AddComponent<CapsuleCollider>();
            body.AddComponent<EquipmentSlot>();
            EntityStateMachine bodyMachine = body.AddComponent<EntityStateMachine>();
            bodyMachine.customName = "Body";
            bodyMachine.initialStateType = bodyMachine.mainStateType = new SerializableEntityStateType(typeof(GenericCharacterMain));
            body.AddComponent<EntityStateMachine>().customName = "Weapon";
            SkillLocator skills = body.AddComponent<SkillLocator>();
            GenericSkill[] slots = Enumerable.Range(0, 4).Select(_ => body.AddComponent<GenericSkill>()).ToArray();
            foreach (GenericSkill slot in slots) { slot._skillFamily = genericFamily; slot.baseSkill = genericSkill; }
            skills.primary = slots[0]; skills.secondary = slots[1]; skills.utility = slots[2]; skills.special = slots[3];

            var modelBase = new GameObject("ModelBase");
            modelBase.transform.SetParent(body.transform, false);
            var model = new GameObject("mdl" + name.Replace("Body", ""));
            model.transform.SetParent(modelBase.transform, false);
            model.AddComponent<Animator>();
            CharacterModel characterModel = model.AddComponent<CharacterModel>();
            characterModel.body = characterBody;
            characterModel.itemDisplayRuleSet = ScriptableObject.CreateInstance<ItemDisplayRuleSet>();
            model.AddComponent<ChildLocator>().transformPairs = new[] { "Head", "Chest" }.Select(n =>
            {
                var child = new GameObject(n);
                child.transform.SetParent(model.transform, false);
                return new ChildLocator.NameTransformPair { name = n, transform = child.transform };
            }).ToArray();
            var hurtBox = new GameObject("MainHurtbox");
            hurtBox.transform.SetParent(model.transform, false);
            hurtBox.AddComponent<HurtBox>().healthComponent = health;
            ModelLocator locator = body.AddComponent<ModelLocator>();
            locator.modelBaseTransform = modelBase.transform;
            locator.modelTransform = model.transform;
            return body;
        }
    }
}
