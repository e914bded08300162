using EntityStates;
using RoR2;
using RoR2.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WispMod.SkillStates;

namespace WispMod.Modules.Survivors
{
    /// <summary>
    /// Lives on the Wisp's body: the gun's pose, Fulmin's firing mode and magazine, the mote count,
    /// the aimed-at mote, the Will-O-Wisp clone's timer and the Nukor beam.
    /// </summary>
    public class WispController : MonoBehaviour
    {
        public enum GunState
        {
            HOLSTER,
            RUN,
            SHOOT
        }

        public GunState gunState = GunState.RUN;
        private GunState targetGunState = GunState.RUN;
        private float transitionStopwatch;
        public bool firedRecently;
        /// <summary>
        /// Time since the last shot; the magazine starts refilling fulminRechargeWait after it.
        /// </summary>
        public float stopwatch;
        public float resetToRunStopwatch;
        public float gunHoldStateTime = 0.15f;
        public float gunTransitionTime = 0.1f;
        private float ammoRechargeStopwatch;

        /// <summary>
        /// Placed motes, shared by every Wisp, counted again from 0 at each stage.
        /// </summary>
        public static int currentnumberofmotes = 0;
        public static int maxnumberofmotes = 6;
        public int backupaddition = 0;
        /// <summary>
        /// The player's own mote nearest the aim, within 30 degrees of it; none when no mote of
        /// theirs stands there. Looked up when read, since only Breach Surge's hold asks for it.
        /// </summary>
        public Transform targettedMote
        {
            get
            {
                Ray aimRay = body.inputBank.GetAimRay();
                float bestAngle = 30f;
                Transform target = null;
                foreach (MoteController mote in FindObjectsOfType<MoteController>())
                {
                    float angle = Vector3.Angle(aimRay.direction, mote.transform.position - aimRay.origin);
                    if (mote.netID == body.masterObjectId && angle < bestAngle)
                    {
                        bestAngle = angle;
                        target = mote.transform;
                    }
                }
                return target;
            }
        }

        public float wispStopwatch;
        public Vector3 originalLoc;
        public Vector3 aimDir;
        public bool hasFiredClone;
        public GameObject CustomUIObject;
        public Image willOWisptimeleft;

        public bool isShootingNukor;
        public ParticleSystem roarShockwaveParticle;
        private GameObject nukorBeam;

        private CharacterBody body;
        private ChildLocator childLocator;
        private Animator animator;
        private EntityStateMachine weaponMachine;

        public void Start()
        {
            body = GetComponent<CharacterBody>();
            Transform model = body.modelLocator.modelTransform;
            childLocator = model.GetComponent<ChildLocator>();
            animator = model.GetComponent<Animator>();
            weaponMachine = EntityStateMachine.FindByCustomName(gameObject, "Weapon");
            roarShockwaveParticle = childLocator.FindChild("RoarShockwave").GetComponent<ParticleSystem>();
            CustomUIObject = new GameObject("WillOWispTimeLeft");
            // On the HUD of the local player viewing this body, under its main canvas.
            HUD hud = HUD.readOnlyInstanceList.FirstOrDefault(h => h.targetBodyObject == gameObject);
            if (hud)
            {
                CustomUIObject.transform.SetParent(hud.mainContainer.transform, false);
            }
            willOWisptimeleft = CustomUIObject.AddComponent<Image>();
            CustomUIObject.SetActive(false);
        }

        public void SetNewTransitionTarget(GunState target)
        {
            if (target != targetGunState)
            {
                targetGunState = target;
                transitionStopwatch = 0f;
            }
        }

        public void Update()
        {
            if (body.isPlayerControlled && (Input.GetAxis("Mouse ScrollWheel") != 0f || Input.GetButtonDown("DPadDown")))
            {
                SwitchFiringMode();
            }
        }

        private void SwitchFiringMode()
        {
            GenericSkill primary = body.skillLocator.primary;
            if (primary.skillDef == Wisp.fulminAutoSkillDef)
            {
                primary.SetSkillOverride(this, Wisp.fulminSemiSkillDef, GenericSkill.SkillOverridePriority.Replacement);
            }
            else if (primary.skillDef == Wisp.fulminSemiSkillDef)
            {
                primary.UnsetSkillOverride(this, Wisp.fulminSemiSkillDef, GenericSkill.SkillOverridePriority.Replacement);
            }
        }

        public void FixedUpdate()
        {
            stopwatch += Time.fixedDeltaTime;
            UpdateGunPose();
            RechargeAmmo();

            GenericSkill secondary = body.skillLocator.secondary;
            if (currentnumberofmotes >= maxnumberofmotes)
            {
                secondary.SetSkillOverride(this, Wisp.emptyMoteSkillDef, GenericSkill.SkillOverridePriority.Replacement);
            }
            else
            {
                secondary.UnsetSkillOverride(this, Wisp.emptyMoteSkillDef, GenericSkill.SkillOverridePriority.Replacement);
            }

            if (hasFiredClone)
            {
                wispStopwatch += Time.fixedDeltaTime;
                willOWisptimeleft.fillAmount = 1f - wispStopwatch / StaticValues.willowispDuration;
                if (wispStopwatch >= StaticValues.willowispDuration)
                {
                    // Time is up: the reactivation teleports to the clone and cleans up after it.
                    hasFiredClone = false;
                    weaponMachine.SetNextState(new WillOWispReactivate());
                }
            }
        }

        /// <summary>
        /// After the last shot the gun holds its pose for gunHoldStateTime, then goes back to RUN;
        /// a new pose is taken once gunTransitionTime has passed.
        /// </summary>
        private void UpdateGunPose()
        {
            if (firedRecently && weaponMachine.IsInMainState())
            {
                resetToRunStopwatch += Time.fixedDeltaTime;
                if (resetToRunStopwatch >= gunHoldStateTime)
                {
                    firedRecently = false;
                    SetNewTransitionTarget(GunState.RUN);
                }
            }
            if (gunState != targetGunState)
            {
                transitionStopwatch += Time.fixedDeltaTime;
                if (transitionStopwatch >= gunTransitionTime)
                {
                    gunState = targetGunState;
                    animator.SetInteger("gunState", (int)gunState);
                }
            }
        }

        /// <summary>
        /// Fulmin refills like a shield: fulminRechargeWait after the last shot, one ammo every
        /// fulminRechargeInterval until the magazine is full.
        /// </summary>
        private void RechargeAmmo()
        {
            GenericSkill primary = body.skillLocator.primary;
            bool isFulmin = primary.skillDef == Wisp.fulminAutoSkillDef || primary.skillDef == Wisp.fulminSemiSkillDef;
            if (!isFulmin || stopwatch < StaticValues.fulminRechargeWait || primary.stock >= primary.maxStock)
            {
                ammoRechargeStopwatch = 0f;
                return;
            }
            ammoRechargeStopwatch += Time.fixedDeltaTime;
            while (ammoRechargeStopwatch >= StaticValues.fulminRechargeInterval && primary.stock < primary.maxStock)
            {
                ammoRechargeStopwatch -= StaticValues.fulminRechargeInterval;
                primary.stock++;
            }
        }

        public void PlayNukorBeam()
        {
            if (!nukorBeam)
            {
                nukorBeam = Instantiate(Assets.NukorBeam, childLocator.FindChild("NukorMuzzle"));
            }
            nukorBeam.GetComponent<ParticleSystem>().Play();
            isShootingNukor = true;
        }

        public void StopNukorBeam()
        {
            if (nukorBeam)
            {
                nukorBeam.GetComponent<ParticleSystem>().Stop();
            }
            isShootingNukor = false;
        }

        public void OnDestroy()
        {
            Destroy(CustomUIObject);
            Destroy(nukorBeam);
        }
    }
}
