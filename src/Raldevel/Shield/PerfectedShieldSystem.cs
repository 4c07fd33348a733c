/*
 * Absorbs a hit that lands while the shield is almost full, then becomes invulnerable for
 * PerfectShieldDuration seconds. It then needs CooldownDuration seconds before it can do this
 * again.
 */
using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace Raldevel.Shield
{
    class PerfectedShieldSystem: ShieldSystem
    {
        private float cooldown;
        public float PerfectShieldDuration = 2;
        public float CooldownDuration = 25;

        public PerfectedShieldSystem(float maxValue, float regenSpeed, float minShielding)
            : base(maxValue, regenSpeed, minShielding)
        {
        }

        public override float ReduceDamage(float damageValue)
        {
            // Almost full means above 99.5% of MaxValue. Cooldown becomes -25 and Update raises it
            // by frame time until it reaches 0.
            if (Value > MaxValue * 0.995f && cooldown >= 0)
            {
                cooldown = -CooldownDuration;
                Overload(false, PerfectShieldDuration);
                return 0;
            }

            return base.ReduceDamage(damageValue);
        }

        public override void Update(ZGameTime zTime)
        {
            cooldown += zTime.F;

            base.Update(zTime);
        }
    }
}
