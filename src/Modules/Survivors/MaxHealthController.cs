/*
 * Removes a mote's max-health bonus after a countdown. It counts fixed-step time; once past
 * moteBuffDuration plus secondsToAdd, it subtracts moteHealth from base max health and destroys
 * itself. MoteController adds the bonus, sets instance and secondsToAdd, and restarts the
 * countdown by zeroing stopwatch.
 */
using RoR2;
using UnityEngine;

namespace WispMod.Modules.Survivors
{
    public class MaxHealthController : MonoBehaviour
    {
        public int secondsToAdd = 0;
        private float buffduration = StaticValues.moteBuffDuration;
        public CharacterBody body;
        public float stopwatch;
        public MaxHealthController instance;


        public void Awake()
        {
            body = gameObject.GetComponent<CharacterBody>();
            stopwatch = 0f;
        }

        public void FixedUpdate()
        {
            stopwatch += Time.fixedDeltaTime;
            // For example, with a duration of 10 and secondsToAdd of 2, the bonus is removed on
            // the first step after 12 seconds.
            if (stopwatch > buffduration + secondsToAdd)
            {
                body.baseMaxHealth -= StaticValues.moteHealth;
                enabled = false;
                Destroy(instance);
            }
        }
    }
}
