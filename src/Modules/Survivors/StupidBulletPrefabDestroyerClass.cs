/*
 * Removes a tracer and its beam about half a second after the object wakes: Awake caches the
 * Tracer's beam object, and Update, adding up frame time, destroys both.
 */
using EntityStates;
using On;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


namespace WispMod.Modules.Survivors
{
    internal class StupidBulletPrefabDestroyerClass : MonoBehaviour
    {
        public float stopwatch;
        public GameObject laserLine;

        public void Awake()
        {
            stopwatch = 0;
            // Requires a Tracer on the same object when Awake runs.
            laserLine = gameObject.GetComponent<Tracer>().beamObject;
        }

        // Update is called once per frame
        public void Update()
        {
            stopwatch += Time.deltaTime;
            if (stopwatch >= 0.5f)
            {
                Destroy(laserLine);
                Destroy(gameObject);
            }
        }
    }
}
