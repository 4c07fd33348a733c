/*
 * Runs a hit-and-run move. The ship travels on until it is 400 units from where the pattern first
 * ran, then stops and fires for transitionEnd seconds. After that it leaves at its original speed,
 * reversed by default. The firing time is parsed from the pattern string. State flags advance once
 * in order, started, stopped, firing, going back, and the going-back state then repeats every
 * update.
 */
using Microsoft.Xna.Framework;
using NFysics.Common;
using DordeRel.Common;
using Raldevel.Level;
using Raldevel.Units;

namespace Raldevel.AI
{
    public class HitnRunPattern : ShipPattern
    {
        float transitionStart;
        float transitionEnd;

        bool transitionStarted;
        bool transitionEnded;

        bool stopped;

        Vector3 lastDirection;
        Vector3 startPosition;
        float startSpeed;
        bool goBack;
        public bool ReturnDirectionBack = true;

        /// <summary>
        /// Compared with a squared distance, so this means 400 units.
        /// </summary>
        public float brakeDistance = (400 * 400);

        public HitnRunPattern(string pattern)
        {
            string part = "";
            // "hitncontinue" is treated as "hitnrun" so both spellings share the parsing below.
            pattern = pattern.Replace("hitncontinue", "hitnrun");
            // The digits after the last "hitnrun" set the firing time: "hitnrun2.5" gives 2.5, and
            // "hitncontinue3" becomes "hitnrun3" and gives 3. With nothing after the keyword, the
            // time is 4.
            int position = (pattern.LastIndexOf("hitnrun") + 7);

            if (pattern.Length > position)
            {
                for (int i = position; i < pattern.Length; i++)
                {
                    part += pattern[i];
                }
                transitionEnd = ZLib.ParseFloat(part);
            }
            else
                transitionEnd = 4f;
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            // This is the final state and runs every later update: it restores the saved speed and
            // heading, reversed when ReturnDirectionBack is true, and keeps shooting off.
            if (goBack)
            {
                if (ReturnDirectionBack)
                    ship.CollisionBody.Direction = -lastDirection;
                else
                    ship.CollisionBody.Direction = lastDirection;
                ship.CollisionBody.MaxSpeed = startSpeed;
                transitionEnded = true;
                ship.Shooting = false;
                return;
            }
            // The first update saves the speed, position and heading that the return leg uses.
            if (!transitionStarted)
            {
                ship.Shooting = false;
                startSpeed = ship.CollisionBody.MaxSpeed;
                startPosition = ship.CollisionBody.Position;
                lastDirection = ship.CollisionBody.Direction;
                transitionStarted = true;
            }
            if (!stopped)
            {
                if ((startPosition - ship.Body.Position).LengthSquared() > brakeDistance)
                {
                    stopped = true;
                }
            }
            // HitNRun runs only after the braking distance is passed and until goBack has fired
            // once.
            if (!transitionEnded && stopped)
                HitNRun(zTime, ship);
        }

        private void HitNRun(ZGameTime zTime, Ship ship)
        {
            ship.CollisionBody.MaxSpeed = 0;
            // Firing time builds up from 0, and once transitionStart reaches transitionEnd the
            // next call switches to going back.
            if (transitionStart < transitionEnd)
            {
                transitionStart += zTime.F;
                ship.Shooting = true;
            }
            else
            {
                goBack = true;
            }
        }
    }
}
