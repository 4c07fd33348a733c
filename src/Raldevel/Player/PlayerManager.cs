/*
 * Creates and drives the player ships for a stage: one ship in single play, or two ships plus a
 * shared life pod and turret in co-op. CreateShip builds every ship level in advance. SetInput
 * turns each player's stick and button state into ship commands. Update moves, fires and scrolls
 * the ships each frame and handles a death: in co-op the dead ship's weapon leaves as a life pod,
 * and when the pod reaches the surviving ship it becomes a turret. ResurrectShip undoes this, and
 * CheckForLevelUp and LevelUp handle arcade extends and ship level growth.
 */
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using static Raldevel.Common.StupidLinker;
using Raldevel.Data.Upgrades;
using Raldevel.Graphics;
using System.Collections;
using Raldevel.Level;
using Raldevel.Player.Perks;
using Raldevel.Result;
using Raldevel.Shield;
using Raldevel.Story;
using Raldevel.Units;
using Raldevel.Weapons;

namespace Raldevel.Player
{
    public class PlayerManager : PlayerManagerBase
    {
        /// <summary>
        /// Inset, in world units, kept between a ship's edge and the playfield border.
        /// KeepShipInsideGameArea also divides CombinedTangentX by it.
        /// </summary>
        private const float borderMarginal = 10;

        protected string spriteFolder = "sprites" + System.IO.Path.DirectorySeparatorChar;

        /// <summary>
        /// Row is the player (0 or 1) and column is the ship level (0 to 7). CreateShip fills only
        /// the columns from the starting level up, and LevelUp copies stats from the column of the
        /// new level.
        /// </summary>
        private PlayerShip[,] playerShips = new PlayerShip[2, 8];
        /// <summary>
        /// Built only in co-op, in CreateShip. It carries a dead player's weapon once the life pod
        /// has reached the surviving ship.
        /// </summary>
        private PlayerTurret playerTurret;

        /// <summary>
        /// Exposes the base class list itself, so player one is at index 0 and, in co-op, player
        /// two is at index 1.
        /// </summary>
        public List<PlayerShip> Ships
        {
            get { return ships; }
        }

        /// <summary>
        /// Index 0 is the blue pod shown when player one dies, and index 1 is the red pod shown
        /// when player two dies.
        /// </summary>
        private PlayerCombinationModel[] lifePodModel = new PlayerCombinationModel[2];
        private PlayerLifePod lifePod;

        private IUnitEngineService unitEngineService;
        private IRaldevelStoryManagerService storyService;
        /// <summary>
        /// True while a dead player's weapon is mounted as the turret on the surviving ship. While
        /// it is set, SetInput routes the dead player's buttons to the turret.
        /// </summary>
        private bool shipsCombined;
        /// <summary>
        /// Total score at the last arcade extend. NextExtend measures the next extend threshold
        /// from this value.
        /// </summary>
        long beforeExtendScore;

        /// <summary>
        /// Per-player time spent dead while the turret is mounted. It is compared against the
        /// Revival perk duration.
        /// </summary>
        float[] beenDeadFor = new float[2];

        IMedalManagerService medals;

        public PlayerManager(ContentManager content)
            : base(content)
        {
        }

        /// <summary>
        /// Sets ships.Count on the Gameover reward. CreateShip calls this after both ships are
        /// added, so the value is 1 in single play and 2 in co-op.
        /// </summary>
        private void SetStory(Ship ship)
        {
            List<DordeRel.Common.StoryReward> rewards = new List<DordeRel.Common.StoryReward>();
            rewards.Add(new DordeRel.Common.StoryReward(DordeRel.Common.StoryRewardType.Gameover, ships.Count));
            ship.KillStoryEvent = new DordeRel.Common.StoryElement(rewards);
        }

        /// <summary>
        /// Builds player ships for every level from the starting level to 7, using a temporary
        /// content manager that is unloaded at the end. The ship at the starting level becomes the
        /// active ship, and the higher levels stay as stat templates for LevelUp.
        /// </summary>
        private void CreateShip()
        {
            ShieldModel lifePodShieldModel = null;
            var cm = new ZContentManager(Z.Services, "Content");

            var allshps = DataModifier.GetAllShipForms(cm);
            var weap = DataModifier.GetAllWeapons(cm, false);
            var weapRear = DataModifier.GetAllWeapons(cm, true);

            // The starting level is clamped to the last column. For example, ShipIndex[0] = 9
            // gives start 7, so only column 7 is built.
            int start = Math.Min(GameData.GetData.ShipIndex[0], 7);
            int combinationIndex = GameData.GetData.ShipIndex[1];

            ShieldModel sm = new ShieldModel("shield", content, worldService.LightSettings);
            IGraphicsContainerService li = Z.Services.GetService(typeof(IGraphicsContainerService)) as IGraphicsContainerService;
            li.AddObject(sm);

            var offset = new Vector3(0, 0, 100);
            var offset2 = new Vector3(0, 0, 200);

            if (GameData.GetData.Coop)
            {
                lifePodShieldModel = new ShieldModel("shield", content, worldService.LightSettings);
                lifePodModel[0] = new PlayerCombinationModel("playerships/lifepod", content, "lifepoduvwmap", PlayerColor.Blue, worldService.LightSettings);
                lifePodModel[1] = new PlayerCombinationModel("playerships/lifepod2", content, "lifepoduvwmap", PlayerColor.Red, worldService.LightSettings);
            }

            // The loop starts at start, so columns below the starting level stay null.
            for (int i = start; i < 8; i++)
            {
                Shipform form;//initialization missing; but always altered
                int addRearWep = 0;
                int addMainWep = 0;
                WeaponData w2 = null;

                form = allshps[i][GameData.GetData.ShipIndex[1]];

                // Player two is built first, with perk system 1 and no main weapon. The
                // SideWeaponFirePower1 perk moves the rear weapon lookup up one row, so at i = 3
                // the ship uses weapRear[4].
                if (GameData.GetData.Coop)
                {
                    PerkSystem plrPS2 = PerkFactory.GetPerkSystem(1);
                    if (plrPS2.GetPerk(PerkTypeEnum.SideWeaponFirePower1) != null) addRearWep = 1; else addRearWep = 0;
                    w2 = weapRear[(i + addRearWep)][GameData.GetData.RearWeaponIndex[1]];

                    playerShips[1, i] = GetShip(form, offset2, null, w2, i, GameData.GetData.ShipIndex[2], lifePodShieldModel, PlayerColor.Red, plrPS2.ShieldType, 1);
                    // Cleared so player one's ship in co-op gets no rear weapon, because the rear
                    // lookup below runs only when not in co-op.
                    w2 = null;

                    Texture2D t = content.Load<Texture2D>(spriteFolder + "shipforms/" + playerShips[1, i].shipType);

                    playerShips[1, i].PerkSystem = plrPS2;
                    playerShips[1, i].PerkSystem.HandlePerks(playerShips[1, i]);
                    playerShips[1, i].LoadContent(content);
                    SoundService.RegisterSounds(ref playerShips[1, i].Sounds);
                }
                // Player one is WarRed in co-op and Blue when alone. Player two is always Red.
                PlayerColor color = GameData.GetData.Coop ? PlayerColor.WarRed : PlayerColor.Blue;
                PerkSystem plrPS = PerkFactory.GetPerkSystem(0);
                // Each firepower perk moves its weapon lookup up one row. For example, with
                // FrontWeaponFirePower1 at i = 6, the main weapon is taken from weap[7].
                if (plrPS.GetPerk(PerkTypeEnum.FrontWeaponFirePower1) != null) addMainWep = 1; else addMainWep = 0;
                if (plrPS.GetPerk(PerkTypeEnum.SideWeaponFirePower1) != null) addRearWep = 1; else addRearWep = 0;
                WeaponData w1;

                w1 = weap[(i + addMainWep)][GameData.GetData.MainWeaponIndex[1]];

                if (!GameData.GetData.Coop)
                {
                    w2 = weapRear[(i + addRearWep)][GameData.GetData.RearWeaponIndex[1]];
                }

                playerShips[0, i] = GetShip(form, offset, w1, w2, i, combinationIndex, sm, color, plrPS.ShieldType, 0);

                playerShips[0, i].PerkSystem = plrPS;
                playerShips[0, i].PerkSystem.HandlePerks(playerShips[0, i]);
                playerShips[0, i].LoadContent(content);

                // With the PerfectedShield1 perk, Value sets the perfect-shield duration and
                // Value2 sets its cooldown on the ship's shield system.
                Perk perk = playerShips[0, i].PerkSystem.GetPerk(PerkTypeEnum.PerfectedShield1);
                if (perk != null)
                {
                    ((playerShips[0, i].Shield as PerfectedShieldSystem)).PerfectShieldDuration = perk.Value;
                    ((playerShips[0, i].Shield as PerfectedShieldSystem)).CooldownDuration = perk.Value2;
                }

                SoundService.RegisterSounds(ref playerShips[0, i].Sounds);
                Texture2D t1 = content.Load<Texture2D>(spriteFolder + "shipforms/" + playerShips[0, i].shipType);
            }

            // The active ship is the one in the start column. Player two's ship is appended
            // second, using the same clamped column.
            ships.Add(playerShips[0, start]);
            if (GameData.GetData.Coop)
            {
                li.AddObject(lifePodShieldModel);
                ships.Add(playerShips[1, Math.Min(GameData.GetData.ShipIndex[0], 7)]);
                // The pod starts with the blue model. Update swaps in the correct colour when a
                // ship dies.
                lifePod = new PlayerLifePod(lifePodModel[0]);
                playerTurret = new PlayerTurret(new CombinationModel("playerships" + System.IO.Path.DirectorySeparatorChar + "playerturret", content, worldService.LightSettings),
                    new CombinationModel("playerships" + System.IO.Path.DirectorySeparatorChar + "playerturretred", content, worldService.LightSettings),
                    new CombinationModel("playerships" + System.IO.Path.DirectorySeparatorChar + "pturretplatform", content, worldService.LightSettings));
            }
            // Restores hull from a stored percentage. In a replay the percentage comes from the
            // previous stage's record; in survival it comes from GameData. For example, 50 with
            // MaxHitPoints 200 gives 100 hit points.
            for (int z = 0; z < Ships.Count; z++)
            {
                var ps = Ships[z];
                if (GameData.GetData.IsReplay())
                    ps.HitPoints = ReplayRecord.CurrentReplay.StageReplays[GameData.GetData.NextLevelIndex - 1].ShipHealth[z] * ps.MaxHitPoints / 100f;
                else if (GameData.GetData.IfSurvivalShips())
                    ps.HitPoints = GameData.GetData.ShipHealth[z] * ps.MaxHitPoints / 100.0f;
                SetStory(ps);
            }
            // The temporary manager served only the ship, form and weapon tables, so it is
            // released once the ships are built.
            cm.Unload();
            cm.Dispose();
        }

        /// <summary>
        /// Each player uses four bits of buttonData: bit 0 fires, bit 1 picks the front firing mode
        /// (sides when clear), and bit 2 is secondary fire. Player one uses bits 0 to 2 and player
        /// two uses bits 4 to 6.
        /// </summary>
        public override void SetInput(Vector2 direction, Vector2? direction2, BitArray buttonData)
        {
            ships[0].MoveDirection = new Vector3(direction.X, 0, direction.Y);
            ships[0].Shooting = false;
            // While combined, normal firing is skipped here. The co-op block below sets Shooting
            // for the surviving ship instead.
            if (!shipsCombined)
            {
                if (buttonData[0]) ships[0].Shooting = true;
                if (buttonData[1])
                {
                    ships[0].FiringMode = FiringMode.front;
                }
                else
                {
                    ships[0].FiringMode = FiringMode.sides;
                }
            }
            if (buttonData[2])
            {
                ships[0].SecondaryFiring = true;
            }
            else
            {
                ships[0].SecondaryFiring = false;
            }
            if (Ships.Count > 1 && direction2.HasValue)
            {
                ships[1].MoveDirection = new Vector3(direction2.Value.X, 0, direction2.Value.Y);
                ships[1].Shooting = false;
                if (!shipsCombined)
                {
                    if (buttonData[4]) ships[1].Shooting = true;
                    if (buttonData[5])
                    {
                        ships[1].FiringMode = FiringMode.front;
                    }
                    else
                    {
                        ships[1].FiringMode = FiringMode.sides;
                    }
                }
                if (buttonData[6])
                {
                    ships[1].SecondaryFiring = true;
                }
                else
                {
                    ships[1].SecondaryFiring = false;
                }
            }
            // Only in co-op does a dead player's input steer something: the life pod while it
            // travels, or the turret once combined.
            if (GameData.GetData.Coop)
            {
                if (shipsCombined)
                {
                    // The survivor's fire bit is at its own offset and the dead player's fire bit
                    // is at the other offset. For example, with FreeIndex 0, bit 0 fires the ship
                    // and bit 4 fires the turret.
                    int myMainButtonOffset = FreeIndex * 4;
                    int myCoopButtonOffset = (((FreeIndex + 1) % 2) * 4);
                    if (buttonData[myMainButtonOffset])
                        ships[FreeIndex].Shooting = true;
                    if (buttonData[myCoopButtonOffset])
                    {
                        playerTurret.Shooting = true;
                    }
                    else
                    {
                        playerTurret.Shooting = false;
                    }
                    float d;
                    // The turret is turned by the dead player's horizontal stick, which adds d *
                    // 0.05 to its yaw. Full deflection therefore turns it 0.05 per call.
                    if (FreeIndex == 0) d = direction2.Value.X;
                    else d = direction.X;
                    if (d != 0)
                    {
                        playerTurret.MoveDirection = NMath.NormalVectorFromYawAngle(playerTurret.CollisionBody.YawAngle + d * 0.05f);
                    }
                }
                else
                {
                    // When player one's pod has no stick input, it keeps moving along its current
                    // heading. When player two's pod has no input, it stops.
                    if (ships[0].KilledInManager && lifePod.Visible && !lifePod.HasExpired)
                    {
                        if (direction == Vector2.Zero) lifePod.MoveDirection = NMath.NormalVectorFromYawAngle(lifePod.CollisionBody.YawAngle);
                        else lifePod.MoveDirection = new Vector3(direction.X, 0, direction.Y);
                    }
                    else if (ships[1].KilledInManager && lifePod.Visible && !lifePod.HasExpired)
                    {
                        if (direction2 == Vector2.Zero) lifePod.MoveDirection = Vector3.Zero;
                        else lifePod.MoveDirection = new Vector3(direction2.Value.X, 0, direction2.Value.Y);
                    }
                }
            }
        }
        /// <summary>
        /// Services are fetched before base.Initialize and CreateShip because CreateShip and later
        /// frames depend on them. The extend baseline is taken from the current score, so extends
        /// count only score gained from here.
        /// </summary>
        public override void Initialize()
        {
            medals = Z.Services.GetService(typeof(IMedalManagerService)) as IMedalManagerService;
            unitEngineService = Z.Services.GetService(typeof(IUnitEngineService)) as IUnitEngineService;
            storyService = Z.Services.GetService(typeof(IRaldevelStoryManagerService)) as IRaldevelStoryManagerService;
            beforeExtendScore = storyService.TotalScore;
            base.Initialize();
            CreateShip();
            // Every active ship is registered with the unit engine so it takes part in the
            // simulation. Dispose removes these registrations again.
            foreach (PlayerShip ship in ships)
            {
                ship.LoadContent(content);
                unitEngineService.RegisterShip(ship);
            }
        }

        /// <summary>
        /// Unregisters the ships and removes both player services from the shared container.
        /// </summary>
        public override void Dispose()
        {
            foreach (PlayerShip ship in ships)
            {
                unitEngineService.RemoveRegisters(ship);
            }
            Z.Services.RemoveService(typeof(IPlayerService));
            Z.Services.RemoveService(typeof(IRaldevelPlayerService));
        }

        /// <summary>
        /// Each frame, level checks run first. Then each ship is clamped, fired and updated, and a
        /// death is turned into pod, turret and revival handling, before the base update runs.
        /// </summary>
        public override void Update(ZGameTime zTime)
        {
            CheckForLevelUp();
            for (int z = 0; z < ships.Count; z++)
            {
                var ps = ships[z];
                if (!ps.Killed)
                {
                    KeepShipInsideGameArea(ps);
                    // A living ship shows no revival progress.
                    RevivalPercentage[z] = 0;
                }
                if (!ps.HasExpired)
                {
                    ps.Shoot(zTime);
                    ps.Update(zTime);

                }
                else if (!ps.ExpiredInManager)
                {
                    unitEngineService.RemoveRegisters(ps);
                    ps.ExpiredInManager = true;
                }
                // Living ships are carried along at the level's scroll speed, turned into the
                // playfield plane.
                if (!ps.Killed && !ps.HasExpired)
                {
                    ps.CollisionBody.AddSpeed = levelService.Coordinates.RotateToPlane(levelService.CurrentProgressSpeed);
                }
                else if (!ps.KilledInManager)
                {
                    ps.CollisionBody.Coordinates = ps.CollisionBody.Coordinates.GetInstanceOfCurrent();
                    ps.CollisionBody.AddSpeed = Vector3.Zero;
                    ps.KilledInManager = true;

                    if (GameData.GetData.Coop)
                    {
                        // The pod takes the dead ship's weapon and position. Its model is blue if
                        // player one died, otherwise red.
                        lifePod.Model = lifePodModel[Ships[0].KilledInManager ? 0 : 1];
                        lifePod.HeldWeapon = (ps.OwnedWeapon);
                        lifePod.CollisionBody.TangentPosition = ps.CollisionBody.TangentPosition;
                        unitEngineService.RegisterShip(lifePod);
                        lifePod.Visible = true;
                    }
                }
                else if (GameData.GetData.Coop)
                {
                    if (lifePod.Visible && !lifePod.HasExpired)
                    {
                        // If both ships are dead, the pod is destroyed by setting its hit points
                        // far below zero.
                        if (Ships[0].Killed && Ships[1].Killed)
                        {
                            lifePod.HitPoints = -1000;
                        }
                        KeepShipInsideGameArea(lifePod);
                        lifePod.Update(zTime);
                        // The pod docks when its squared distance to the survivor is under 1000,
                        // which is about 31.6 units. It then becomes the turret: the weapon is
                        // forced to front mode, the Cooperation perk adds Value2 to reload haste,
                        // and the turret is registered while the pod is removed.
                        if (Vector3.DistanceSquared(lifePod.Position, ships[FreeIndex].Position) < 1000)
                        {
                            lifePod.HeldWeapon.FiringMode = FiringMode.front;
                            Ships[FreeIndex].FiringMode = FiringMode.front;
                            playerTurret.mainGun = lifePod.HeldWeapon;
                            Perk stay = Ships[FreeIndex].PerkSystem.GetPerk(PerkTypeEnum.Cooperation);
                            if (stay != null)
                            {
                                playerTurret.mainGun.ReloadHaste += stay.Value2;
                            }
                            playerTurret.AddOwner(Ships[FreeIndex]);
                            unitEngineService.RegisterShip(playerTurret);
                            unitEngineService.RemoveRegisters(lifePod);
                            lifePod.HasExpired = true;
                            shipsCombined = true;
                            playerTurret.SetIndex(z);
                            playerTurret.HasExpired = false;
                            playerTurret.State = (ShipState.NotLoaded);
                            playerTurret.HitPoints = 1000f;
                        }
                    }
                    else if (shipsCombined)
                    {
                        playerTurret.Shoot(zTime);
                        playerTurret.Update(zTime);
                        // The Revival perk fills RevivalPercentage as a share of rev.Value. For
                        // example, with rev.Value 20, after 10 accumulated time units the share is
                        // 0.5, and at 1 the ship is revived with hull fraction rev.Value2.
                        Perk rev = ps.PerkSystem.GetPerk(PerkTypeEnum.Revival);
                        if (rev != null)
                        {
                            if (Ships[0].Killed && Ships[1].Killed)
                            {
                                RevivalPercentage[0] = 0f;
                                RevivalPercentage[1] = 0f;
                            }
                            else
                            {
                                beenDeadFor[z] += zTime.F;
                                RevivalPercentage[z] = beenDeadFor[z] / (rev.Value);
                                if (RevivalPercentage[z] >= 1f)
                                {
                                    ResurrectShip(z, rev.Value2);
                                }
                            }
                        }
                    }
                }
            }
            base.Update(zTime);
        }

        /// <summary>
        /// Revives a dead co-op ship at hullPercentage of its maximum hull. For example, 0.01 of a
        /// 300 maximum gives 3 hit points. It does nothing outside co-op, when both ships are dead,
        /// or when the ship at index is alive.
        /// </summary>
        public override void ResurrectShip(int index, float hullPercentage)
        {
            if (!GameData.GetData.Coop) return;
            if (Ships[0].Killed && Ships[1].Killed) return;
            if (!Ships[index].Killed) return;
            // FreeIndex is read while the ship at index is still dead, so it names the survivor.
            // Its Cooperation haste bonus, added at docking, is taken back here.
            Perk stay = Ships[FreeIndex].PerkSystem.GetPerk(PerkTypeEnum.Cooperation);
            if (stay != null && shipsCombined)
            {
                playerTurret.mainGun.ReloadHaste -= stay.Value2;
            }
            if (Ships[index].HasExpired)
            {
                Ships[index].HasExpired = false;
                unitEngineService.RegisterShip(Ships[index]);
            }
            Ships[index].ResetKilled();
            // A ship revived from the turret appears at its partner's position. Otherwise it
            // appears where the life pod is and the pod is retired.
            if (shipsCombined)
            {
                playerTurret.HasExpired = true;
                unitEngineService.RemoveRegisters(playerTurret);
                Ships[index].CollisionBody.Position = Ships[(index + 1) % 2].CollisionBody.Position;
            }
            else
            {
                unitEngineService.RemoveRegisters(lifePod);
                Ships[index].CollisionBody.Position = lifePod.CollisionBody.Position;
                lifePod.HasExpired = true;
            }
            Ships[index].KilledInManager = false;
            shipsCombined = false;
            Ships[index].Alignment = Alignment.Player;
            Ships[index].CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            Ships[index].Visible = true;
            // Restores the ship's stored movement model, tangent locking and player alignment, and
            // gives the shield an overload value of 1.5.
            Ships[index].CollisionBody.InsertStandStillAccelModel(Ships[index].OldAccelModel as BaseAccelModel);
            Ships[index].CollisionBody.KeepOnTangent = true;
            Ships[index].Shield.Overload(false, 1.5f);
            Ships[index].HitPoints = hullPercentage * Ships[index].MaxHitPoints;
            Ships[index].CollisionBody.Coordinates = levelService.Coordinates;
            // Clears the pending game-over state, since a ship is alive again.
            storyService.ResetGameOverValue();
            lifePod.Visible = false;
            lifePod.State = (ShipState.NotLoaded);
            playerTurret.Visible = false;
            beenDeadFor[index] = 0f;
            Ships[index].OldAccelModel = null;
            Ships[index].Crashed = false;
        }

        /// <summary>
        /// In arcade mode, this grants extends as score passes each threshold and levels up after a
        /// cleared stage. In other modes it levels up when enough points are banked. Resurrect
        /// calls here only act in co-op.
        /// </summary>
        private void CheckForLevelUp()
        {
            if (GameData.GetData.IsArcade())
            {
                long next = DataModifier.NextExtend(beforeExtendScore);
                // A NextExtend value of zero or less means no further extend is available.
                if (next > 0 && storyService.TotalScore >= next)
                {
                    // Below 9 maximum lives, every ship gains a life and the cap rises by one.
                    if (9 > GameData.GetData.ArcadeMaxLives)
                    {
                        for (int z = 0; z < Ships.Count; z++)
                        {
                            Ships[z].ShieldBonusPopupText("Extend!");
                            if (Ships[z].Killed)
                            {
                                ResurrectShip(z, .01f);
                            }
                            DataModifier.AddArcadeLife(Ships[z]);
                        }
                        GameData.GetData.ArcadeMaxLives += 1;
                    }
                    else
                    {
                        for (int z = 0; z < Ships.Count; z++)
                        {
                            if (Ships[z].Killed)
                            {
                                ResurrectShip(z, .01f);
                            }
                            // Lives are derived from current hull and floored at 0. A ship already
                            // at the cap gets a score bonus instead, which grows with
                            // ArcadeLifeBonusCount and is also added to RepairScore.
                            int lives = Math.Max(DataModifier.GetArcadeLives(Ships[z].HitPoints), 0);
                            if (lives < GameData.GetData.ArcadeMaxLives)
                            {
                                DataModifier.AddArcadeLife(Ships[z]);
                                Ships[z].ShieldBonusPopupText("+Hull");
                            }
                            else
                            {
                                long bonus = DataModifier.GetArcadeLifeBonus(GameData.GetData.ArcadeLifeBonusCount);
                                GameData.GetData.ArcadeLifeBonusCount += 1;
                                Ships[z].PopupLifeBonusScore(bonus);
                                storyService.TotalScore += bonus;
                                storyService.RepairScore += bonus;
                            }
                        }
                    }
                    medals.ConvertCheck();
                    // Moving the baseline up makes the next extend count from the current score.
                    beforeExtendScore = storyService.TotalScore;
                }
                if (storyService.StageCleared)
                {
                    // LevelPowers gives the ship level expected for the next stage. While
                    // StageCleared stays true, each frame raises the level by one until it reaches
                    // that value.
                    if (GameData.GetData.ShipIndex[0] < DataModifier.LevelPowers[GameData.GetData.NextLevelIndex])
                    {
                        LevelUp();
                    }
                }
            }
            else
            {
                long pointsUntilLevelUp = storyService.PointsUntilLevelUp();

                if (pointsUntilLevelUp <= 0)
                {
                    // Surplus points carry over. For example, if PointsUntilLevelUp returns -30,
                    // Points becomes 30.
                    storyService.Points = -pointsUntilLevelUp;
                    LevelUp();
                }
            }
        }

        /// <summary>
        /// Raises the shared ship level and gives each player one perk point, reviving dead ships
        /// in survival mode. Each ship then copies stats from the prebuilt ship in the new level's
        /// column, and from level 8 on that is column 7 again.
        /// </summary>
        private void LevelUp()
        {
            GameData.GetData.ShipIndex[0]++;
            for (int z = 0; z < Ships.Count; z++)
            {
                GameData.GetData.AvailablePerks[z]++;
                if (Ships[z].Killed && (GameData.GetData.GameMode & GameModeEnum.Survival) == GameModeEnum.Survival)
                {
                    ResurrectShip(z, .01f);
                }
                Ships[z].CreateLevelUpFlare();
                Ships[z].CopyParametersFrom(playerShips[z, Math.Min(GameData.GetData.ShipIndex[0], 7)]);
            }
            medals.ConvertCheck();
        }

        /// <summary>
        /// Clamps a ship to a trapezoid-shaped playfield. Z is held between the top and bottom
        /// borders, and the X limits blend the left and right edges from top to bottom.
        /// </summary>
        private void KeepShipInsideGameArea(Ship ship)
        {
            Vector3 newposition = new Vector3();
            // The bounds are inset by the ship's radius plus the margin, so the ship's edge stays
            // off the border.
            newposition.Z =
                ZMath.KeepInsideBounds(ship.CollisionBody.TangentPosition.Z,
                worldService.TopLeft.Z + ship.CollisionBody.Radius + borderMarginal,
                worldService.BottomLeft.Z - ship.CollisionBody.Radius - borderMarginal);

            // Fraction of the way down the playfield. For example, midway gives 0.5, so each X
            // limit becomes the average of the top and bottom edge X plus the offsets.
            float zYlimit = (
                (newposition.Z - worldService.TopLeft.Z) / MathHelper.Distance(worldService.TopLeft.Z, worldService.BottomLeft.Z));

            newposition.X =
                ZMath.KeepInsideBounds(
                ship.CollisionBody.TangentPosition.X,
                CombinedTangentX / borderMarginal + 46.5f + worldService.TopLeft.X * (1 - zYlimit) +
                worldService.BottomLeft.X * zYlimit +
                ship.CollisionBody.Radius + borderMarginal,

                CombinedTangentX / borderMarginal - 46.5f + worldService.TopRight.X * (1 - zYlimit) +
                worldService.BottomRight.X * zYlimit -
                ship.CollisionBody.Radius -
                borderMarginal);
            // Y stays 0 from the new vector, so the tangent position is written back with Y = 0.
            ship.CollisionBody.TangentPosition = newposition;
        }

        /// <summary>
        /// Index of the ship that is still in control: 1 when player one is dead, otherwise 0,
        /// including when neither ship is dead.
        /// </summary>
        protected int FreeIndex
        {
            get
            {
                if (ships[0].Killed)
                    return 1;
                return 0;
            }
        }
    }
}
