/*
 * Runs a placed mote. Every pulse interval it finds bodies within its radius on allowed teams and
 * gives each a timed health or haste buff. It also ensures each of those bodies has a seed spinner
 * holding a seed of the mote's type. Health motes add a flat max-health bonus through
 * MaxHealthController, which later removes it. Awake clears moteTypeSet and nothing pulses until
 * it is true, so the spawner sets ishealthmote, secondsToAdd and moteTypeSet after instantiation.
 */
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.SkillStates.Wisp.Motes;

namespace WispMod.Modules.Survivors
{
    public class MoteController : NetworkBehaviour
    {
        public ChildLocator child;
        public Animator anim;
        public float radius = StaticValues.moteRadius;
        public float pulsetimer;
        public bool isMaxNumber;

        private float buffduration = StaticValues.moteBuffDuration;

        public bool ishealthmote;
        public int secondsToAdd = 0;
        public bool moteTypeSet;

        public MaxHealthController maxcon;

        public void Awake()
        {
            moteTypeSet = false;
        }

        public List<HurtBox> target;
        public NetworkInstanceId netID;

        public void BullseyeSearchUpdate()
        {
            // The Player team is always included; config flags can add the Monster, Lunar and Void
            // teams.
            TeamMask mask = new TeamMask();
            mask.AddTeam(TeamIndex.Player);
            if (Config.motesCanBuffEnemies.Value)
                mask.AddTeam(TeamIndex.Monster);
            if (Config.motesCanBuffLunars.Value)
                mask.AddTeam(TeamIndex.Lunar);
            if (Config.motesCanBuffVoid.Value)
                mask.AddTeam(TeamIndex.Void);

            // A 360-degree angle makes the random direction irrelevant. The search therefore
            // covers the whole sphere within the radius, nearest first, without line of sight.
            BullseyeSearch bullseyeSearch = new BullseyeSearch
            {
                teamMaskFilter = mask,
                filterByLoS = false,
                searchOrigin = gameObject.transform.position,
                searchDirection = UnityEngine.Random.onUnitSphere,
                sortMode = BullseyeSearch.SortMode.Distance,
                maxDistanceFilter = radius,
                maxAngleFilter = 360f
            };
            bullseyeSearch.RefreshCandidates();
            // The mote's own object is excluded from the results.
            bullseyeSearch.FilterOutGameObject(gameObject);
            target = bullseyeSearch.GetResults().ToList();
        }

        public void HealthMote(CharacterBody body)
        {
            body.AddTimedBuffAuthority(Buffs.healthmoteBuff.buffIndex, buffduration + secondsToAdd);
            // The bonus is added only when the body has no MaxHealthController. A body that
            // already has one just gets its countdown reset. Repeated pulses therefore keep a
            // single +moteHealth instead of stacking it.
            if (!body.gameObject.GetComponent<MaxHealthController>())
            {
                maxcon = body.gameObject.AddComponent<MaxHealthController>();
                body.baseMaxHealth += StaticValues.moteHealth;
                // instance gives MaxHealthController a reference to itself so it can destroy
                // itself when time runs out.
                maxcon.instance = maxcon;
                maxcon.secondsToAdd = secondsToAdd;
            }
            else
            {
                maxcon = body.gameObject.GetComponent<MaxHealthController>();
                if (maxcon)
                    maxcon.stopwatch = 0f;
            }
        }

        public void HasteMote(CharacterBody body)
        {
            body.AddTimedBuffAuthority(Buffs.hastemoteBuff.buffIndex, buffduration + secondsToAdd);
        }

        public void SeedSpawnerChecker(GameObject playerObj)
        {
            // Each body gets at most one SpinnerContainer and one spinner; both are created on
            // first need and reused afterwards.
            SpinnerContainer container = playerObj.GetComponent<SpinnerContainer>();
            if (!container)
                container = playerObj.AddComponent<SpinnerContainer>();
            GameObject spinnerobj = container.spinner;
            if (!spinnerobj)
            {
                spinnerobj = UnityEngine.Object.Instantiate(Assets.spinnerPrefab, playerObj.transform.position, Quaternion.identity);
                container.spinner = spinnerobj;
            }

            MoteSeedSpinner spinner = spinnerobj.GetComponent<MoteSeedSpinner>();
            spinner.playerObj = playerObj;

            // A seed is spawned only if the spinner lacks one of this mote's type. Each spinner
            // therefore holds at most one health seed and one haste seed.
            bool seedpresent = ishealthmote ? spinner.healthSeed : spinner.hasteSeed;

            if (!seedpresent)
            {
                // The seed appears at the mote's position and is linked to both the spinner and
                // the target body.
                GameObject seedobject = UnityEngine.Object.Instantiate(ishealthmote ? Assets.healthSeedPrefab : Assets.hasteSeedPrefab, gameObject.transform.position, Quaternion.identity);
                MoteSeedComponent seedcomp = seedobject.GetComponent<MoteSeedComponent>();
                seedcomp.isHealthMote = ishealthmote;
                seedcomp.spinner = spinnerobj;
                seedcomp.targetPlayer = playerObj;
                if (ishealthmote)
                {
                    spinner.healthSeed = seedobject;
                }
                else
                {
                    spinner.hasteSeed = seedobject;
                }
            }
        }

        public void FixedUpdate()
        {
            pulsetimer += Time.fixedDeltaTime;
            // The timer resets only after a pulse with moteTypeSet true. Before that it keeps
            // growing, so the first pulse comes on the first step after the type is set.
            if (pulsetimer > StaticValues.pulseTimer)
            {
                if (moteTypeSet)
                {
                    BullseyeSearchUpdate();
                    if (target != null)
                    {
                        foreach (HurtBox singletarget in target)
                        {
                            if (singletarget)
                            {
                                if (singletarget.healthComponent && singletarget.healthComponent.body)
                                {
                                    if (ishealthmote)
                                        HealthMote(singletarget.healthComponent.body);
                                    else
                                        HasteMote(singletarget.healthComponent.body);
                                    SeedSpawnerChecker(singletarget.healthComponent.body.gameObject);
                                }
                            }
                        }
                    }
                    pulsetimer = 0f;
                    // The list is emptied after each pulse; the next search rebuilds it.
                    if (target != null)
                        target.Clear();
                }
            }
        }
    }
}
