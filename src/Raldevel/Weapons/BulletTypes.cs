using System;
using System.Linq;

namespace Raldevel.Weapons
{
    /// <summary>
    /// A flags enum over int. Bits 0 to 27 are used, leaving bits 28 to 30 for new members, and bit
    /// 31 would make the value negative. For example, Homing | PulseWave is 128 + 256 = 384.
    /// </summary>
    [Flags()]
    public enum BulletTypes
    {
        /// <summary>
        /// Basic = 0 sets no bit, so HasFlag(Basic) is true for every value. Test for it with
        /// equality instead.
        /// </summary>
        Basic = 0, 
        RandomRotateIcon = 1, //looks cooler, but isn't even needed since the glow is round :)

        //shooting behaviour
        RandomDirection = 1 << 1,   //direction from -5 - +5 degrees added
        ChainStartPosition = 1 << 2,  //dependent on mindstate Jonas projectiles that are released continuously from the same position
        AddOwnerSpeed = 1 << 3,      //adds player absolute speed  on function call (after flipping the shot up and forward correctly)
        AddWorldSpeed = 1 << 4,      //affected equally by world speed changes

        EnergyBall = 1<<5,  //bullet rotates all directions and velocity is reduced (moveSpeed * 3.5f --> 0.5f)
        Penetrating = 1<<6,   //targets get hurt multiple times while not being destroyed
        Homing = 1 << 7,   //just your run-o-the-mill homing bullets with step 5 high precision and face direction, too
        PulseWave = 1 << 8,  //circular shape with repeated texture on it (move both origin position and source down over x seconds)
        PlasmaFlame = 1 << 9,  //yeah, those are cool, too

        FadingBullet = 1 << 10,  //when bullet ages, it's colour channels go down

        /// <summary>
        /// Splits a laser in several parts spawning a new bullet every x pixels moved with a decremented damage value
        /// </summary>
        SplitLaser = 1 << 11,

        LaserShot = 1<<12,  //laser shot has different properties, it is copying interpolating values instead of updating them itself and only has two vertices

        Spiraling = 1 << 13, //chain start position, but rotating speed instead of positions (renders an even denser spiral), attaches chainstart position to owner

        ExplodingShot = 1 << 14,  //accelerated bullet detonates after a specific time; default detonation 5 seconds stationary

        Plasma = 1<<15, //power up; bullet starts at 50% size and grows until 400% size doubling scale 3.75x and half distance
        //note: plasma has far weaker homing abilities than any of the missiles!

        EnergyBomb = 1 << 16, //charges for a while then spends a small power shot + a small normal attack then a normal power shot of large scale and strength

        ShotgunVariance = 1 << 17, //affects the direction with a slighly randomised angle from -30 - 30 degrees, disregards straight shooters then
        ShockWave = 1 << 18, //ShockWave has a pulsating motion while bending the world towards him slightly (like turning all towards him as a unified whole, by scaling up and down invisibly
        PowerShot = 1 << 19, //bullet travels faster inside the stage (default 1.5x)
        /// <summary>
        /// GlowingBullet is bit 20, value 1,048,576.
        /// </summary>
        GlowingBullet = 1 << 20, 

        RotatingBullet  = 1<<21, //Same as import property rotation rotating bullet rotates around its own axis while staying on course and with Extra property direction same as GatlingBullet

        //continues rotation while traveling at the same speed
        GatlingBullet = 1 << 22, //Same as import property rotation rotating bullet rotates around its own axis while staying on course

        LongTrailBullet = 1 << 23, //changes the speed + adds 1 tailer positions to the array of twelve default (shifts +x to the right to keep it's length)

        /// <summary>
        /// Bit 24, distinct from RotatingBullet at bit 21 and GatlingBullet at bit 22.
        /// </summary>
        RotatingBullet2 = 1 << 24,

        RearBullet = 1 << 25,  //has the advantage of using the front loaded bullet sprite in a different colour while routing the bullet to the back of the player

        Sprouter = 1 << 26,  //Sprout growing bullet (9 bullets on longer obejct with delayed spawning (2, 9*3, 9*2
        /// <summary>
        /// Bit 27, the highest bit in use, and separate from PlasmaFlame at bit 9.
        /// </summary>
        PlasmaFlame2 = 1 << 27
    }
}
