namespace DordeRel.Input
{
    /// <summary>
    /// The bindable actions, in the order of the key and button tables.
    /// </summary>
    public enum KeyAction
    {
        MoveUp = 0,
        MoveDown = 1,
        MoveLeft = 2,
        MoveRight = 3,
        Fire = 4,
        SecondaryFire = 5,
        SwapFireMode = 6
    }
}
