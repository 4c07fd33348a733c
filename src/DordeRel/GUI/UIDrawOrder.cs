namespace DordeRel.GUI
{
    /// <summary>
    /// The layer a GUI element is drawn on inside its UIManager; lower layers are drawn first.
    /// </summary>
    public enum UIDrawOrder
    {
        BackGround,
        OnMiddle,
        OnTop
    }
}
