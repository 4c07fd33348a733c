/*
 * Enumerates draw layers from background through solid, semi-transparent and transparent world,
 * unit and effect layers, post-processing and UI up to the cursor.
 */
namespace DordeRel.Graphics
{
    /// <summary>
    /// Values follow declared order, so BackgroundTexture is 0 and UICursor is 17, and inserting a
    /// member shifts every later value.
    /// </summary>
    public enum DrawOrdering
    {
        BackgroundTexture,
        Skybox,
        SolidWorld,
        SolidUnit,
        SolidEffect,

        SemiTransparentWorld,
        SemiTransparentUnit,
        SemiTransparentEffect,
        TransparentWorld,
        TransparentUnit,
        TransparentEffect,

        TransparentOnTop,
        TransparentOnTopTop,

        PostProcess,
        UIEffects,

        UIElement,
        UIElementOnTop,
        UICursor,
    }
}
