/*
 * Implements a pooled collectible star particle that lives in the plane coordinates of
 * BodyFactory.coordinates and is reset through Restart before each reuse. Every Update picks the
 * nearer available player. Once the star is inside that player's collect radius it homes in at
 * boosted speed; otherwise it drifts along the plane's Backward axis, and after a timer an
 * unlocked star shrinks once to a smaller sprite. Movement applies deceleration first, then
 * acceleration capped at maxSpeed. The star expires after 0.1 accumulated time outside the Y band
 * -285..295, and a player within 40 units receives it through the collision handler.
 */
using Microsoft.Xna.Framework;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Common;
using Raldevel.Gui;
using Raldevel.Level;
using Raldevel.Sounds;
using Raldevel.Story;
using Raldevel.Units;
using DordeRel.Graphics.Particles;
using NFysics;
using NFysics.Common;

namespace Raldevel.Units.EnemyBase
{
    public class BonusStar : ParticleBase
    {
        /// <summary>
        /// Sprite rectangles in 64- and 128-pixel pairs; decaying moves from a large entry to the
        /// small one just before it, and entry 6 serves non-positive bonus types.
        /// </summary>
        private static readonly Rectangle[] sources = new[]
                                                      {
                                                          new Rectangle(0, 64, 64, 64),
                                                          new Rectangle(128, 192, 128, 128),
                                                          new Rectangle(128, 0, 64, 64),
                                                          new Rectangle(0, 320, 128, 128),
                                                          new Rectangle(192, 0, 64, 64),
                                                          new Rectangle(64, 64, 128, 128),
                                                          new Rectangle(0, 192, 128, 128)
                                                      };
        private const float bonusReduceDefault = 1f;
        public const float OutsideTimeAlive = 0.1f;

        private int usingRect;
        private float bonusReduceTimer = bonusReduceDefault;
        private float bonusReduceTime;
        private Vector3 SpeedVector;
        private float defaultSpeed;
        private float maxSpeed;
        private float maxAccel;
        private float maxDecel;
        private float rSquared;        
        private float rCollectSquared;        

        private Vector3 direction;
        /// <summary>
        /// Per-player data for slots 0 and 1, matching the first two entries of the player ship
        /// list.
        /// </summary>
        private Vector3[] playerPos = new Vector3[2];
        private bool[] playerAvailable = new bool[2];
        private float[] dSquared = new float[2];

        /// <summary>
        /// Index of the player the star is heading for, or -1 when no player is available.
        /// </summary>
        private int available = -1;
        private bool locked;

        public bool InsideBox { get; set; }

        public bool Decayed;

        public int BonusType;

        public float StartAlpha;

        private float outsideTimeSpent;


        private Vector3 tangentPosition;
        /// <summary>
        /// Stored in tangent-plane coordinates; the setter does nothing while CoordinateSystem is
        /// null, which is still the case when the constructor assigns it.
        /// </summary>
        public override Vector3 Position
        {
            get { return CoordinateSystem.RevertToWorld(tangentPosition); }
            set { if (CoordinateSystem != null) tangentPosition = CoordinateSystem.AlignToPlane(value); }
        }
        public NFysics.Common.CoordinateSystem CoordinateSystem;

        private int searchIndex;

        public BonusStar(Vector3 position, Vector3 speed, int texture, int decayTexture, Vector2 scale, int bonusType, Vector2 offset)
            : base(position, ParticleType.Normal, scale, texture, 5, offset)
        {
            BonusType = bonusType;
            SpeedVector = speed;

            maxSpeed = defaultSpeed;
            maxAccel = 800;
            maxDecel = 400;

            rSquared = 1600;
            Position = position;
        }

        public void Restart(Vector3 position, Vector3 speed, Vector2 scale, int bonusType, Vector2 offset, float startAlpha, Color color, bool boss)
        {
            // Boss stars wait 1.5 before decaying, others 1.
            bonusReduceTimer = boss ? 1.5f : 1f;

            BonusType = bonusType;
            locked = false;

            available = -1;
            timeUsed = 0;
            LifeSpan = 5;
            TextureIndex = 3;
            outsideTimeSpent = 0;
            Offset = offset;
            SpeedVector = speed;

            direction = Vector3.Zero;

            if (BonusType >= 1)
            {
                defaultSpeed = 600;
                // Type 1 uses entry 1, type 5 entry 3 and any other positive type entry 5, each a
                // large sprite that can later decay.
                usingRect = BonusType == 1 ? 1 : BonusType == 5 ? 3 : 5;
                SourceRect = sources[usingRect];
            }
            else
            {
                // Non-positive types, such as the -1 life star, use fixed entry 6 at half the
                // speed and never decay.
                SourceRect = sources[6];
                defaultSpeed = 300;
            }

            maxSpeed = defaultSpeed;
            maxAccel = 800;
            maxDecel = 50;

            Scale = scale;
            rSquared = 1600;
            StartAlpha = startAlpha;
            Alpha = 0;
            Color = color;

            for (int i = 0; i < dSquared.Length; i++)
                dSquared[i] = float.MaxValue;

            CoordinateSystem = BodyFactory.coordinates;
            Position = position;
            // Starts the star at Y 0 in the plane, well inside the expiry band.
            tangentPosition.Y = 0;
            bonusReduceTime = 0;
            searchIndex %= 4;
            Decayed = false;
        }

        public void AddToTangent(Vector3 addition)
        {
            tangentPosition += addition;
        }

        public override bool Update(ZGameTime zTime)
        {
            // A player cannot attract stars while killed, or while their shield is overloaded
            // unless the star's type is non-positive.
            if (StupidLinker.PlayerService.Ships[0].ShieldOverLoadedByHit && BonusType > 0 || StupidLinker.PlayerService.Ships[0].Killed)
            {
                playerAvailable[0] = false;
                available = -1;
            }
            else
            {
                playerAvailable[0] = true;
                playerPos[0] = StupidLinker.PlayerService.Ships[0].CollisionBody.TangentPosition;
                available = 0;
                dSquared[0] = (playerPos[0] - tangentPosition).LengthSquared();
                rCollectSquared = StupidLinker.PlayerService.Ships[0].ItemCollectSqrtR;
            }

            if (StupidLinker.PlayerService.Ships.Count > 1)
            {
                if (StupidLinker.PlayerService.Ships[1].ShieldOverLoadedByHit && BonusType > 0 || StupidLinker.PlayerService.Ships[1].Killed)
                {
                    playerAvailable[1] = false;
                }
                else
                {
                    playerAvailable[1] = true;
                    playerPos[1] = StupidLinker.PlayerService.Ships[1].CollisionBody.TangentPosition;
                    dSquared[1] = (playerPos[1] - tangentPosition).LengthSquared();
                    // The second player takes the star when nearer than the first, or when the
                    // first is unavailable.
                    if (playerAvailable[0])
                    {
                        if (dSquared[1] < dSquared[0])
                        {
                            available = 1;
                            rCollectSquared = StupidLinker.PlayerService.Ships[1].ItemCollectSqrtR;
                        }
                    }
                    else
                    {
                        available = 1;
                        rCollectSquared = StupidLinker.PlayerService.Ships[1].ItemCollectSqrtR;
                    }
                }
            }

            // Time outside the band is summed over the star's life and never reset, so brief exits
            // add up.
            if (tangentPosition.Y > 295 || tangentPosition.Y < -285)
                outsideTimeSpent += zTime.F;

            if (outsideTimeSpent > BonusStar.OutsideTimeAlive)
                HasExpired = true;

            // Decays once per life to the smaller sprite and halves the offset; the timer advances
            // only while the star is not locked.
            if (bonusReduceTime > bonusReduceTimer && BonusType > 0 && !Decayed)
            {
                bonusReduceTime = 0;
                Decayed = true;
                usingRect--;
                SourceRect = sources[usingRect];
                Offset /= 2;
            }

            if (available >= 0 && dSquared[available] < rCollectSquared)
            {
                locked = true;
                maxSpeed = defaultSpeed * 1.5f;
                maxAccel = 800;
                maxDecel = 400;
                // The direction is not normalised, so the pull toward the player grows with
                // distance.
                direction = playerPos[available] - tangentPosition;
            }
            else
            {
                maxSpeed = defaultSpeed;
                maxAccel = 800;
                maxDecel = 40;
                // Outside the collect radius the star drifts along the plane's Backward axis with
                // only 40 deceleration.
                direction = Vector3.Backward;
            }


            if (locked && available == -1)
                locked = false;
            else if (!locked)
            {
                bonusReduceTime += zTime.F;
            }


            // Fades in to StartAlpha over the first 0.1, then fades out: StartAlpha 0.6, LifeSpan
            // 5 and timeUsed 2.6 give 0.6*2.3/5 = 0.276, and the clamp keeps alpha at 0.1 or more.
            if (timeUsed <= OutsideTimeAlive)
                Alpha = ZMath.KeepInsideBounds(StartAlpha * timeUsed / OutsideTimeAlive, 0, 1);
            else
                Alpha = ZMath.KeepInsideBounds(StartAlpha * (LifeSpan - timeUsed - OutsideTimeAlive) / LifeSpan, OutsideTimeAlive, 1);


            float speed = SpeedVector.Length();
            // A zero speed makes this division produce NaN, but the else branch below then
            // replaces the vector with zero.
            SpeedVector /= speed;
            // Deceleration shortens the vector without changing its direction: speed 100 with
            // decel 40 and F 0.5 becomes 80.
            if (speed > maxDecel * zTime.F)
                SpeedVector *= speed - maxDecel * zTime.F;
            else
                SpeedVector = Vector3.Zero;

            speed = SpeedVector.Length();

            // Acceleration is added only below maxSpeed, and the result is rescaled so it never
            // exceeds maxSpeed.
            if (speed < maxSpeed)
            {
                SpeedVector += direction * zTime.F * maxAccel;

                speed = SpeedVector.Length();
                if (speed > maxSpeed)
                {
                    SpeedVector /= speed;
                    SpeedVector *= maxSpeed;
                }
            }

            tangentPosition.X += SpeedVector.X * zTime.F;
            tangentPosition.Y += SpeedVector.Y * zTime.F;
            tangentPosition.Z += SpeedVector.Z * zTime.F;

            for (int i = 0; i < dSquared.Length; i++)
            {
                // rSquared 1600 means collection within 40 units of a player, separate from the
                // homing radius.
                if (rSquared > dSquared[i])
                    StupidLinker.CollisionHandler.GiveBonus(StupidLinker.PlayerService.Ships[i], this);
            }

            return base.Update(zTime);
        }
    }
}
