using NFysics.Collisions;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using NFysics;

namespace Raldevel.Weapons
{
    /// <summary>
    /// Implementing this interface makes you able to damage other things
    /// </summary>
    public interface IDamaging:ICollAligned,ICollBody,IAlignment
    {
        /// <summary>
        /// Contains a value signaling which player this item belong to (0 or 1)
        /// </summary>
        int Owner { get; }

        float PushbackMultiplier { get; set; }
        float DamageValue { get; set; }
        
        /// <summary>
        /// Takes the target, so the returned float can vary per damageable, while DamageValue is
        /// one value for all targets.
        /// </summary>
        float DamagingThis(IDamageable damageable);
    }
}
