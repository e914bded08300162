using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using WispMod.Modules;

namespace WispMod.SkillStates.Wisp.WillOWisp
{
    /// <summary>
    /// On the spectral image's master: moves its body along moveDir at willowispSpeed a second,
    /// scaled by the caster's move speed against the Wisp's base move speed.
    /// </summary>
    public class WillOWispController : MonoBehaviour
    {
        public Vector3 moveDir;
        public NetworkInstanceId objID;
        public float speedScaling = StaticValues.baseMovementSpeed;

        private CharacterMaster master;

        public void Awake()
        {
            master = GetComponent<CharacterMaster>();
        }

        public void FixedUpdate()
        {
            CharacterBody body = master.GetBody();
            if (body)
            {
                float speed = StaticValues.willowispSpeed * speedScaling / StaticValues.baseMovementSpeed;
                body.transform.position += moveDir.normalized * speed * Time.fixedDeltaTime;
            }
        }
    }
}
