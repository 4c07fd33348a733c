using System;

namespace DordeRel.GUI
{
    /// <summary>
    /// Sent when a combo button's value changes.
    /// </summary>
    public class ComboEventArgs : EventArgs
    {
        /// <summary>
        /// The value before the change.
        /// </summary>
        public int OldValue { get; set; }
    }
}
