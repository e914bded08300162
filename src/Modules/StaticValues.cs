/*
 * Holds the mod's tuning numbers as compile-time constants, grouped under survivor stats, weapons,
 * abilities and achievement thresholds. Because they are const, each value is copied into the code
 * that reads it when the assembly is built, so a change takes effect only after a rebuild.
 */
namespace WispMod.Modules
{
    /// <summary>
    /// Static and internal, so it is never instantiated and its values are reachable only from
    /// inside this assembly.
    /// </summary>
    internal static class StaticValues
    {
        // Survivor values ----------------------------------------------------------------------------------------------
        internal const float baseHealth = 300f;
        /// <summary>
        /// Float constants carry the f suffix because an unsuffixed decimal literal is a double,
        /// which does not convert implicitly to float.
        /// </summary>
        internal const float healthGrowth = 20f;
        internal const float baseRegen = 0f;
        internal const float regenGrowth = 0f;
        internal const float baseArmor = 20f;
        internal const float armorGrowth = 0f;
        internal const float baseDamage = 12f;
        internal const float damageGrowth = 2f;
        internal const float baseAttackSpeed = 1f;
        internal const float attackSpeedGrowth = 0f;
        internal const float baseMovementSpeed = 9f;
        internal const float baseCrit = 1f;
        internal const float critGrowth = 1f;
        /// <summary>
        /// An int rather than a float, since it is a whole count.
        /// </summary>
        internal const int jumpCount = 2;

        // Fulmin values ------------------------------------------------------------------------------------------------
        internal const int fulminMaxAmmo = 60;
        internal const float fulminRechargeInterval = 0.033f; // 1.98 seconds to full recharge
        internal const float fulminRechargeWait = 1.5f;

        internal const float fulminBulletLifetime = 0.5f;

        internal const float fulminSemiDamageCoefficient = 10f;
        internal const float fulminSemiProcCoefficient = 0.5f;
        internal const float fulminSemiRange = 256f;
        internal const float fulminSemiRecoil = 3f;
        internal const int fulminSemiBulletCount = 5;
        /// <summary>
        /// The fulmin maximum of 60 divides evenly by this 10 and by the auto mode's 1, giving 6
        /// and 60.
        /// </summary>
        internal const int fulminSemiAmmoConsumption = 10;

        internal const float fulminAutoDamageCoefficient = 0.65f;
        internal const float fulminAutoProcCoefficient = 1.25f;
        internal const float fulminAutoRange = 256f;
        internal const float fulminAutoRecoil = 1.5f;
        internal const int fulminAutoAmmoConsumption = 1;

        // Nukor Values -------------------------------------------------------------------------------------------------
        internal const float nukorAutoDamageCoefficient = 0.5f;
        internal const float nukorAutoProcCoefficient = 0.25f;
        internal const float nukorAutoRange = 256f;
        internal const float nukorAutoRecoil = 1.5f;
        internal const int nukorMaxBounceRate = 6;

        // Mote Values --------------------------------------------------------------------------------------------------
        internal const float pulseTimer = 1f;

        internal const float moteBuffDuration = 30f;
        internal const float moteRadius = 16f;

        internal const float moteHealth = 300f;
        internal const float moteRegen = 30f;
        internal const float moteMoveSpeed = 1.4f;
        internal const float moteAttackSpeed = 1.75f;

        internal const float moteSeedFlyTimer = 4f;

        // Willowisp Values ---------------------------------------------------------------------------------------------
        internal const float willowispDuration = 7f;
        internal const float willowispSpeed = 25f;

        // Pull Values --------------------------------------------------------------------------------------------------
        internal const float pullMaxTrackingAngle = 40f;
        internal const float pullForceMultiplier = 5000f;
        internal const float pullMaxRange = 40f;
        internal const float pullLootRange = 40f;
        internal const float gravitateLootTimer = 0.5f;

        // BreachSurge Values -------------------------------------------------------------------------------------------
        internal const int breachSurgeTicks = 2;
        internal const float breachSurgeDebuffDuration = 8f;
        internal const float breachSurgeDebuffDamage = 2f;

        /// <summary>
        /// Twice the non-scepter breach surge value of 2 above.
        /// </summary>
        internal const float breachSurgeScepterDebuffDamage = 4f;
        internal const float breachSurgeRadius = 15f;

        // Gloom Values -------------------------------------------------------------------------------------------------
        internal const float gloomRadius = 16f;
        internal const float gloomActionDelay = 0.2f;

        internal const float gloomDebuffDuration = 5f;
        internal const float gloomFieldDuration = 10f;
        internal const float gloomSlowReduction = 0.5f;
        internal const float gloomLifestealRatio = 0.01f;
        internal const float gloomBuffRefreshTimer = 1f;

        internal const float gloomAttackSpeedReduction = 0.2f;

        // Warframe WarCry Values ---------------------------------------------------------------------------------------
        internal const float warcryArmour = 50f;
        internal const float warcryAttackSpeedModifier = 1.75f;

        // Warframe Roar Values -----------------------------------------------------------------------------------------
        internal const float roarRadius = 16f;
        internal const float roarActionDelay = 0.2f;
        internal const float roarAnimationDelay = 0.1f;

        // Buff Info
        internal const float roarAttackBuffMultiplier = 1f; // attack damage increase of 100%
        internal const float roarAttackScepterBuffMultiplier = 1.5f; // attack damage increase of 150%
        internal const float roarAttackBuffDuration = 20f;

        // Force on enemy 
        internal const float roarForceBack = 4000f;

        internal const int roarBleedDivider = 2;

        // SolGate Values -----------------------------------------------------------------------------------------------
        internal const float solGateDamageCoefficient = 1f;
        internal const float solGateRange = 45f;
        internal const float solGateTickRate = 0.05f;

        internal const int solGateFireTicks = 10;
        internal const float solGateDuration = 10f;
        internal const float solGateWindupTime = 1f;
        internal const int solGateTickChance = 7; // 1/7 chance
        internal const float solGateProcCoefficient = 1f;

        // JumpTechnique Values -----------------------------------------------------------------------------------------
        internal const float fallDamageStunTimer = 1f;
        internal const float fallDamageRatioTrigger = 2.86f;

        // Global Bubble Values -----------------------------------------------------------------------------------------
        internal const float trackerUpdateLimit = 0.5f;
        internal const float initialBubbleSize = 3f;
        internal const float justSpawnedGrowthSpeed = 0.04f;

        //Achievement Values --------------------------------------------------------------------------------------

        //Nova
        internal const int novaKillCountRequired = 5;

        //Pull
        internal const int requiredChronobaubles = 30;
        /// <summary>
        /// The pull achievement compares its tally with &gt;=, so the twentieth counted kill inside
        /// the window is enough.
        /// </summary>
        internal const int pullKillCountRequired = 20;
        /// <summary>
        /// Seconds counted from the first counted kill. Later kills do not extend the window, and
        /// the tally clears on the first fixed step that takes the elapsed time above this value.
        /// </summary>
        internal const float pullKillResetTimer = 60f;

        //Ghost
        internal const int ghostSkinWaveRequirement = 50;

        //Roar
        internal const float roarDamageSustainAmount = 100000f;
    }
}
