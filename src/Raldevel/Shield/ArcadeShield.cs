using Raldevel.Common;
using Raldevel.Weapons.BulletObjects;
using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace Raldevel.Shield
{
    /// <summary>
    /// Shield used only in arcade mode, on overload releases an explosion that gives out no scores and hurts enemies and their bullets.
    /// </summary>
    class ArcadeShield : ShieldSystem
    {
        public ArcadeShield(float maxValue, float regenSpeed, float minShielding)
            : base(maxValue, regenSpeed, minShielding)
        {
        }

        public override void Overload(bool deplete, float duration)
        {
            CreateEmp();

            base.Overload(deplete, duration);

            // Set after the base call, which picked zero or full from deplete, so this shield
            // always comes back full.
            valueAfterOverload = MaxValue;            
        }

        private void CreateEmp()
        {
            // Every overload emits this blast at the owner's position, so Owner must be set before
            // then.
            StupidLinker.UnitService.AddBullet(new EmpExplosion(null, Owner.Position, 1500, -1, Vector2.Zero)
            {
                Owner = Owner.Id,
                DamageValue = 1000000,
                NoEffect = true,
                Duration = 1.5f,
                Alignment = Alignment.Team4
            });
        }
    }
}
