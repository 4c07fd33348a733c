namespace DordeRel.Input
{
    /// <summary>
    /// What a player plays with; the pads match their PlayerIndex.
    /// </summary>
    public enum Controller
    {
        GamePad1 = 0,
        GamePad2 = 1,
        GamePad3 = 2,
        GamePad4 = 3,
        KeyBoard,
        NoGamePadDetected
    }
}
