using System;

namespace DordeRel.GUI
{
    /// <summary>
    /// How a GUI element places and sizes its content inside its area.
    /// Horizontal: Left (default), Right or HorizontalCenter. Vertical: Top (default), Bottom or VerticalCenter.
    /// Size: natural, HorizontalFill, VerticalFill, FullFill (both, stretched) or MaintainAspectRatio (fit inside).
    /// </summary>
    [Flags]
    public enum Alignment
    {
        Left = 1,
        Right = 2,
        HorizontalCenter = 4,
        Top = 8,
        Bottom = 16,
        VerticalCenter = 32,
        HorizontalFill = 64,
        VerticalFill = 128,
        FullFill = HorizontalFill | VerticalFill,
        MaintainAspectRatio = 256,
        VerticalFillHCenter = VerticalFill | HorizontalCenter
    }
}
