using System.Linq;
using Microsoft.Xna.Framework;
using Raldevel.Common;
using Raldevel.Weapons.BulletObjects;
using Raldevel.Player;
using DordeRel.Common;
using DordeRel.Graphics;

namespace Raldevel.Shield
{
    /// <summary>
    /// Shield system for PlayerShips
    /// </summary>
    public class ShieldSystem: IZUpdateable
    {
        public ShieldModel Model;
        float value;

        protected bool overloaded;
        float overloadDuration;
        float overloadedFor;
        protected float valueAfterOverload;

        /// <summary>
        /// Owner of the shield
        /// </summary>
        public PlayerShip Owner { get; set; }

        /// <summary>
        /// Speed in which the shield regenerates, points per second.
        /// </summary>
        public float RegenSpeed { get; set; }

        /// <summary>
        /// Maximum shield value.
        /// </summary>
        public float MaxValue { get; set; }

        /// <summary>
        /// Current shield value.
        /// </summary>
        public float Value
        {
            get
            {
                return value;
            }

            set
            {
                this.value = value;
                // The setter only ever sets ShieldDown; clearing it is left to Update and
                // Overload.
                if (value <= 0)
                    ShieldDown = true;
            }
        }

        /// <summary>
        /// Minumum shield value to reactivate from shutdown state.
        /// </summary>
        public float MinShielding { get; set; }

        /// <summary>
        /// True while the shield is broken and has not regenerated to the minimum shielding.
        /// </summary>
        public virtual bool ShieldDown { get; protected set; }

        public bool Overloaded
        {
            get
            {
                return overloaded;
            }

            protected set
            {
                overloaded = value;
            }
        }

        /// <summary>
        /// Creates a new shield system.
        /// </summary>
        /// <param name="maxValue">Maximum shield value</param>
        /// <param name="regenSpeed">Shield regeneration speed</param>
        /// <param name="minShielding">Minimum shield value to reactivate after the shield has been broken.</param>
        public ShieldSystem(float maxValue, float regenSpeed, float minShielding)
        {
            this.RegenSpeed = regenSpeed;
            // Set before Value, which is initialized from it. A non-positive maxValue starts the
            // shield down.
            this.MaxValue = maxValue;
            this.Value = MaxValue;
            this.MinShielding = minShielding;
        }

        /// <summary>
        /// Reduces damage by the value of the shields. Eg, if you have 10 points of shield, 10 points
        /// of damage gets reduced.
        /// If there is not enough shield left to fully reduce damage then the shield gets broken.
        /// </summary>
        /// <param name="damageValue">Damage to be reduced</param>
        /// <returns>Damage value that goes thru the shields</returns>
        public virtual float ReduceDamage(float damageValue)
        {
            // Overload absorbs everything, checked ahead of the down state.
            if (overloaded)
                return 0;

            if (ShieldDown)
            {
                return damageValue;
            }

            Value -= damageValue;
            if (Value < 0)
            {
                // The breaking hit is still fully absorbed; only later hits pass through while
                // down.
                Value = 0;
                ShieldDown = true;
            }

            return 0;
        }


        public virtual void Overload(bool deplete, float duration)
        {
            if (deplete)
                valueAfterOverload = 0;
            else
                valueAfterOverload = MaxValue;

            this.overloadDuration = duration;
            overloadedFor = 0;
            overloaded = true;
            // Cleared so the model shows power while overloaded; setting Value cannot clear it.
            ShieldDown = false;
            // Five times MaxValue holds the shield up; Update reapplies it each frame until the
            // duration ends.
            Value = MaxValue * 5;
        }

        /// <summary>
        /// Updates the shield system and regenerates the shields over time.
        /// </summary>
        /// <param name="zTime">Game Time.</param>
        public virtual void Update(ZGameTime zTime)
        {
            if (Model != null)
            {
                if (!ShieldDown)
                {
                    // During overload this reads 5, from the oversized Value.
                    Model.ShieldPower = Value / MaxValue;
                }
                else
                    Model.ShieldPower = 0;
            }

            if (overloaded)
            {
                overloadedFor += zTime.F;
                if (overloadedFor >= overloadDuration)
                {
                    overloaded = false;
                    Value = valueAfterOverload;
                    // Needed because the Value setter can set ShieldDown but never clear it.
                    ShieldDown = Value <= 0;
                    return;
                }
                // Regeneration is skipped while overloaded.
                Value = MaxValue * 5;
                ShieldDown = false;
                return;
            }

            // E.g. MaxValue 100, RegenSpeed 10, MinShielding 30: a broken shield is back up after
            // 3 seconds.
            Value = ZMath.KeepInsideBounds(Value + zTime.F * RegenSpeed, 0, MaxValue);

            if (MinShielding <= Value)
                ShieldDown = false;

            
        }
    }
}
