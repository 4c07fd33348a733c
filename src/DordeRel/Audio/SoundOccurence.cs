namespace DordeRel.Audio
{
    /// <summary>
    /// When a unit plays one of its sounds.
    /// </summary>
    public enum SoundOccurence
    {
        Ambient,
        Attack,
        SecondaryAttack,
        RearAttack,
        Hit,
        HitShield,
        Explode,
        Died,
        LevelUp,
        CollectStar,
        CollectStar2,
        CollectStar3,
        CollectLife,
        ShieldDown,
        ShieldUp
    }
}
