using NFysics.Collisions;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using NFysics;

namespace Raldevel.Weapons
{
    /// <summary>
    /// Implemting this interface makes you able to recieve damage
    /// </summary>
    public interface IDamageable:ICollAligned,ICollBody,IAlignment
    {
        /// <summary>
        /// Settable by any holder of the interface, not only by the damageable item itself.
        /// </summary>
        bool Crashed { get; set; }

        /// <summary>
        /// Damages happpend!
        /// </summary>
        /// <param name="damageValue">Damage value</param>
        /// <param name="contactPosition">The position of the damage</param>
        void InflictDamage(float damageValue, Vector3 contactPosition);

        /// <summary>
        /// Maximum damage the damageable item can get
        /// </summary>
        float MaxHitPoints { get; set; }

        /// <summary>
        /// Remaining hit points of the damageable item
        /// </summary>
        float HitPoints { get; set; }

        /// <summary>
        /// Killed and Crashed are independent settable flags. The interface does not tie either one
        /// to HitPoints reaching zero.
        /// </summary>
        bool Killed { get; set; }
    }
}
