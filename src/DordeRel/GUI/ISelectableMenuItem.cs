using Microsoft.Xna.Framework;
using DordeRel.Input;

namespace DordeRel.GUI
{
    /// <summary>
    /// A menu item that can be browsed to, selected and used.
    /// </summary>
    public interface ISelectableMenuItem
    {
        /// <summary>
        /// Disabled items are skipped when browsing and ignore input.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Whether the item is the selected one of its menu.
        /// </summary>
        bool Selected { get; }

        /// <summary>
        /// When true, selecting the item plays no sound.
        /// </summary>
        bool SelectSoundPlayed { get; set; }

        /// <summary>
        /// Makes this the selected item.
        /// </summary>
        void Select();

        /// <summary>
        /// Clears the selection.
        /// </summary>
        void Deselect();

        /// <summary>
        /// Reads the input; true when the item was used.
        /// </summary>
        bool HandleInput(IInputService input, int userIndex);

        /// <summary>
        /// Whether a screen point lies on the item.
        /// </summary>
        bool HitTest(Vector2 hittingPoint);
    }
}
