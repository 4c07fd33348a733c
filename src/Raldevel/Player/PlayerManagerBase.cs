/*
 * Manages the player ships of a level. It registers itself as both player services, builds ships
 * from a form and tier, moves the shared camera with the ships' sideways positions each frame,
 * advances player rockets, and answers targeting queries from enemies. Initialize must run before
 * Update or AddRocket, since it fetches the world, level and camera services and creates the
 * rocket list. The ship queries read only indices 0 and 1 and need at least one ship in the list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Data;
using Raldevel.Data.Upgrades;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Shield;
using Raldevel.World;

namespace Raldevel.Player
{
    /// <summary>
    /// Subclasses supply SetInput and may override GetShip and ResurrectShip; the ships list is
    /// filled by derived code.
    /// </summary>
    public abstract class PlayerManagerBase : ZComponent, IRaldevelPlayerService, IPlayerService
    {
        /// <summary>
        /// This camera becomes the service's current camera in Initialize and is repositioned on
        /// every Update.
        /// </summary>
        readonly Camera cam = new Camera();
        protected List<PlayerShip> ships = new List<PlayerShip>();
        /// <summary>
        /// Holds rockets handed over through AddRocket until their own Update reports they are
        /// finished.
        /// </summary>
        List<IZUpdateableExpiring> playerRockets;
        protected readonly ContentManager content;
        protected IWorldService worldService;
        protected ILevelService levelService;
        ICameraService cameraService;

        protected PlayerManagerBase(ContentManager content)
        {
            this.content = content;
            // Both interfaces resolve to this same instance through the service container.
            Z.Services.AddService(typeof(IRaldevelPlayerService), this);
            Z.Services.AddService(typeof(IPlayerService), this);
            // One slot per player index, 0 and 1.
            this.RevivalPercentage = new float[2];
        }

        public abstract void SetInput(Vector2 direction, Vector2? direction2,BitArray buttonData);

        /// <summary>
        /// Keeps the last camera offset so Update can limit how far it moves in one frame.
        /// </summary>
        public float CombinedTangentX { get; set; }

        public override void Initialize()
        {
            this.worldService = (IWorldService)Z.Services.GetService(typeof(IWorldService));
            this.levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            this.cameraService = (ICameraService)Z.Services.GetService(typeof(ICameraService));
            this.playerRockets = new List<IZUpdateableExpiring>(256);
            this.cameraService.CurrentCamera = cam;
        }

        public override void Update(ZGameTime zTime)
        {
            int r;
            // Walks backwards so RemoveAt does not shift an unvisited rocket into the current
            // index.
            for (r = this.playerRockets.Count - 1; r >= 0; r--)
            {
                if (!this.playerRockets[r].Update(zTime))
                {
                    this.playerRockets.RemoveAt(r);
                }
            }

            float combTx = 0;
            // Follows ship 0 alone when there is no second ship or ship 1 is killed, which also
            // covers both ships killed; the offset is clamped to ±500.
            if ((this.Ships.Count < 2) || (this.Ships[1].Killed))
            {
                combTx = ZMath.KeepInsideBounds(this.Ships[0].CollisionBody.TangentPosition.X,-500,500);
            }
            else
                if (this.Ships[0].Killed)
                {
                    combTx = ZMath.KeepInsideBounds(this.Ships[1].CollisionBody.TangentPosition.X, -500, 500);
                } else
                {
                    // With both ships alive, the right-most position clamped to [0,500] is added
                    // to the left-most clamped to [-500,0]. For ships at 300 and 100 this gives
                    // 300 + 0 = 300; at 300 and -200 it gives 100; at 700 and -100 it gives 500 -
                    // 100 = 400.
                    combTx = 0;
                    combTx += ZMath.KeepInsideBounds(Math.Max(this.Ships[0].CollisionBody.TangentPosition.X,this.Ships[1].CollisionBody.TangentPosition.X), 0,500);
                    combTx += ZMath.KeepInsideBounds(Math.Min(this.Ships[0].CollisionBody.TangentPosition.X,this.Ships[1].CollisionBody.TangentPosition.X), -500,0);
                }
            // Limits the change to 50 per Update. With a previous value of 0 and a target of 300,
            // the frames yield 50, 100, 150 and so on until 300.
            combTx = ZMath.KeepInsideBounds(combTx, this.CombinedTangentX - 50, this.CombinedTangentX + 50);
            this.CombinedTangentX = combTx;

            // Points the camera down along the level's negative Up axis, with the level's Forward
            // as screen up, giving a top-down view.
            this.cam.Forward = -this.levelService.Coordinates.Up;
            this.cam.Up = this.levelService.Coordinates.Forward;
            this.cam.Velocity = this.levelService.CurrentProgressSpeed;
            // Shifts sideways by a tenth of the offset, so an offset of 400 moves 40 units along
            // Left. The camera sits 700 up and 125 back, which is 105 behind the look-at point, 20
            // back.
            this.cam.Position = this.levelService.CurrentPosition + this.levelService.Coordinates.Left*combTx/10f
                                + this.levelService.Coordinates.Up * 700f - this.levelService.Coordinates.Forward * 105f - this.levelService.Coordinates.Forward * 20f;
            this.cam.LookAt = this.levelService.CurrentPosition + (combTx/10f * this.levelService.Coordinates.Left)
                              - this.levelService.Coordinates.Forward * 20;
            // Updates whatever camera the service currently holds; that is cam unless something
            // replaced it after Initialize.
            this.cameraService.CurrentCamera.Update();
        }

        public List<PlayerShip> Ships
        {
            get { return ships; }
        }

        /// <summary>
        /// The remainder of form by 3 picks the ship family, and the tier picks the variant: up to
        /// 2, 3 to 6, above 6. User index 1 adds "-2" to the asset name. For example, form 4 and
        /// tier 5 give remainder 1, then ship14 with "sf-04". A negative form gives a negative
        /// remainder and falls to the default case.
        /// </summary>
        protected virtual PlayerShip GetShip(Shipform shipData, Vector3 spawnPosition, WeaponData mainWData, WeaponData rearWData, int shipTier, int form, ShieldModel shield, PlayerColor playerColor, ShieldTypeEnum shieldType, int userIndex)
        {
            shipTier = Math.Min(8, shipTier);
            string arsenic01 = "aship01uvwmap";
            string arsenic02 = "aship02uvwmap";
            string arsenic03 = "aship03uvwmap";
            string modelSuffix = userIndex == 1 ? "-2" : "";
            switch (form % 3)
            {
                    case 0:
                    if (shipTier <= 2)
                    {
                        return new PlayerShip(new PlayerCombinationModel("playerships/aship01" + modelSuffix, content, arsenic01, playerColor, this.worldService.LightSettings), shield, spawnPosition, shipData, mainWData, rearWData, this.content, "ship01", shieldType, userIndex);
                    }
                    if (shipTier <= 6)
                    {
                        return new PlayerShip(new PlayerCombinationModel("playerships/aship02" + modelSuffix, content, arsenic02, playerColor, this.worldService.LightSettings), shield, spawnPosition, shipData, mainWData, rearWData, this.content, "ship02", shieldType, userIndex);
                    }
                    return new PlayerShip(new PlayerCombinationModel("playerships/aship03" + modelSuffix, content, arsenic03, playerColor, this.worldService.LightSettings), shield, spawnPosition, shipData, mainWData, rearWData, this.content, "ship03", shieldType, userIndex);
                    case 1:
                    // Family 1 swaps the default colour for blue before the model is built.
                    if (playerColor == PlayerColor.Default)
                    {
                        playerColor = PlayerColor.Blue;
                    }
                    if (shipTier <= 2)
                    {
                        // Families 1 and 2 set a collect radius value (75000 and 90000); family 0
                        // and the default case keep what PlayerShip sets.
                        return new PlayerShip(new PlayerCombinationModel("playerships/ship11" + modelSuffix, content, "sf-03", playerColor, this.worldService.LightSettings), shield, spawnPosition, shipData, mainWData, rearWData, this.content, "ship11", shieldType, userIndex){ItemCollectSqrtR = 75000f};
                    }
                    if (shipTier <= 6)
                    {
                        return new PlayerShip(new PlayerCombinationModel("playerships/ship14" + modelSuffix, content, "sf-04", playerColor, this.worldService.LightSettings), shield, spawnPosition, shipData, mainWData, rearWData, this.content, "ship14", shieldType, userIndex){ItemCollectSqrtR = 75000f};
                    }
                    return new PlayerShip(new PlayerCombinationModel("playerships/ship15" + modelSuffix, content, "sf-05", playerColor, this.worldService.LightSettings), shield, spawnPosition, shipData, mainWData, rearWData, this.content, "ship15", shieldType, userIndex){ItemCollectSqrtR = 75000f};
                    case 2:
                    if (shipTier <= 2)
                    {
                        return new PlayerShip(new PlayerCombinationModel("playerships/ship07" + modelSuffix, content, "sf-02", playerColor, this.worldService.LightSettings), shield, spawnPosition, shipData, mainWData, rearWData, this.content, "ship07", shieldType, userIndex){ItemCollectSqrtR = 90000f};
                    }
                    if (shipTier <= 6)
                    {
                        return new PlayerShip(new PlayerCombinationModel("playerships/ship05" + modelSuffix, content, "sf-02", playerColor, this.worldService.LightSettings), shield, spawnPosition, shipData, mainWData, rearWData, this.content, "ship05", shieldType, userIndex){ItemCollectSqrtR = 90000f};
                    }
                    return new PlayerShip(new PlayerCombinationModel("playerships/ship04" + modelSuffix, content, "sf-02", playerColor, this.worldService.LightSettings), shield, spawnPosition, shipData, mainWData, rearWData, this.content, "ship04", shieldType, userIndex){ItemCollectSqrtR = 90000f};
                    default:
                    return new PlayerShip(new PlayerCombinationModel("playerships/ship11" + modelSuffix, content, "sf-03", playerColor, this.worldService.LightSettings), shield, spawnPosition, shipData, mainWData, rearWData, this.content, "ship11", shieldType, userIndex);
            }
        }

        public float[] RevivalPercentage { get; set; }

        /// <summary>
        /// Does nothing here, so revival only happens in subclasses that override it.
        /// </summary>
        public virtual void ResurrectShip(int index, float hullPercentage)
        {

        }

        /// <summary>
        /// Picks ship 1 when it is nearer or ship 0 has expired, but only if ship 1 has not
        /// expired; otherwise ship 0 is returned even when expired. Distance is measured on Body,
        /// while the returned value is the CollisionBody.
        /// </summary>
        public NFysics.CollisionBodyOnCoordinates GetClosestPlayerBody(NFysics.CollisionBodyOnCoordinates body)
        {
            if (this.ships.Count > 1)
            {
                var distOne = Vector3.Distance(body.Position, this.ships[0].Body.Position);
                var distTwo = Vector3.Distance(body.Position, this.ships[1].Body.Position);
                if ((distTwo < distOne) || (this.Ships[0].HasExpired))
                {
                    if (!this.Ships[1].HasExpired)
                        return this.ships[1].CollisionBody;
                }
            }
            return this.ships[0].CollisionBody;
        }

        public void AddRocket(IZUpdateableExpiring rocket)
        {
            this.playerRockets.Add(rocket);
        }

        /// <summary>
        /// Works like GetClosestPlayerBody, but ranks ships by the angle between the given
        /// direction and the line to each ship, so the ship most nearly straight ahead wins.
        /// </summary>
        public NFysics.CollisionBodyOnCoordinates GetBestPlayerBody(Vector3 position, Vector3 direction)
        {
            if (this.ships.Count > 1)
            {
                float distOne = NFysics.Common.NMath.VectorAngle2(direction, Ships[0].Position - position);
                float distTwo = NFysics.Common.NMath.VectorAngle2(direction, Ships[1].Position - position);
                if ((distTwo < distOne) || (this.Ships[0].HasExpired))
                {
                    if (!this.Ships[1].HasExpired)
                        return this.ships[1].CollisionBody;
                }
            }
            return this.ships[0].CollisionBody;
        }

        /// <summary>
        /// Computes a lead direction in the body's plane, with Y zeroed, toward where the nearest
        /// player will be when a shot at predictionSpeed arrives, assuming the player moves at the
        /// level's progress velocity.
        /// </summary>
        public Vector3 GetPredictionDirection(NFysics.CollisionBodyOnCoordinates body, float predictionSpeed, float distanceReduction, out float angleToTarget)
        {
            var levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            var plyrBody = GetClosestPlayerBody(body);
            // When the level is not moving, there is nothing to lead, so the current offset to the
            // player is returned.
            if (levelService.CurrentProgressSpeed == Vector3.Zero)
            {
                var vx = body.Coordinates.RotateToPlane(plyrBody.Position - body.Position);
                vx.Y = 0;
                angleToTarget = (float)NFysics.Common.NMath.VectorAngle(body.Coordinates.RotateToPlane(levelService.CurrentProgressSpeed), body.Coordinates.RotateToPlane(vx));
                return vx;
            }
            // Solves the law of cosines (s·t)² = d² + (v·t)² − 2·d·v·t·cosθ for t, giving a = v² −
            // s², b = −2·v·d·cosθ and c = d². Here θ is the angle between the progress velocity
            // and the player-to-shooter vector, and d is shortened by distanceReduction.
            float tBulletSpdSqrd = levelService.CurrentProgressSpeed.LengthSquared();
            var deltaPos = body.Position - plyrBody.Position;
            double tDist = deltaPos.Length() - distanceReduction;
            double tAngle = NFysics.Common.NMath.VectorAngle(body.Coordinates.RotateToPlane(levelService.CurrentProgressSpeed), body.Coordinates.RotateToPlane(deltaPos));
            double a = (tBulletSpdSqrd - predictionSpeed * predictionSpeed);
            double b = -2 * Math.Sqrt(tBulletSpdSqrd) * tDist * Math.Cos(tAngle);
            double c = tDist * tDist;
                float t;
                // When shot speed equals progress speed, the equation is linear: t = −c/b.
                if (a == 0)
                    t = (float)(-c / (b));
                else
                {
                    double discriminant = b * b - 4 * a * c;
                    // With no real solution, the shot cannot catch the player, and a one-unit time
                    // is used.
                    if (discriminant < 0)
                        t = 1;
                    else
                    {
                        discriminant = Math.Sqrt(discriminant);
                        double t1 = (-b + discriminant) / (2 * a);
                        double t2 = (-b - discriminant) / (2 * a);
                        // Takes the smaller non-negative root, or 0 when both are negative.
                        // Example: v=10, s=20, d=100, θ=90° gives a=−300, b=0, c=10000 and roots
                        // ±5.77, so t=5.77, where the player has moved 57.7 and the distance is
                        // about 115.4 = 20·5.77.
                        if (t1 < 0)
                            if (t2 < 0)
                                t = 0;
                            else t = (float)t2;
                        else if (t2 < 0)
                            if (t1 < 0)
                                t = 0;
                            else t = (float)t1;
                        else t = (float)(t1 < t2 ? t1 : t2);
                    }
                }
                var predictedPosition = levelService.CurrentProgressSpeed * t + plyrBody.Position;
            // Reports the angle to the player's current offset, not to the predicted point.
            angleToTarget = (float)tAngle;
            var d2 = body.Coordinates.RotateToPlane(predictedPosition - body.Position);
            d2.Y = 0;
            return d2;
        }

    }
}
