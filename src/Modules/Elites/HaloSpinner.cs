/*
 * Spins the first three child objects of whatever it is attached to around their own local Y axes,
 * each at a fixed rate in degrees per second scaled by frame time, so the turn speed does not
 * depend on frame rate.
 */
using R2API;
using RoR2;
using UnityEngine;

namespace WispMod.Modules.Elites
{
    class HaloSpinner : MonoBehaviour
    {
        GameObject child1;
        GameObject child2;
        GameObject child3;

        public const float child1Speed = 10;
        public const float child2Speed = 35;
        public const float child3Speed = 100;

        public void Awake()
        {
            // The object needs at least three children, and their order matters: child 0 turns
            // slowest and child 2 fastest.
            child1 = base.gameObject.transform.GetChild(0).gameObject;
            child2 = base.gameObject.transform.GetChild(1).gameObject;
            child3 = base.gameObject.transform.GetChild(2).gameObject;
        }

        public void Start()
        {

        }

        public void Update()
        {
            // At 60 frames per second child 1 turns 10 / 60 ≈ 0.17 degrees per frame and child 3
            // about 1.67.
            child1.transform.Rotate(0, child1Speed * Time.deltaTime, 0, Space.Self);
            child2.transform.Rotate(0, child2Speed * Time.deltaTime, 0, Space.Self);
            child3.transform.Rotate(0, child3Speed * Time.deltaTime, 0, Space.Self);
        }

        public void OnDestroy()
        {
            Destroy(this);
        }
    }
}
