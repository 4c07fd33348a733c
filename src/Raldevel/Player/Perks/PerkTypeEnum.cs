namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Values are implicit, running from None = 0 up to RocketConstructionArcade = 67. Inserting or
    /// removing a member renumbers every later one, while appending at the end keeps existing
    /// values unchanged.
    /// </summary>
    public enum PerkTypeEnum
    {
        /// <summary>
        /// None is 0, so it is the default of an unset field.
        /// </summary>
        None,
        FrontWeaponFirePower1,
        SideWeaponFirePower1,
        /// <summary>
        /// Tiers are separate consecutive members. For example, Speed1 is 3 and Speed2 is 4.
        /// </summary>
        Speed1,
        Speed2,
        PowerRockets1,  //rockets faster, rear weapon weaker
        PowerRockets2,  //rocket faster, rear weapon less range
        PowerRockets3,

        FrontLoaded1,   //better firepower, faster
        FrontLoaded2,    //better firepower faster
        Berserk,        //limited time super firepower and speed setup
        AfterShield,    //Chance to reshield after losing the shield by sustaining sufficient damage
        LightArmor1,    //less firepower more speed

        LightArmor2,    //less firepower a LOT more speed
        
        FocusedFire,    //faster front firepower when not firing rear and vice versa
        SideFire,       //faster rear firepower when not firing front and vice versa

        RocketConstruction1, //rockets are weakened initially, but get a boost every few seconds
        RocketConstruction2, //rockets are weakened initially, but get a boost every few seconds
        RocketConstruction3, //rockets are weakened initially, but get a boost every few seconds

        Perfectionism1,  //each enemy packets consecutively hit without error strengthen the firepower for the next wave temporarily
        Perfectionism2,  


        PerfectedShield1,  //fixed speed at which the next shield gets stronger
        PerfectedShield2,  //fixed speed at which the next shield gets stronger
        

        SuperShield1,   //with both shields simultaneously, destroy nearby enemy attacks
        SuperShield2,   //with both shields simultaneously, destroy nearby enemy attacks
        

        SelfRepair1,    //slow repair but no shields
        SelfRepair2,    //slow repair but no shields
        

        DirectionalFighting1,  //side firepower simultaneously with forward firepower deals more damage
        DirectionalFighting2,  //upgraded directional fighting


        HeavyWeight1,      //higher firepower faster speed
        HeavyWeight2,      //higher firepower faster speed


        RammingForm,  //higher firepower firing while beaming or explosive shield

        RocketLoad1,   //added rocket stock + missiles
        RocketLoad2,   //added rocket stock + missiles
        RocketLoad3,   //added rocket stock + missiles
        RocketLoad4,   //added rocket stock + missiles

        LowConsumption,   //increased normal resource intake
        ExplosiveShield1,  //with both shields simultaneously emit explosions outward.
        ExplosiveShield2,  //with both shields simultaneously emit explosions outward.

        CombinationAttack,  //both shields + both weapons simultaneously = damage boost

        //experimental
        Resilient,
        Revenge,
        SavingGrace,

        QuickShield,
        WideSpread,
        EmergencyRepair,

        Multishot,  //track multiple enemies with missiles

        Persistance,
        Ignoration,

        DeathExplosions,
        ShieldAbsorbtion,
        ComboBreaker,
        AngerAmplifier,
        KillingSpree,
        DefensiveHarmony,
        TacticalBurst1,
        TacticalBurst2,

        Preparation1,
        Preparation2,

        PerfectLuck,

        #region Ships
        /// <summary>
        /// The region directive does not affect numbering, so these five ship members are 60 to 64.
        /// </summary>
        BlastHull,EnergyShield, RetributionShield,SuperArmor,SwarmingRockets,
        #endregion 
        /// <summary>
        /// These follow the region, so Revival is 65 and Cooperation is 66.
        /// </summary>
        Revival,
        Cooperation,

        /// <summary>
        /// Value 67, apart from RocketConstruction1 to 3, which are 16 to 18.
        /// </summary>
        RocketConstructionArcade //rockets starting out slower than normal, but are speeding up on their way across the stage
    }

}
