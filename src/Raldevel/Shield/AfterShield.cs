using Raldevel.Common;

namespace Raldevel.Shield
{
    /// <summary>
    /// Standard shield system, has an after shield effect that 
    /// it won't take damage for a bit after being broken.
    /// </summary>
    public class AfterShield : ShieldSystem
    {
        const float afterShieldDuration = 1;

        public AfterShield(float maxValue, float regenSpeed, float minShielding)
            : base(maxValue, regenSpeed, minShielding)
        {

        }

        public override float ReduceDamage(float damageValue)
        {
            // Read before the base call, so only the hit that breaks the shield starts the grace
            // period.
            bool oldDown = ShieldDown;

            damageValue = base.ReduceDamage(damageValue);

            if (ShieldDown && !oldDown && !Overloaded)
            {
                // Absorbs hits for one second, then the shield comes back at zero and still down.
                Overload(true, afterShieldDuration);
                return 0;
            }

            return damageValue;
        }
    }
}
