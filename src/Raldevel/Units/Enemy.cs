/*
 * Pairs a ship with the AI that steers it. Each Update advances the ship first, then lets the AI
 * act on the updated ship, and returns the ship's own alive result; expiry is read from the ship.
 */
using DordeRel.Common;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Raldevel.Common;
using DordeRel.Graphics;
using Raldevel.Graphics;
using Raldevel.Weapons;
using Raldevel.Sounds;
using DordeRel.Audio;
using Raldevel.AI;
using Raldevel.Story;
using NFysics.Common;


namespace Raldevel.Units
{
    public class Enemy : IZUpdateableExpiring, IExpiring
    {
        public EnemyAI AI { get; set; }

        public bool Update(ZGameTime zTime)
        {
            var shipAlive = Ship.Update(zTime);
            AI.Update(zTime, Ship);
            return shipAlive;
        }

        public bool HasExpired
        {
            get { return Ship.HasExpired; }
        }

        private Ship ship;

        public Ship Ship
        {
            get { return ship; }
            set
            {

                ship = value;
                // Assigning a ship also builds its collision skin, so the ship needs a collision
                // body by then.
                ship.CollisionBody.CollisionSkin = ship.CreateCollisionSkin();
            }
        }
    }
}
