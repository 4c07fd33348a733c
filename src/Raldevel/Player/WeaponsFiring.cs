using System;

namespace Raldevel.Player
{
    [Flags()]
    public enum WeaponsFiring
    { 
        None = 0, Main = 1, Rear = 2, Both = Main | Rear,  //explicit bitfield used for perk serialization, don't mess with it
        /// <summary>
        /// Secondary is the bit with value 4, so All equals 1 + 2 + 4 = 7.
        /// </summary>
        Secondary = 4, All = Main | Rear | Secondary,

    }
}
