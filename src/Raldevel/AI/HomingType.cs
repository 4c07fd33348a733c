/*
 * Homing modes: normal, plus prediction by world, speed or turret angle.
 */
namespace Raldevel.AI
{
    public enum HomingType
    {
        Normal, PredictWorld, PredictSpeed, PredictTurretAngle
    }
}
