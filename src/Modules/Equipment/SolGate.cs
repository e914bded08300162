/*
 * Defines a 60-second-cooldown equipment and builds the rules that place its model on each
 * supported body model. On use it checks the user's body, then sends one of two network requests
 * to clients, keyed by the user's master network id; which one depends on whether the body carries
 * the wisp survivor's name token. The nested handler component drives a charge, fire and stop
 * sequence on fixed-update timers. It fires a reusable bullet along the body's current aim ray at
 * a set tick rate and tears itself and its beam object down when time runs out or the user presses
 * any skill. Its hit callback deals the damage itself and rolls a luck-scaled chance to burn
 * non-player targets.
 */
using R2API;
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using System;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.Equipment;
using WispMod.Modules;
using WispMod.Modules.Networking;
using WispMod.Utils;
using static RoR2.BulletAttack;

namespace WispMod.Modules.Equipment
{
    class SolGate : EquipmentBase<SolGate>
    {
        public static GameObject tracerEffectPrefab;

        //rule shit
        public static GameObject ItemBodyModelPrefab;

        //langname? metadata object unsure
        public override string EquipmentName => "Sol Gate";

        //language stuff
        public override string EquipmentLangTokenName => "SOL_GATE";

        //pickup description
        public override string EquipmentPickupDesc => "Open a portal to the sun to irradiate enemies with a devastating beam of pure solar plasma.";

        //full description
        public override string EquipmentFullDescription => $"Open a portal to the sun " +
            $"to irradiate enemies with a devastating beam of pure solar plasma.\n" +
            $"Deal {Helpers.DamageDescription(string.Format("{0}% damage", 100f))} per tick for {Helpers.DamageDescription(string.Format("{0}s", 10f))}.\nHas a {Helpers.DamageDescription(string.Format("{0}% chance", 70f))} per tick to set fire to enemies.\nCancelled when any move is performed.";

        //lore
        public override string EquipmentLore => "";

        //the model the display will use. make sure its an actual prefab and refrenced some how
        public override GameObject EquipmentModel => Assets.solGatePrefab;

        //the icon of the equipment in the inventory, make sure its an actual sprite refrenced somewhere
        public override Sprite EquipmentIcon => Assets.mainAssetBundle.LoadAsset<Sprite>("texEquipmentIcon");

        //is the drop allowed to be dropped via the new command thing
        public override bool CanDrop => Config.solGateCanDrop.Value;


        //how long the cooldown of the equipment is
        public override float Cooldown => 60;

        //display rules, god help us
        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            //create the bone object that rests on top of the survivors
            var prefab = PrefabAPI.InstantiateClone(new GameObject("solGateFollowPoint"), "solGateFollowPoint", false);

            //add item display to the object
            prefab.AddComponent<ItemDisplay>();

            // This must follow the AddComponent call above, since GetComponent finds nothing on
            // the prefab before then.
            prefab.GetComponent<ItemDisplay>().rendererInfos = ItemHelpers.ItemDisplaySetup(prefab, false);

            // The follow point has no mesh of its own. ItemFollower is given the gate prefab as
            // its follower and the follow point as its target, so the visible gate trails the
            // point with a 0.15 damp time and a top speed of 20 units per second.
            ItemFollower follow = prefab.AddComponent<ItemFollower>();
            follow.followerPrefab = Assets.solGatePrefab;
            follow.distanceDampTime = 0.15f;
            follow.distanceMaxSpeed = 20f;
            follow.targetObject = prefab;

            //set the displayrule object to the object
            ItemBodyModelPrefab = prefab;

            // Keys are body model object names. Each rule parents the follow point to a named
            // child transform of that model, which is "Chest" for every entry except the drone,
            // and applies a local offset, Euler angles and scale.
            ItemDisplayRuleDict rules = new ItemDisplayRuleDict();

            rules.Add("mdlCommandoDualies", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(-0.50407F, 0.52629F, 0.05417F),
                    localAngles = new Vector3(0, 0, 90),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlHuntress", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(0.3478F, 0.34813F, 0.33723F),
                    localAngles = new Vector3(353.7766F, 126.154F, 357.1213F),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlToolbot", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(6.35525F, 4.27956F, 3.16663F),
                    localAngles = new Vector3(87.07946F, 1.87543F, -0.00057F),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlEngi", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(0.1146F, 1.08746F, -0.01288F),
                    localAngles = new Vector3(83.80211F, 0, 0),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlMage", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(-0.34551F, 0.3143F, -0.03054F),
                    localAngles = new Vector3(0.00001F, 48.9178F, 253.1032F),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlMerc", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(-0.34751F, 0.43395F, 0.01312F),
                    localAngles = new Vector3(282.5898F, 43.4913F, 57.07251F),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlLoader", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(0.44431F, 0.53054F, 0.05038F),
                    localAngles = new Vector3(0, 0, 0),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlCroco", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(-6.1285F, 3.01975F, 1.26756F),
                    localAngles = new Vector3(10.41794F, 37.62206F, 264.5151F),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlCaptain", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(0.34522F, 0.65387F, -0.16434F),
                    localAngles = new Vector3(68.82552F, 239.7216F, 335.1728F),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlBandit2", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(0.31892F, 0.58379F, 0.51909F),
                    localAngles = new Vector3(356.5746F, 350.7418F, 89.80156F),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            // The drone has no "Chest" child, so the gate is hung off its gun barrel instead and
            // drawn at three times the scale used for the other bodies (0.3 against 0.1).
            rules.Add("mdlEquipmentDrone", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "GunBarrelBase",
                    localPos = new Vector3(-0.00796F, 0.04619F, 1.99578F),
                    localAngles = new Vector3(0, 0, 0),
                    localScale = new Vector3(0.3f, 0.3f, 0.3f)
                }
            });

            // The key has to match the model object's name exactly, including the "(Clone)" suffix
            // Unity gives to instantiated copies.
            rules.Add("mdlWarframeWisp(Clone)", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(-0.28433F, 0.543F, -0.12147F),
                    localAngles = new Vector3(0, 0, 0),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlRailGunner", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(0.49796F, 0.66323F, 0.47773F),
                    localAngles = new Vector3(0, 0, 0),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlVoidSurvivor", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(0.69987F, 0.67884F, -0.15084F),
                    localAngles = new Vector3(0, 0, 0),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            rules.Add("mdlHeretic", new ItemDisplayRule[]
            {
                new ItemDisplayRule
                {
                    ruleType = ItemDisplayRuleType.ParentedPrefab,
                    followerPrefab = ItemBodyModelPrefab,
                    childName = "Chest",
                    localPos = new Vector3(-0.56089F, 0.26528F, 1.43396F),
                    localAngles = new Vector3(0, 0, 0),
                    localScale = new Vector3(0.1f, 0.1f, 0.1f)
                }
            });

            // Every rule in the dictionary points at the same follow-point prefab, which is also
            // kept in ItemBodyModelPrefab.
            return rules;
        }

        //hooks
        public override void Hooks()
        {
        }

        public override void Init()
        {
            //create language
            CreateLang();

            //create lookup for displaying this equipment
            CreateEquipment();

            Hooks();
        }

        private void CreateEffect()
        {

        }

        /// <summary>
        /// Returns false only when the slot has no body or the body has no team component. Every
        /// other path sends a message and returns true.
        /// </summary>
        protected override bool ActivateEquipment(EquipmentSlot slot)
        {
            // Taking the reference before the check is harmless, because it is only dereferenced
            // once the check has passed.
            CharacterBody body = slot.characterBody;

            //we gotta make sure that the body and its team component are valid
            if (!slot.characterBody || !slot.characterBody.teamComponent)
            {
                return false;
            }

            // The wisp survivor is recognised by its base name token, so a renamed token would
            // send it down the generic branch below.
            if (slot.characterBody.baseNameToken == "POPCORN_WARFRAMEWISP_BODY_NAME")
            {
                // Only the master's network id goes over the wire; receivers have to look the
                // master up again to reach its body.
                ServerForceSolGateStateNetworkRequest serverRequest = new ServerForceSolGateStateNetworkRequest(body.masterObjectId);
                serverRequest.Send(R2API.Networking.NetworkDestination.Clients);
                return true;
            }
            else
            {
                // The same id-only payload as above, but a different message type, so receivers
                // can respond differently to bodies that are not the wisp survivor.
                ServerForceSolGateEquipmentNetworkRequest serverRequest = new ServerForceSolGateEquipmentNetworkRequest(body.masterObjectId);
                serverRequest.Send(R2API.Networking.NetworkDestination.Clients);
                return true;
            }
        }

        /// <summary>
        /// charBody and beam must be assigned before Start runs, because Start reads the body's
        /// damage and the beam's first two children. instance must point at this component, because
        /// EndSolGate removes the handler through it.
        /// </summary>
        public class SolGateHandler : MonoBehaviour
        {
            public CharacterBody charBody;

            /// <summary>
            /// The values start at 1, so a state left at its default of 0 falls into the switch's
            /// default branch and does nothing.
            /// </summary>
            enum SolGateState : ushort
            {
                CHARGE = 1,
                FIRE = 2,
                STOP = 3
            }
            SolGateState state;
            /// <summary>
            /// This is reset to zero when charging turns into firing, so it measures the charge
            /// phase first and then the fire phase separately.
            /// </summary>
            float stopwatch;

            public SolGateHandler instance;

            float initialCharge = StaticValues.solGateWindupTime;
            float firingTime = StaticValues.solGateDuration;
            /// <summary>
            /// The cap is checked against the stopwatch, which restarts when firing begins, so it
            /// bounds each phase on its own rather than the total. For example, a 2 s windup
            /// followed by a 10 s fire runs 12 s without ever reaching 15.
            /// </summary>
            float globalLifetime = 15;

            /// <summary>
            /// This is built once in Start and reused. Only its aim vector and origin are refreshed
            /// before each tick.
            /// </summary>
            BulletAttack attack;
            Ray aimRay;
            string muzzleString;

            float fireTimer;
            /// <summary>
            /// Holds the playing id of the looping sound started when firing begins, so EndSolGate
            /// can stop that one instance.
            /// </summary>
            uint loopID;

            public GameObject beam;
            ParticleSystem mainBeam;
            /// <summary>
            /// Taken from child 1 of the beam object; the main beam comes from child 0.
            /// </summary>
            ParticleSystem beamStart;

            public void Start()
            {
                stopwatch = 0f;
                fireTimer = 0f;

                state = SolGateState.CHARGE;

                // This is only used as the bullet's muzzle name.
                muzzleString = "Head";

                // The attack below copies the ray's origin and direction, so the ray has to be
                // filled first.
                updateAimRay();

                // hitCallback replaces BulletAttack's default hit handling. Damage is therefore
                // applied by laserHitCallback from the body's damage at the moment of the hit, not
                // from the damage value stored here.
                attack = new BulletAttack
                {
                    bulletCount = 1,
                    aimVector = aimRay.direction,
                    origin = aimRay.origin,
                    damage = StaticValues.solGateDamageCoefficient * charBody.damage,
                    damageColorIndex = DamageColorIndex.Default,
                    damageType = DamageType.Generic,
                    falloffModel = BulletAttack.FalloffModel.None,
                    maxDistance = StaticValues.solGateRange,
                    force = 0f,
                    hitMask = LayerIndex.CommonMasks.bullet,
                    minSpread = 0f,
                    maxSpread = 0,
                    isCrit = false,
                    owner = base.gameObject,
                    muzzleName = muzzleString,
                    smartCollision = false,
                    procChainMask = default(ProcChainMask),
                    procCoefficient = StaticValues.solGateProcCoefficient,
                    radius = 0.6f,
                    sniper = false,
                    stopperMask = LayerIndex.noCollision.mask,
                    weapon = null,
                    spreadPitchScale = 0f,
                    spreadYawScale = 0f,
                    queryTriggerInteraction = QueryTriggerInteraction.UseGlobal,
                    hitEffectPrefab = EntityStates.Commando.CommandoWeapon.FirePistol2.hitEffectPrefab,
                    hitCallback = laserHitCallback
                };

                // Plays a sound event on this object as charging begins.
                AkSoundEngine.PostEvent(3549786759u, base.gameObject);

                mainBeam = beam.gameObject.transform.GetChild(0).GetComponent<ParticleSystem>();
                beamStart = beam.gameObject.transform.GetChild(1).GetComponent<ParticleSystem>();

                // Both effects are stopped first, so the start effect replays from the beginning
                // and the main beam stays off until firing.
                mainBeam.Stop();
                beamStart.Stop();
                beamStart.Play();
            }

            /// <summary>
            /// Runs every rendered frame so the beam follows the body's core and aim smoothly.
            /// Timing and damage stay in FixedUpdate.
            /// </summary>
            public void Update()
            {
                updateAimRay();

                beam.transform.position = charBody.corePosition;
                beam.transform.rotation = Quaternion.LookRotation(aimRay.direction);
            }

            public void FixedUpdate()
            {
                updateAimRay();

                stopwatch += Time.fixedDeltaTime;

                // The cap is checked before the switch, so a timed-out run reaches the STOP branch
                // in the same step.
                if (stopwatch >= globalLifetime)
                {
                    state = SolGateState.STOP;
                }

                switch (state)
                {
                    default:
                        break;

                    case SolGateState.CHARGE:
                        // The stopwatch resets here, so firingTime is counted from the moment
                        // firing starts, not from activation.
                        if (stopwatch > initialCharge)
                        {
                            stopwatch = 0f;
                            state = SolGateState.FIRE;

                            // The returned playing id is kept so this looping sound can be stopped
                            // by id later.
                            loopID = AkSoundEngine.PostEvent(1264051754u, base.gameObject);

                            beamStart.Stop();
                            mainBeam.Play();
                        }
                        break;

                    case SolGateState.FIRE:

                        // Accumulates only while firing, so charge time never counts toward the
                        // first tick.
                        fireTimer += Time.fixedDeltaTime;

                        if (stopwatch < firingTime)
                        {
                            // The strict comparison, together with resetting to 0 rather than
                            // subtracting, means each gap between ticks is a whole number of fixed
                            // steps at or past the tick rate. Leftover time is dropped.
                            if (fireTimer > StaticValues.solGateTickRate)
                            {
                                // The shot is re-aimed from the ray refreshed at the top of this
                                // step, so it follows the player's current aim.
                                attack.aimVector = aimRay.direction;
                                attack.origin = aimRay.origin;
                                attack.Fire();

                                fireTimer = 0f;
                            }
                        }
                        // When the stopwatch equals firingTime exactly, neither branch runs; the
                        // next step is the one that stops.
                        if (stopwatch > firingTime)
                        {
                            state = SolGateState.STOP;

                            // Plays the end sound at the moment firing stops by timeout.
                            AkSoundEngine.PostEvent(633717736u, base.gameObject);
                        }

                        break;

                    case SolGateState.STOP:

                        EndSolGate();
                        break;
                }

                // This runs after the switch, so a stop caused by pressing a skill takes effect on
                // the next fixed step. Skill presses during the charge phase are ignored.
                if (state == SolGateState.FIRE || state == SolGateState.STOP)
                {
                    if (charBody.inputBank.skill1.down || charBody.inputBank.skill2.down || charBody.inputBank.skill3.down || charBody.inputBank.skill4.down)
                    {
                        state = SolGateState.STOP;
                    }
                }
            }

            /// <summary>
            /// The beam is destroyed locally and, when running as server, through NetworkServer as
            /// well. The handler then destroys itself through instance.
            /// </summary>
            public void EndSolGate()
            {
                mainBeam.Stop();
                AkSoundEngine.StopPlayingID(loopID);

                Destroy(beam);
                if (NetworkServer.active)
                {
                    NetworkServer.Destroy(beam);
                }

                Destroy(instance);
            }

            /// <summary>
            /// Called from Start, Update and FixedUpdate so the visuals and the shots both use the
            /// latest aim.
            /// </summary>
            public void updateAimRay()
            {
                aimRay = charBody.inputBank.GetAimRay();
            }

            /// <summary>
            /// Returns false only for hits that have no hurtbox. Every hurtbox hit returns true,
            /// whether or not it dealt damage or caused a burn.
            /// </summary>
            public bool laserHitCallback(BulletAttack bulletRef, ref BulletHit hitInfo)
            {
                if (hitInfo.hitHurtBox)
                {
                    if (hitInfo.hitHurtBox.healthComponent.body.teamComponent._teamIndex != TeamIndex.Player)
                    {
                        // Damage goes to the HealthComponent on the hit entity object, while the
                        // team check above reads it through the hurtbox.
                        var healthComponent = hitInfo.entityObject.GetComponent<HealthComponent>();

                        DamageInfo damageInfo = new DamageInfo();
                        // Uses the body's current damage and rolls a crit for each hit, so stat
                        // changes during the beam apply right away.
                        damageInfo.damage = StaticValues.solGateDamageCoefficient * charBody.damage;
                        damageInfo.force = Vector3.zero;
                        damageInfo.damageType = DamageType.Generic;
                        damageInfo.attacker = charBody.gameObject;
                        damageInfo.inflictor = charBody.gameObject;
                        damageInfo.position = hitInfo.point;
                        damageInfo.crit = charBody.RollCrit();

                        healthComponent.TakeDamage(damageInfo);
                    }

                    // Unity's integer Random.Range excludes the upper bound, so this gives 1 to
                    // 10.
                    int igniteChance = UnityEngine.Random.Range(1, 11);

                    //funny luck bullshitery
                    float multiplier = charBody.master.luck;
                    // Luck is raised to at least 1, so zero or negative luck never lowers the
                    // chance below the base.
                    if (multiplier < 1)
                    {
                        multiplier = 1;
                    }

                    // With a multiplier of 1, rolls 4 to 10 pass, which is 7 in 10 or 70%. With
                    // luck 2, rolls 2 to 10 pass, giving 90%. From luck 4 upward every roll
                    // passes.
                    if ((igniteChance * multiplier) >= 4)
                    {
                        // The team is checked again here because the roll above happens for every
                        // hurtbox hit, player targets included.
                        if (hitInfo.hitHurtBox.healthComponent.body.teamComponent._teamIndex != TeamIndex.Player)
                        {
                            InflictDotInfo inflictDotInfo = default(InflictDotInfo);
                            inflictDotInfo.attackerObject = charBody.gameObject;
                            inflictDotInfo.victimObject = hitInfo.hitHurtBox.healthComponent.body.gameObject;
                            // The burn lasts 5 seconds at a damage multiplier of 1.
                            inflictDotInfo.duration = 5;
                            inflictDotInfo.damageMultiplier = 1;
                            inflictDotInfo.dotIndex = DotController.DotIndex.Burn;

                            // The info is passed by ref so the attacker's inventory can upgrade
                            // the burn before it is inflicted.
                            StrengthenBurnUtils.CheckDotForUpgrade(charBody.inventory, ref inflictDotInfo);

                            DotController.InflictDot(ref inflictDotInfo);
                        }

                        return true;
                    }

                    return true;
                }

                return false;
            }
        }
    }
}
