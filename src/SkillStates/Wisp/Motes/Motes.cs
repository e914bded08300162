/*
 * Controls the mote seeds that orbit a player. MoteSeedSpinner follows its player half a unit
 * higher and starts rotating once it holds at least one seed reference. It destroys its own object
 * after both seeds are gone. Each MoteSeedComponent, once given a spinner, flies from its starting
 * point to one of the spinner's children over moteSeedFlyTimer and then rides that child. A seed
 * destroys itself when its target loses the matching mote buff or disappears. SpinnerContainer
 * checks every 20 seconds and removes itself once its spinner is gone.
 */
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using EntityStates;
using R2API.Utils;
using WispMod.Modules;
using WispMod.SkillStates;
using WispMod.Modules.Networking;
using R2API.Networking.Interfaces;
using WispMod.SkillStates.Wisp.Motes;
using RoR2.Orbs;
using WispMod.SkillStates.Wisp;
using R2API.Networking;
using UnityEngine.AddressableAssets;

namespace WispMod.SkillStates.Wisp.Motes
{
    internal class MoteSeedComponent : NetworkBehaviour
    {
        /// <summary>
        /// Selects both the spinner child (1 for health, 0 for haste) and the buff that keeps the
        /// seed alive.
        /// </summary>
        public bool isHealthMote;
        public bool isFlyingFromMote;
        public GameObject spinner;
        public Vector3 startingPos;
        public Vector3 currentPosition;
        public GameObject targetPlayer;
        CharacterBody targetBody;
        public float stopwatch;
        public Transform endTransform;
        private bool readyToStart;

        public void Awake()
        {
            isFlyingFromMote = true;
            stopwatch = 0;
            // The flight starts from wherever the object stands when Awake runs.
            startingPos = gameObject.transform.position;
            readyToStart = false;
            if (spinner) {
                endTransform = spinner.transform.GetChild(isHealthMote ? 1 : 0);
                readyToStart = true;
            }


        }

        public void LerpPosition()
        {
            // The lerp factor is stopwatch divided by the fly time, and Vector3.Lerp clamps it to
            // 0 to 1. For example, with a fly time of 0.5 and a stopwatch of 0.25, the seed is
            // halfway. Because the spinner turns while the seed flies, the path curves.
            currentPosition = Vector3.Lerp(startingPos, endTransform.position, stopwatch/StaticValues.moteSeedFlyTimer);

            // After the flight ends, Update snaps the seed onto the spinner child every frame.
            if (stopwatch > StaticValues.moteSeedFlyTimer) { isFlyingFromMote = false;};
        }

        public void UpdateEndPosition()
        {
            gameObject.transform.position = currentPosition;
        }

        public void Update()
        {

            // Repeats the child lookup every frame, so a spinner assigned after Awake still starts
            // the seed.
            if (spinner)
            {
                endTransform = spinner.transform.GetChild(isHealthMote ? 1 : 0);
                readyToStart = true;
            }
            if (spinner && targetPlayer && readyToStart)
            {
                // The body is looked up once and then cached.
                if (!targetBody)
                {
                    targetBody = targetPlayer.GetComponent<CharacterBody>();
                }
                // Advances by the frame time, so flight speed does not depend on the frame rate.
                stopwatch += Time.deltaTime;
                if (isFlyingFromMote)
                {
                    LerpPosition();
                    UpdateEndPosition();

                }
                if (!isFlyingFromMote)
                {
                    currentPosition = endTransform.position;
                    UpdateEndPosition();
                }

                if (targetBody)
                {
                    // Destroying the seed makes the spinner's reference to it compare as null in
                    // Unity. This is how the spinner learns that the seed is gone.
                    if (!targetBody.HasBuff(isHealthMote ? Modules.Buffs.healthmoteBuff.buffIndex : Modules.Buffs.hastemoteBuff.buffIndex))
                    {
                        CleanUp();
                    }
                }
            }

            if (readyToStart)
            {
                // Once started, the seed is removed as soon as its target object no longer exists.
                if (!targetPlayer)
                {
                    CleanUp();
                }
            }
        }
        public void CleanUp()
        {
            Destroy(gameObject);
        }
    }

    internal class MoteSeedSpinner : NetworkBehaviour
    {
        public GameObject healthSeed; //when the seed components are spawned, they're kept as references within this compoenent. if they both go null, destroy this, too.
        public GameObject hasteSeed;
        public Transform spinner;
        /// <summary>
        /// Set once both seed references are gone after rotation has begun.
        /// </summary>
        private bool prepareForDeletion;
        private bool startedRotating;
        public GameObject playerObj;
        public void Awake()
        {
            healthSeed = null;
            hasteSeed = null;
            prepareForDeletion = false;
            startedRotating = false;
            spinner = this.transform;
        }

        public void Update()
        {
            if (playerObj) {
                spinner.position = new Vector3(playerObj.transform.position.x, playerObj.transform.position.y + 0.5f, playerObj.transform.position.z);
                // Deletion is checked only after rotation starts, so a spinner whose seeds are not
                // yet assigned is not removed right away.
                if (!startedRotating) {
                    if (healthSeed || hasteSeed) 
                    {
                        startedRotating = true;
                    }
                    
                }
                if (startedRotating) 
                {
                    // 45 degrees per second, scaled by the frame time.
                    spinner.Rotate(0, 45 * Time.deltaTime, 0, Space.Self);
                    if (!healthSeed && !hasteSeed) 
                    {
                        prepareForDeletion = true;
                    }
                    
                }
                // Nothing runs while playerObj is missing, so the spinner then stays where it is.
                if (prepareForDeletion) 
                {
                    CleanUp();
                }
            }
        }

        public void CleanUp()
        {
            Destroy(this.gameObject);
        }
    }
    public class SpinnerContainer : NetworkBehaviour
    {
        public GameObject spinner;
        public float stopwatch;

        public void Awake()
        {
            stopwatch = 0;
        }

        public void FixedUpdate()
        {
            stopwatch += Time.fixedDeltaTime;
            // Resets every 20 seconds. Only this component is removed, not its game object.
            if (stopwatch > 20f) {
                if (!spinner) {
                    Destroy(this);
                }
                stopwatch = 0f; 
            }

        }
    }
}
