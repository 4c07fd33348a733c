
/*
 * Player exhaust strength grows with forward speed: TangentSpeed.Z 450 gives (550 + 450) / 1000 =
 * 1.
 */
namespace Raldevel.Graphics
{
    public class PlayerSingleThruster : BasicThruster
    {
        protected override float GetSpeedStrenght(NFysics.CollisionBodyOnCoordinates body)
        {
            return (550 + body.TangentSpeed.Z) / 1000.0f;
        }
    }
}
