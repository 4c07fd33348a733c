/*
 * Builds enemy ships from a text ship code and wraps each one in an Enemy for the caller.
 * CreateEnemy first sets the shared zeroSpeed flag from the code and move pattern. BuildShip then
 * picks a model, ship class, warning texture and warning scale by testing the code in a fixed
 * if/else order. Each branch passes its ship to SetPointsShip or SetPointsBoss, which set score
 * values and kill story events and then call SetExplodingHealth, so zeroSpeed must already be set
 * when BuildShip runs. After the branch, each built ship gets collision speeds, a forward
 * direction and, when its warning path is not empty, an EnemyWarning; an unmatched code throws.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Story;
using Raldevel.Graphics;
using Raldevel.World;
using Raldevel.Level;
using Raldevel.Units.EnemyShips;
using Raldevel.Units.Others;

namespace Raldevel.Units
{
    /// <summary>
    /// WorldService must be assigned before CreateEnemy is called, because every branch of
    /// BuildShip except "phasechanger" reads WorldService.LightSettings with no null check.
    /// </summary>
    public class EnemyFactory : IEnemyFactoryService
    {
        /// <summary>
        /// Multiplier tiers written to a ship's MultiplierValue by the scoring helpers; several are
        /// also reused as an ExplosionHealthMultiplier, for example dangerousShipMultiplier (0.1)
        /// on the mini bosses.
        /// </summary>
        private const float miniShipMultiplier = 0.05f;
        private const float smallShipMultiplier = 0.075f;
        private const float dangerousShipMultiplier = 0.1f;
        private const float mediumShipMultiplier = 0.15f;
        private const float largeShipMultiplier = 0.3f;
        private const float alienLargeShipMultiplier = 0.5f;
        /// <summary>
        /// These two tiers are public, unlike the rest; in this class BossShipMultiplier is used
        /// only as a WarningScale (0.75), never as a score multiplier.
        /// </summary>
        public const float HugeShipMultiplier = 1f;
        public const float BossShipMultiplier = 0.75f;

        /// <summary>
        /// Set at the start of every CreateEnemy call and read by SetPointsShip during the
        /// BuildShip call that follows. It is true only for the exact code "beamship" with a
        /// pattern containing "maxspeed0", and then it halves that ship's MultiplierValue.
        /// </summary>
        private bool zeroSpeed;
        /// <summary>
        /// Used for every model and ship constructor, and for loading the colour textures of the
        /// fire mini boss variants.
        /// </summary>
        private readonly ContentManager content;

        public EnemyFactory(ContentManager content)
        {
            this.content = content;
        }

        private IWorldService worldService;

        /// <summary>
        /// Supplies the LightSettings handed to models and to several ship constructors; it must be
        /// set before any ship other than "phasechanger" is built.
        /// </summary>
        public IWorldService WorldService
        {
            get { return worldService; }
            set { worldService = value; }
        }

        /// <summary>
        /// Returns a new Enemy whose Ship comes from BuildShip. An unrecognised shipCode makes
        /// BuildShip throw, so no Enemy is returned. A null shipPattern throws at the Contains call
        /// below.
        /// </summary>
        public Enemy CreateEnemy(string shipCode, string shipPattern, float movementAngle, int difficulty, ILevelService levelService)
        {
            // The code test is exact, so "beamship2" never gets the halved multiplier; the pattern
            // only needs to contain "maxspeed0" somewhere. Example: code "beamship" with a pattern
            // holding "maxspeed0" sets the flag, and the next call with any other code clears it.
            if (shipPattern.Contains("maxspeed0") && shipCode == "beamship")
            {
                zeroSpeed = true;
            }
            else
            {
                zeroSpeed = false;
            }

            Enemy enemy = new Enemy();

            // BuildShip reaches zeroSpeed through SetPointsShip, so the flag has to be set above
            // before this call.
            enemy.Ship = BuildShip(shipCode, movementAngle);

            // Angle and pattern are assigned after the ship is built; inside BuildShip the angle
            // only chooses the BombingShip variant.
            enemy.Ship.MovementAngle = movementAngle;
            enemy.Ship.MovePattern = shipPattern;

            return enemy;
        }

        /// <summary>
        /// Tests shipCode against each branch in order and stops at the first match. Most tests are
        /// exact, but "sideship", "circleship" and "bigrocketship" use Contains, so a longer code
        /// holding one of those words lands in that branch when no earlier exact test matched. Each
        /// branch creates the model and ship, sets the warning path and scale, and calls a scoring
        /// helper.
        /// </summary>
        private Ship BuildShip(string shipCode, float movementAngle)
        {
            EnemyShip newShip = null;

            // This global difficulty value, not the one given to CreateEnemy, is what each ship
            // constructor receives.
            int difficulty = GameData.GetData.Difficulty;

            // Stays empty for boss01 through boss04, finalboss and "phasechanger"; an empty path
            // skips the warning setup at the end.
            string warning = string.Empty;

            if (shipCode == "sportship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "sportship", content, WorldService.LightSettings);

                newShip = new SportShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "sportship";
                // WarningScale sizes the warning built at the end of BuildShip: each axis is half
                // of it, so 0.6 gives (0.3, 0.3).
                newShip.WarningScale = 0.6f;

                // 50 points plus a Kill reward, with MultiplierValue 0.05.
                SetPointsShip(ref newShip, 50, true, miniShipMultiplier);
            }
            else if (shipCode == "bigship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "bigbus", content, WorldService.LightSettings);

                newShip = new BigShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "bigbuswarning";
                newShip.WarningScale = 0.5f;

                // Scored at 525 points with the medium tier, 0.15.
                SetPointsShip(ref newShip, 525, true, mediumShipMultiplier);
            }
            else if (shipCode == "siderocketship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "ship09", content, WorldService.LightSettings);

                newShip = new SideRocketShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "siderocketshipwarning";
                newShip.WarningScale = 0.32f;

                SetPointsShip(ref newShip, 750, true, mediumShipMultiplier);
            }
            else if (shipCode == "evilenemy")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "evilenemy", content, WorldService.LightSettings);

                newShip = new EvilEnemy(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "evilenemywarning";
                newShip.WarningScale = 0.34f;

                SetPointsShip(ref newShip, 250, true, smallShipMultiplier);
            }
            else if (shipCode == "fastship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "ship06", content, WorldService.LightSettings);

                newShip = new FastShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "fastshipwarning";
                newShip.WarningScale = 0.29f;

                SetPointsShip(ref newShip, 550, true, dangerousShipMultiplier);
            }
            else if (shipCode.Contains("sideship"))
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "ship13", content, WorldService.LightSettings);

                // A code that holds both "sideship" and "dumb" gets the SideShip built with the
                // extra true argument; any other sideship code uses the shorter constructor.
                if (shipCode.Contains("dumb"))
                {
                    newShip = new SideShip(model, difficulty, content, WorldService.LightSettings, true);
                }
                else
                {
                    newShip = new SideShip(model, difficulty, content, WorldService.LightSettings);
                }
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "sideshipwarning";
                newShip.WarningScale = 0.54f;

                // Scored at 1500 points with the large tier, 0.3.
                SetPointsShip(ref newShip, 1500, true, largeShipMultiplier);
            }
            else if (shipCode == "bombingship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "ship12", content, WorldService.LightSettings);

                // Angles up to π/2 plus 0.001 pick the true variant: π/2 (about 1.5708) gives
                // true, while π gives false. The small margin keeps an angle that is π/2 after
                // float rounding on the true side.
                if (movementAngle < MathHelper.PiOver2 + 0.001)
                {
                    newShip = new BombingShip(model, true, difficulty, content);
                }
                else
                {
                    newShip = new BombingShip(model, false, difficulty, content);
                }
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "pommariwarning";
                newShip.WarningScale = 0.35f;

                SetPointsShip(ref newShip, 350, true, smallShipMultiplier);
            }
            else if (shipCode == "3shot")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "3shot", content, WorldService.LightSettings);

                newShip = new ThreeShotMob(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "3shot";
                newShip.WarningScale = 0.25f;

                SetPointsShip(ref newShip, 350, true, dangerousShipMultiplier);
            }
            else if (shipCode == "multilaserleft")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "ship08", content, WorldService.LightSettings);

                // The left and right codes share model, warning, scale and score and differ only
                // in this integer: 1 for "multilaserleft", 0 for "multilaserright".
                newShip = new MultiLaserEnemy(model, difficulty, 1, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "multilaserwarning";
                newShip.WarningScale = 0.22f;

                SetPointsShip(ref newShip, 550, true, dangerousShipMultiplier);
            }
            else if (shipCode == "multilaserright")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "ship08", content, WorldService.LightSettings);

                newShip = new MultiLaserEnemy(model, difficulty, 0, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "multilaserwarning";
                newShip.WarningScale = 0.22f;

                SetPointsShip(ref newShip, 550, true, dangerousShipMultiplier);
            }
            else if (shipCode == "lasership")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "lasership", content, WorldService.LightSettings);

                newShip = new LaserShip(model, difficulty, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "lasership";
                newShip.WarningScale = 0.55f;

                // The highest regular score apart from the two huge ships: 2000 points on the
                // large tier.
                SetPointsShip(ref newShip, 2000, true, largeShipMultiplier);
            }
            else if (shipCode == "bigbadship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "alus_2", content, WorldService.LightSettings);

                newShip = new BigBadShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "pommari";
                // The warning scale reuses BossShipMultiplier, 0.75.
                newShip.WarningScale = BossShipMultiplier;

                SetPointsShip(ref newShip, 3000, true, largeShipMultiplier);
            }
            else if (shipCode == "cargoship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "alus_3", content, WorldService.LightSettings);

                newShip = new CargoShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "cargoship";
                // Same warning scale as "bigtriangle", 1.4, the largest among regular ships.
                newShip.WarningScale = 1.4f;

                SetPointsShip(ref newShip, 800, true, mediumShipMultiplier);
            }
            else if (shipCode == "weakship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "weakship", content, WorldService.LightSettings);

                newShip = new WeakShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "weakship";
                newShip.WarningScale = 0.185f;

                SetPointsShip(ref newShip, 150, true, miniShipMultiplier);
            }
            else if (shipCode == "rocketship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "rocketship", content, WorldService.LightSettings);

                newShip = new RocketShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "rocketship";
                newShip.WarningScale = 0.32f;

                SetPointsShip(ref newShip, 350, true, mediumShipMultiplier);
            }
            else if (shipCode == "bigtriangle")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "triangleship", content, WorldService.LightSettings);

                newShip = new BigTriangle(model, difficulty, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "bigtriangle";
                newShip.WarningScale = 1.4f;
                // Assigned before SetPointsShip so SetExplodingHealth can use it: ExplodingHealth
                // becomes MaxHitPoints × 0.075, capped at 37500.
                newShip.ExplosionHealthMultiplier = smallShipMultiplier;

                // 12000 points with a full 1.0 multiplier; the fifth argument is passed on to
                // SetExplodingHealth.
                SetPointsShip(ref newShip, 12000, true, 1f, true);
            }
            else if (shipCode == "beamship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "alus_1", content, WorldService.LightSettings);

                newShip = new BeamShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "beamship";
                newShip.WarningScale = 0.25f;

                // The only branch that can run with zeroSpeed true; for a "maxspeed0" pattern the
                // multiplier drops from 0.075 to 0.0375 while the points stay at 350.
                SetPointsShip(ref newShip, 350, true, smallShipMultiplier);
            }
            else if (shipCode == "beamship2")
            {
                // "beamship2" uses a larger model and the same warning texture as "beamship", at
                // twice the warning scale.
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "alus_1_bigger", content, WorldService.LightSettings);

                newShip = new BeamShip2(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "beamship";
                newShip.WarningScale = 0.5f;

                SetPointsShip(ref newShip, 1500, true, largeShipMultiplier);
            }
            else if (shipCode == "dualbeamship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "dualbeamship", content, WorldService.LightSettings);

                newShip = new DualBeamShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "dualbeamship";
                newShip.WarningScale = 0.5f;

                SetPointsShip(ref newShip, 800, true, mediumShipMultiplier);
            }
            else if (shipCode == "plasmaship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "plasmaship", content, WorldService.LightSettings);

                newShip = new PlasmaShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "plasmaship";
                newShip.WarningScale = 0.4f;
                
                SetPointsShip(ref newShip, 2000, true, mediumShipMultiplier);
            }
            else if (shipCode == "rearship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "rearship", content, WorldService.LightSettings);

                newShip = new RearShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "rearship";
                newShip.WarningScale = 0.55f;

                SetPointsShip(ref newShip, 1000, true, mediumShipMultiplier);
            }
            else if (shipCode == "dualturret")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "dualturretstand", content, WorldService.LightSettings);

                newShip = new DualTurret(model, difficulty, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "dualturret";
                newShip.WarningScale = 0.7f;
                // A zero multiplier makes ExplodingHealth zero no matter how many hit points the
                // turret has.
                newShip.ExplosionHealthMultiplier = 0f;

                SetPointsShip(ref newShip, 1800, true, largeShipMultiplier);
            }
            else if (shipCode == "strongship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "strongship", content, WorldService.LightSettings);

                newShip = new StrongShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "strongship";
                newShip.WarningScale = 0.4f;

                SetPointsShip(ref newShip, 500, true, dangerousShipMultiplier);
            }
            else if (shipCode == "spamship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "spamship", content, WorldService.LightSettings);

                newShip = new SpamShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "spamship";
                newShip.WarningScale = BossShipMultiplier;
                // Assigned before scoring so the explosion health is MaxHitPoints × 0.15.
                newShip.ExplosionHealthMultiplier = mediumShipMultiplier;

                // 5000 points with a flat 0.5 multiplier instead of a named tier.
                SetPointsShip(ref newShip, 5000, true, 0.5f);
            }
            else if (shipCode == "rocketloader")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "rocketloader", content, WorldService.LightSettings);

                newShip = new RocketLoader(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "rocketloader";
                newShip.WarningScale = 0.32f;
                newShip.ExplosionHealthMultiplier = dangerousShipMultiplier;

                // The explosion multiplier set above (0.1) and the score multiplier (0.15) are
                // separate values.
                SetPointsShip(ref newShip, 2000, true, mediumShipMultiplier);
            }         
            else if (shipCode == "asteroida")
            {
                LightSettings asteroidaSettings = WorldService.LightSettings;
                asteroidaSettings.SpecularPower = 2f;
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "asteroid1", content, asteroidaSettings);

                newShip = new Asteroida(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "asteroid";
                newShip.WarningScale = 0.4f;

                SetPointsShip(ref newShip, 450, true, largeShipMultiplier);
            }
            else if (shipCode.Contains("circleship"))
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "circleship", content, WorldService.LightSettings);

                // Codes that contain "right" pass 1 and all other circleship codes pass 0; for
                // example "circleshipright" gives 1 and "circleshipleft" gives 0.
                if (shipCode.Contains("right"))
                {
                    newShip = new CircleShip(model, difficulty, 1, content);
                }
                else
                {
                    newShip = new CircleShip(model, difficulty, 0, content);
                }
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "circleship";
                newShip.WarningScale = 0.7f;

                SetPointsShip(ref newShip, 500, true, dangerousShipMultiplier);
            }
            else if (shipCode == "flameship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "flameship", content, WorldService.LightSettings);

                newShip = new FlameShip(model, difficulty, content);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "flameship";
                newShip.WarningScale = 0.4f;

                SetPointsShip(ref newShip, 1000, true, mediumShipMultiplier);
            }
            else if (shipCode == "turretship")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "turretship", content, WorldService.LightSettings);

                newShip = new TurretShip(model, difficulty, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "turretship";
                newShip.WarningScale = 1f;
                // 13000 points with a full multiplier, the highest fixed score given to a regular
                // ship here.
                SetPointsShip(ref newShip, 13000, true, 1f, true);

                newShip.ExplosionHealthMultiplier = smallShipMultiplier;
            }
            else if (shipCode.Contains("bigrocketship"))
            {
                // Uses the boss model class and the bossships folder. A code containing "1" passes
                // variant 1 and any other passes 0; the Contains test above also accepts codes
                // with extra text around "bigrocketship".
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "rocketminiboss", content, WorldService.LightSettings);

                if (shipCode.Contains("1"))
                {
                    newShip = new BigRocketship(model, difficulty, content, 1);
                }
                else
                {
                    newShip = new BigRocketship(model, difficulty, content, 0);
                }
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "rocketminiboss";
                newShip.WarningScale = 1f;
                newShip.ExplosionHealthMultiplier = mediumShipMultiplier;
                SetPointsShip(ref newShip, 300, true, mediumShipMultiplier);
            }
            else if (shipCode == "laserminiboss")
            {
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "laserminiboss", content, WorldService.LightSettings);

                newShip = new LaserMiniBoss(model, difficulty, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "laserminiboss";
                // The largest warning scale in this factory, 1.5.
                newShip.WarningScale = 1.5f;
                newShip.ExplosionHealthMultiplier = dangerousShipMultiplier;

                SetPointsShip(ref newShip, 450, true, mediumShipMultiplier);
            }
            else if (shipCode == "minibosscannon1")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "floatingturretplatform", content, WorldService.LightSettings);

                // Both cannon codes load the same platform model and differ in the variant number
                // (1 or 2), warning texture and warning scale.
                newShip = new MiniBossCannon(model, difficulty, 1, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "minibosstykki1";
                newShip.WarningScale = 0.85f;
                newShip.ExplosionHealthMultiplier = dangerousShipMultiplier;

                SetPointsShip(ref newShip, 650, true, mediumShipMultiplier);
            }
            else if (shipCode == "minibosscannon2")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "floatingturretplatform", content, WorldService.LightSettings);

                newShip = new MiniBossCannon(model, difficulty, 2, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "minibosstykki2";
                newShip.WarningScale = 0.65f;
                newShip.ExplosionHealthMultiplier = dangerousShipMultiplier;

                SetPointsShip(ref newShip, 650, true, mediumShipMultiplier);
            }
            else if (shipCode == "wallboss")
            {
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "wallbossplatform", content, WorldService.LightSettings);

                newShip = new MiniBossWall(model, difficulty, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "minibosstykki2";
                newShip.WarningScale = 0.65f;
                // Uses *= so the constructor's own explosion multiplier is scaled; for example a
                // starting value of 0.5 would become 0.05.
                newShip.ExplosionHealthMultiplier *= dangerousShipMultiplier;

                // Scored as a boss without levelClear, so no EndLevel event is attached;
                // PointValue is 1750, or 7000 in arcade mode.
                SetPointsBoss(ref newShip, 1750, true, 0.5f, false);            
            }
            else if (shipCode == "fireminibossgreen")
            {
                // The green and yellow variants share the fireminiboss model and replace its
                // ColorMap and SpecularMap with colour-specific textures loaded from
                // Models/bossships; the violet variant loads a model of its own instead.
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "fireminiboss", content, WorldService.LightSettings);
                (model as BossCombinationModel).SetParameter("ColorMap", content.Load<Texture2D>("Models" + Path.DirectorySeparatorChar+"bossships"+Path.DirectorySeparatorChar+"fireminiboss_diffuse_green"));
                (model as BossCombinationModel).SetParameter("SpecularMap", content.Load<Texture2D>("Models" + Path.DirectorySeparatorChar + "bossships" + Path.DirectorySeparatorChar + "fireminiboss_specular_green"));

                // The integer picks the variant: 0 for green, 1 for yellow, 2 for violet. Points
                // rise through 1950, 2050 and 2150 with the same 0.5 multiplier.
                newShip = new FireMiniBoss(model, difficulty, 0, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "fireminiboss";
                newShip.WarningScale = 1f;
                newShip.ExplosionHealthMultiplier = dangerousShipMultiplier;

                SetPointsShip(ref newShip, 1950, true, 0.5f);
            }
            else if (shipCode == "fireminibossyellow")
            {
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "fireminiboss", content, WorldService.LightSettings);
                (model as BossCombinationModel).SetParameter("ColorMap", content.Load<Texture2D>("Models" + Path.DirectorySeparatorChar + "bossships" + Path.DirectorySeparatorChar + "fireminiboss_diffuse_yellow"));
                (model as BossCombinationModel).SetParameter("SpecularMap", content.Load<Texture2D>("Models" + Path.DirectorySeparatorChar + "bossships" + Path.DirectorySeparatorChar + "fireminiboss_specular_yellow"));

                newShip = new FireMiniBoss(model, difficulty, 1, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "fireminiboss";
                newShip.WarningScale = 1f;
                newShip.ExplosionHealthMultiplier = dangerousShipMultiplier;

                SetPointsShip(ref newShip, 2050, true, 0.5f);
            }
            else if (shipCode == "fireminibossviolet")
            {
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "fireminibossviolet", content, WorldService.LightSettings);

                newShip = new FireMiniBoss(model, difficulty, 2, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "fireminiboss";
                newShip.WarningScale = 1f;
                newShip.ExplosionHealthMultiplier = dangerousShipMultiplier;

                SetPointsShip(ref newShip, 2150, true, 0.5f);
            }
            else if (shipCode == "machinae")
            {
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "machinaeboss", content, WorldService.LightSettings);

                newShip = new MachinaeBoss(model, difficulty, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "minibosstykki2";
                newShip.WarningScale = 0.65f;
                // Scales the constructor's explosion multiplier by 0.1 before SetPointsBoss
                // computes ExplodingHealth from it.
                newShip.ExplosionHealthMultiplier *= dangerousShipMultiplier;

                // Arcade uses the lower 2000 base, which SetPointsBoss multiplies by 4 into a
                // PointValue of 8000; other modes use 2500. The Points reward keeps the base value
                // in both cases.
                if (GameData.GetData.IsArcade())
                {
                    SetPointsBoss(ref newShip, 2000, true, largeShipMultiplier, true);
                }
                else
                {
                    SetPointsBoss(ref newShip, 2500, true, largeShipMultiplier, true);
                }
                // Each turret other than a Boss02BigTurret is rescored at 2500 points. enemyShip
                // is a separate local so it can be passed by ref, but it refers to the turret's
                // own ship object, so the new values reach the turret.
                foreach (Enemy item in (newShip as MachinaeBoss).Turrets)
                {
                    EnemyShip enemyShip = (EnemyShip)item.Ship;

                    if (!(enemyShip is Boss02BigTurret))
                    {
                        SetPointsShip(ref enemyShip, 2500, true, largeShipMultiplier);
                    }
                }
            }
            else if (shipCode == "boss01")
            {
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "boss01core", content, WorldService.LightSettings);

                newShip = new Boss01(model, difficulty, content, WorldService.LightSettings);
                // Cuts the constructor's explosion multiplier to 8 percent. No warning path is set
                // here, so boss01 gets no EnemyWarning.
                newShip.ExplosionHealthMultiplier *= 0.08f;

                // levelClear is true, so the ship gets an ExpiredStoryEvent carrying an EndLevel
                // reward alongside its kill rewards.
                SetPointsBoss(ref newShip, 1000, true, largeShipMultiplier, true);
            }
            else if (shipCode == "boss02")
            {
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "boss02", content, WorldService.LightSettings);

                newShip = new Boss02(model, difficulty, content, WorldService.LightSettings);
                newShip.WarningScale = 1f;
                newShip.ExplosionHealthMultiplier *= 0.08f;

                SetPointsBoss(ref newShip, 1000, true, largeShipMultiplier, true);
                // Same turret rescoring as in the "machinae" branch: 2500 points for every turret
                // that is not a Boss02BigTurret.
                foreach (Enemy item in (newShip as Boss02).Turrets)
                {
                    EnemyShip enemyShip = (EnemyShip)item.Ship;

                    if (!(enemyShip is Boss02BigTurret))
                    {
                        SetPointsShip(ref enemyShip, 2500, true, largeShipMultiplier);
                    }
                }
            }
            else if (shipCode == "boss03")
            {
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "ufocore", content, WorldService.LightSettings);

                newShip = new Boss03(model, difficulty, content, WorldService.LightSettings);
                newShip.WarningScale = 1f;
                newShip.ExplosionHealthMultiplier *= 0.08f;

                // 1000 points, or 4000 as PointValue in arcade, with the level ending through
                // ExpiredStoryEvent.
                SetPointsBoss(ref newShip, 1000, true, largeShipMultiplier, true);
            }
            else if (shipCode == "boss04")
            {
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "boss04", content, WorldService.LightSettings);

                newShip = new Boss04(model, difficulty, content, WorldService.LightSettings);
                newShip.ExplosionHealthMultiplier *= 0.08f;

                // Uses a 0.5 multiplier rather than the large tier that the other main bosses use.
                SetPointsBoss(ref newShip, 1250, true, 0.5f, true);
                // Reads the first two entries of turrets directly, so Boss04 must hold at least
                // two or the index throws. Each of the two is scored at 10000 points with a Kill
                // reward.
                EnemyShip ship1 = (EnemyShip)(newShip as Boss04).turrets[0].Ship;
                EnemyShip ship2 = (EnemyShip)(newShip as Boss04).turrets[1].Ship;
                SetPointsShip(ref ship1, 10000, true, largeShipMultiplier);
                SetPointsShip(ref ship2, 10000, true, largeShipMultiplier);
            }
            else if (shipCode == "boss04dualturret")
            {
                ZModel model = new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "dualturretstand", content, WorldService.LightSettings);

                newShip = new Boss04DualTurret(model, difficulty, content, WorldService.LightSettings);
                warning = "enemywarnings" + Path.DirectorySeparatorChar + "dualturret";
                newShip.WarningScale = 1.3f;
                newShip.ExplosionHealthMultiplier = 0f;

                // Scored with a full 1.0 multiplier at 10000 points; its zero explosion multiplier
                // makes ExplodingHealth zero.
                SetPointsShip(ref newShip, 10000, true, 1f);
            }
            else if (shipCode == "finalboss")
            {
                ZModel model = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "finalcorearmor", content, WorldService.LightSettings);

                newShip = new FinalBossCoreArmor(model, difficulty, content, WorldService.LightSettings);

                newShip.WarningScale = 1f;

                // 1000 base points in arcade (4000 PointValue) and 1750 otherwise, both with
                // levelClear set.
                if (GameData.GetData.IsArcade())
                {
                    SetPointsBoss(ref newShip, 1000, true, largeShipMultiplier, true);
                }
                else
                {
                    SetPointsBoss(ref newShip, 1750, true, largeShipMultiplier, true);
                }

                // registerAsKill is false, so canisters and hand turrets give a Points reward
                // only, with no Kill reward: 3500 points per canister and 7000 per hand turret.
                foreach (Enemy canister in (newShip as FinalBossCoreArmor).Canisters)
                {
                    EnemyShip ship = (EnemyShip)canister.Ship;
                    SetPointsShip(ref ship, 3500, false, largeShipMultiplier);
                }

                foreach (Enemy hand in (newShip as FinalBossCoreArmor).HandTurrets)
                {
                    EnemyShip hammas = (EnemyShip)hand.Ship;
                    SetPointsShip(ref hammas, 7000, false, largeShipMultiplier);
                }
            }
            else if (shipCode == "phasechanger")
            {
                // Built without a model and without a scoring call, so this factory gives it no
                // KillStoryEvent, point values or ExplodingHealth.
                newShip = new PhaseChanger(difficulty, content);
                warning = "";
            }
            
            // newShip stays null only when no branch matched shipCode.
            if (newShip != null)
            {
                // Each built ship gets collision speeds from its MovementSpeed and starts facing
                // Vector3.Forward; CreateEnemy then sets its angle and pattern.
                newShip.CollisionBody.SetSpeeds(newShip.MovementSpeed);

                newShip.MoveDirection = Vector3.Forward;
            }
            else
            {
                // Thrown for any shipCode that no branch recognises, for example "beamship3".
                throw new Exception("illegal ship");
            }

            if (warning != "")
            {
                // LoadTexture returns the texture index and fills WarningOffset through its out
                // parameter; both go into the EnemyWarning, whose size is half of WarningScale on
                // each axis.
                newShip.WarningIndex = StupidTextureLinker.LoadTexture(warning, TextureType.Particle, out newShip.WarningOffset);
                newShip.Warning = new EnemyWarning(Vector3.Zero, Vector2.One / 2f * newShip.WarningScale, newShip.WarningIndex, 500f, newShip.WarningOffset);
            }
            return newShip;
        }

        /// <summary>
        /// Like SetPointsShip, but ignores zeroSpeed, multiplies PointValue by 4 in arcade mode,
        /// and can attach an EndLevel event. Example: points 1000 in arcade give PointValue 4000,
        /// while the Points reward inside KillStoryEvent stays at 1000.
        /// </summary>
        private void SetPointsBoss(ref EnemyShip ship, int points, bool registerAsKill, float multiplier, bool levelClear)
        {
            ship.MultiplierValue = multiplier;
            ship.PointValue = points;

            if (GameData.GetData.IsArcade())
            {
                ship.PointValue *= 4;
            }

            // The kill story list holds a Points reward with the unmultiplied points, then a Kill
            // reward when registerAsKill is true.
            System.Collections.Generic.List<StoryReward> list = new System.Collections.Generic.List<StoryReward>();

            list.Add(new StoryReward(StoryRewardType.Points, points));
            if (registerAsKill)
            {
                list.Add(new StoryReward(StoryRewardType.Kill, 0));
            }
           
            // With levelClear, ExpiredStoryEvent carries a single EndLevel reward; KillStoryEvent
            // is assigned below in both cases.
            if (levelClear)
            {
                ship.ExpiredStoryEvent = new StoryElement(new StoryReward(StoryRewardType.EndLevel, 0));
                SetExplodingHealth(ship, true);
            }
            else
            {
                SetExplodingHealth(ship, false);
            }
            ship.KillStoryEvent = new StoryElement(list);
        }

        /// <summary>
        /// Shorthand that passes false as the last argument.
        /// </summary>
        private void SetPointsShip(ref EnemyShip ship, int points, bool registerAsKill, float multiplier)
        {
            SetPointsShip(ref ship, points, registerAsKill, multiplier, false);
        }

        /// <summary>
        /// Sets MultiplierValue and PointValue, halves the multiplier when zeroSpeed is set, builds
        /// KillStoryEvent from a Points reward and an optional Kill reward, then computes
        /// ExplodingHealth. Unlike SetPointsBoss, PointValue is never scaled for arcade mode here.
        /// </summary>
        private void SetPointsShip(ref EnemyShip ship, int points, bool registerAsKill, float multiplier, bool halveExplosionHealth)
        {
            ship.MultiplierValue = multiplier;
            ship.PointValue = points;

            // Turrets rescored inside a boss branch see the same flag, which is false for every
            // code except "beamship".
            if (zeroSpeed)
            {
                ship.MultiplierValue /= 2;
            }

            System.Collections.Generic.List<StoryReward> list = new System.Collections.Generic.List<StoryReward>();

            list.Add(new StoryReward(StoryRewardType.Points, points));
            if (registerAsKill)
            {
                list.Add(new StoryReward(StoryRewardType.Kill, 0));
            }
            ship.KillStoryEvent = new StoryElement(list);
            SetExplodingHealth(ship, halveExplosionHealth);
        }

        /// <summary>
        /// BaseTurret ships get 0; all others get MaxHitPoints × ExplosionHealthMultiplier, capped
        /// at 37500. Example: 200000 hit points × 0.15 gives 30000, which stays; × 0.3 gives 60000,
        /// which is clamped to 37500. A branch must change ExplosionHealthMultiplier before its
        /// scoring call for the change to count here.
        /// </summary>
        private static void SetExplodingHealth(EnemyShip ship, bool halve)
        {
            if (ship is BaseTurret)
            {
                ship.ExplodingHealth = 0;
            }
            else
            {
                ship.ExplodingHealth = ship.MaxHitPoints * ship.ExplosionHealthMultiplier;
            }
            if (ship.ExplodingHealth > 37500)
            {
                ship.ExplodingHealth = 37500;
            }
        }
    }
}
