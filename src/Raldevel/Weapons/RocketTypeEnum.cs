/*
 * Rocket kinds: small, bomb, rocket, forest, yellow, and two homing variants.
 */
namespace Raldevel.Weapons
{
    public enum RocketTypeEnum
    { 
        SmallRocket, Bomb, Rocket, ForestRocket, YellowRocket, HomingSmallRocket, HomingRocket
    }
}
