using System;

namespace Raldevel.Weapons
{
    [Flags()]
    public enum SecondaryTypes
    {
        None = 0,
        RandomDirection = 1,

        AddLevelZ = 2,  //no moving 2 miles into the sky without sudden death

        HomingMissle = 4,
        Swarm = 8,
        Bomb = 16,
        Railgun = 32,
        Rockets = 64,

        LessSmoke = 128, //affects how much smoke gets produced

        /// <summary>
        /// Value 258 also sets AddLevelZ (2), so HasFlag(AddLevelZ) is true here.
        /// </summary>
        AddOwnerSpeed = 256+2,
        GlowingRocket = 512,

        /// <summary>
        /// Value 516 also sets HomingMissle (4).
        /// </summary>
        GlowingHomingRocket = 512 + 4
    }

}
