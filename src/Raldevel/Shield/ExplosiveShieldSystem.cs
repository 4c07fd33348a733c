using Raldevel.Common;
using Raldevel.Weapons.BulletObjects;
using DordeRel.Graphics;
using Microsoft.Xna.Framework;

namespace Raldevel.Shield
{
    /// <summary>
    /// Standard shield system that releases an emp explosion when the shield gets broken.
    /// </summary>
    public class ExplosiveShieldSystem : ShieldSystem
    {
        int empIndex;
        Vector2 empOffset;

        /// <summary>
        /// Duration in which the emp explosion is active.
        /// </summary>
        public float EmpDuration = 0.25f;
        
        /// <summary>
        /// Radius of the emp explosion.
        /// </summary>
        public float EmpRadius = 250f;

        public const string TextureName = "emp01"; 

        public ExplosiveShieldSystem(float maxValue, float regenSpeed, float minShielding)
            : base(maxValue, regenSpeed, minShielding)
        {
            // Loaded once here; every explosion reuses this index and offset.
            empIndex = StupidTextureLinker.LoadTexture(TextureName, TextureType.Particle, out empOffset);
        }

        public override float ReduceDamage(float damageValue)
        {
            bool oldDown = ShieldDown;

            damageValue = base.ReduceDamage(damageValue);

            // Only the hit that breaks the shield: a 0.1 second depleting overload absorbs it,
            // then the blast fires.
            if (ShieldDown && !oldDown && !Overloaded)
            {
                Overload(true, 0.1f);
                CreateEmp();
                return 0;
            }

            return damageValue;
        }

        private void CreateEmp()
        {
            // Radius and duration are read at blast time, so changing the public fields affects
            // the next blast. Owner must be set.
            StupidLinker.UnitService.AddBullet(new EmpExplosion(null, Owner.Position, EmpRadius, empIndex, empOffset)
            {
                Owner = Owner.Id,
                Duration = EmpDuration
            });
        }
    }
}
