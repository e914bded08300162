/*
 * Channels a damaging beam. OnEnter creates the beam object, builds one BulletAttack and starts in
 * CHARGE. FixedUpdate then moves through CHARGE, FIRE and STOP, with stopwatch timing the windup
 * and then, after a reset, the firing period. In FIRE, a shot goes along the current aim ray each
 * time more than 0.05 s has built up, until solGateDuration passes or any skill button is pressed.
 * STOP stops the loop sound, plays the end sound and returns to the main state, while Update keeps
 * the beam at the body's core pointing along the aim.
 */
using EntityStates;
using EntityStates.Commando.CommandoWeapon;
using RoR2;
using R2API.Networking.Interfaces;
using R2API.Networking;
using WispMod.Modules.Networking;
using WispMod;
using UnityEngine;
using WispMod.Modules.Survivors;
using UnityEngine.Networking;
using WispMod.Modules;

namespace WispMod.SkillStates.Wisp
{
    internal class SolGateState : BaseSkillState
    {
        /// <summary>
        /// Times the windup in CHARGE, is reset on entering FIRE, then times the firing period.
        /// </summary>
        private float stopwatch;
        private CharacterBody charBody;

        private Ray aimRay;
        /// <summary>
        /// Time since the last shot in FIRE, reset to zero after each Fire call.
        /// </summary>
        private float fireTimer;

        private SolGateEnum state;

        private string muzzleString;

        private BulletAttack attack;

        /// <summary>
        /// Playing ID of the firing loop sound, started on entering FIRE and stopped in STOP and
        /// again in OnExit.
        /// </summary>
        private uint loopID;

        private WispMod.Modules.Survivors.WispController wispCon;

        private GameObject beam;

        private ParticleSystem mainBeam;

        private ParticleSystem beamStart;

        private float buttonHeldTimer;

        public override void OnEnter()
        {
            base.OnEnter();
            this.stopwatch = 0;
            charBody = gameObject.GetComponent<CharacterBody>();

            this.stopwatch = 0;
            this.fireTimer = 0;
            this.state = SolGateEnum.CHARGE;
            this.muzzleString = "Head";

            // The aim ray is read before the attack is built because its origin and direction seed
            // the attack.
            this.updateAimRay();
            base.characterBody.SetAimTimer(2.0f);

            this.buttonHeldTimer = 0.0f;

            // The beam exists on every instance. It is networked where the server is active, and
            // each instance destroys its own on exit.
            this.beam = Object.Instantiate(Modules.Assets.beam);
            if(NetworkServer.active) { NetworkServer.Spawn(beam); }

            // Child 0 is the sustained beam and child 1 the start effect. Both are stopped here so
            // that only the start effect, played at the end of OnEnter, shows during the windup.
            this.mainBeam = beam.transform.GetChild(0).GetComponent<ParticleSystem>();
            this.beamStart = beam.transform.GetChild(1).GetComponent<ParticleSystem>();
            mainBeam.Stop();
            beamStart.Stop();
            // Built once at entry, and only aimVector and origin are rewritten before each Fire,
            // so every other field stays fixed for the whole channel. That includes damage, taken
            // from charBody.damage at entry.
            this.attack = new BulletAttack
            {
                bulletCount = 1,
                aimVector = this.aimRay.direction,
                origin = this.aimRay.origin,
                damage = StaticValues.solGateDamageCoefficient * charBody.damage,
                damageColorIndex = DamageColorIndex.Default,
                damageType = DamageType.Generic,
                falloffModel = BulletAttack.FalloffModel.None,
                maxDistance = StaticValues.solGateRange,
                force = 0,
                hitMask = LayerIndex.CommonMasks.bullet,
                minSpread = 0,
                maxSpread = 0,
                isCrit = false,
                owner = base.gameObject,
                muzzleName = this.muzzleString,
                procChainMask = new ProcChainMask(),
                procCoefficient = StaticValues.solGateProcCoefficient,
                radius = 0.6f,
                sniper = false,
                stopperMask = LayerIndex.noCollision.mask,
                smartCollision = false,
                weapon = null,
                spreadPitchScale = 0,
                spreadYawScale = 0,
                queryTriggerInteraction = QueryTriggerInteraction.UseGlobal,
                hitEffectPrefab = FirePistol2.hitEffectPrefab,
                hitCallback = laserHitCallback
            };

            AkSoundEngine.PostEvent(3549786759, base.gameObject);
            // Only the body with this name token gets the firing animation and the gun holster.
            // For other bodies wispCon stays unset, and OnExit checks the same token before using
            // it.
            if (charBody.baseNameToken == ("POPCORN_WARFRAMEWISP_BODY_NAME"))
            {
                base.GetModelAnimator().SetBool("solGateFiring", true);

                base.PlayCrossfade("FullBody, Override", "SolGate", "ShootGun.playbackRate", 3.3f, 0.4f);

                wispCon = gameObject.GetComponent<WispMod.Modules.Survivors.WispController>();
                if (wispCon)
                {
                    wispCon.SetNewTransitionTarget(WispController.GunState.HOLSTER);
                }
            }
            this.beamStart.Play();
        }

        public override void OnExit()
        {
            if (charBody.baseNameToken == ("POPCORN_WARFRAMEWISP_BODY_NAME"))
            {
                base.GetModelAnimator().SetBool("solGateFiring", false);
                PlayAnimation("FullBody, Override", "BufferEmpty");
                wispCon.SetNewTransitionTarget(WispController.GunState.RUN);
            }

            AkSoundEngine.StopPlayingID(this.loopID);
            base.OnExit();

            this.mainBeam.Stop();
            this.beamStart.Stop();

            // On the server the networked copy is destroyed through NetworkServer, and elsewhere
            // the local instance is destroyed.
            if (NetworkServer.active) { NetworkServer.Destroy(beam); } else { Destroy(beam); }
        }

        /// <summary>
        /// Runs every rendered frame and refreshes the aim, so the beam visual follows the core
        /// position and aim direction between fixed ticks.
        /// </summary>
        public override void Update()
        {
            base.Update();
            this.updateAimRay();
            this.beam.transform.position = this.characterBody.corePosition;
            this.beam.transform.rotation = Quaternion.LookRotation(this.aimRay.direction);
        }

        public override void FixedUpdate()
        {
            this.stopwatch += Time.fixedDeltaTime;
            this.updateAimRay();
            switch (this.state)
            {
                case SolGateEnum.CHARGE:
                    // Stopwatch is reset so the firing period is measured from this switch, and
                    // the start effect gives way to the main beam.
                    if (this.stopwatch > StaticValues.solGateWindupTime)
                    {
                        this.stopwatch = 0;
                        this.loopID = AkSoundEngine.PostEvent(1264051754, gameObject);
                        this.state = SolGateEnum.FIRE;
                        beamStart.Stop();
                        this.mainBeam.Play();
                    }
                    break;
                case SolGateEnum.FIRE:
                    base.characterBody.SetAimTimer(2.0f);
                    fireTimer += Time.fixedDeltaTime;

                    // A cancel only sets STOP. The firing block below still runs on this tick
                    // because it tests stopwatch rather than state, and the STOP case runs on the
                    // next tick.
                    this.CheckCancel();

                    if (this.stopwatch < StaticValues.solGateDuration)
                    {
                        // Shots need more than 0.05 s of built-up time: with a fixed step of 0.02
                        // s the timer reaches 0.06 on the third tick, giving one shot every three
                        // ticks.
                        if (this.fireTimer > 0.05)
                        {
                            this.attack.aimVector = this.aimRay.direction;
                            this.attack.origin = this.aimRay.origin;
                            this.attack.Fire();
                            this.fireTimer = 0;
                        }
                    }

                    // On a tick where stopwatch equals the duration exactly, the beam neither
                    // fires nor stops, and the next tick ends it.
                    if (this.stopwatch > StaticValues.solGateDuration)
                    {
                        // The second argument fades the loop out over 100 milliseconds.
                        AkSoundEngine.StopPlayingID(this.loopID, 100);
                        this.mainBeam.Stop();
                        this.state = SolGateEnum.STOP;
                    }
                    break;
                case SolGateEnum.STOP:
                    // Stopping the loop again here covers the cancel path, which leaves FIRE
                    // without stopping it.
                    AkSoundEngine.StopPlayingID(this.loopID, 100);
                    AkSoundEngine.PostEvent(633717736, gameObject);
                    this.outer.SetNextStateToMain();
                    break;
            }

        }

        public void updateAimRay()
        {
            this.aimRay = this.charBody.inputBank.GetAimRay();
        }

        /// <summary>
        /// Called only in FIRE, so pressing a skill button during the windup does not cancel.
        /// </summary>
        public void CheckCancel()
        {
            if (this.characterBody.inputBank.skill1.down
                || this.characterBody.inputBank.skill2.down
                || this.characterBody.inputBank.skill3.down
                || this.characterBody.inputBank.skill4.down)
            {
                this.state = SolGateEnum.STOP;
            }
        }

        /// <summary>
        /// For non-player hurtboxes this applies its own hit of 1× damage with a crit roll,
        /// and may add burn. Hits without a hurtbox return false.
        /// </summary>
        public bool laserHitCallback(BulletAttack bulletRef, ref BulletAttack.BulletHit hitInfo)
        {
            if (hitInfo.hitHurtBox)
            {
                if (hitInfo.hitHurtBox.healthComponent.body.teamComponent._teamIndex != TeamIndex.Player)
                {
                    // Damage goes to the HealthComponent found on the hit entity object, with the
                    // caster as both attacker and inflictor.
                    HealthComponent victim = hitInfo.entityObject.GetComponent<HealthComponent>();

                    DamageInfo damageInfo = new DamageInfo();
                    damageInfo.damage = (StaticValues.solGateDamageCoefficient * charBody.damage);
                    damageInfo.force = Vector3.zero;
                    damageInfo.damageType = DamageType.Generic;
                    damageInfo.attacker = charBody.gameObject;
                    damageInfo.inflictor = charBody.gameObject;
                    damageInfo.position = hitInfo.point;
                    damageInfo.crit = charBody.RollCrit();

                    victim.TakeDamage(damageInfo);

                }
                // The integer Range excludes the max, so rolls are 1 to 10. Luck is floored at 1.
                // At luck 1, burn needs 4 to 10 (7 in 10). At luck 2 it needs 2 to 10 (9 in 10).
                int randomRoll = UnityEngine.Random.Range(1, 11);
                float luck = base.characterBody.master.luck;
                if (luck < 1) luck = 1;
                if ((randomRoll * luck) >= 4)
                {
                    // The roll happens for every hurtbox hit, but burn is only applied when the
                    // victim's team is not Player.
                    if (hitInfo.hitHurtBox.healthComponent.body.teamComponent._teamIndex != TeamIndex.Player)
                    {
                        // Inflict Burn because we have a lucky roll.
                        InflictDotInfo inflictDotInfo = new InflictDotInfo();
                        inflictDotInfo.attackerObject = charBody.gameObject;
                        inflictDotInfo.victimObject = hitInfo.hitHurtBox.healthComponent.body.gameObject;
                        inflictDotInfo.duration = 5f;
                        inflictDotInfo.damageMultiplier = 1.0f;
                        inflictDotInfo.dotIndex = DotController.DotIndex.Burn;
                        // The info is passed by ref so the inventory check can change it before
                        // the burn is inflicted.
                        StrengthenBurnUtils.CheckDotForUpgrade(charBody.inventory, ref inflictDotInfo);
                        DotController.InflictDot(ref inflictDotInfo);
                        return true;
                    }
                }
                return true;
            }
            return false;
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Stun;
        }

        /// <summary>
        /// Values start at 1. The state starts at CHARGE and only moves forward, from CHARGE to
        /// FIRE and from FIRE to STOP.
        /// </summary>
        private enum SolGateEnum : ushort
        {
            CHARGE = 1,
            FIRE = 2,
            STOP = 3
        }
    }
}
