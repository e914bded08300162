using RoR2;
using UnityEngine;

namespace WispMod.Modules.Survivors
{
    public class MaxHealthController : MonoBehaviour
    {
        public int secondsToAdd = 0;
        private float buffduration = 30f;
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
            if (stopwatch > buffduration + secondsToAdd)
            {
                body.baseMaxHealth -= 300f;
                enabled = false;
                Destroy(instance);
            }
        }
    }
}
