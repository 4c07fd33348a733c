/*
 * Builds a fixed group of enemies up front and releases them one at a time on a timer, placing
 * each one around the level's frame. The constructor converts the wave's angles from degrees to
 * radians, asks the enemy factory for every attacker, and attaches AI and sounds to each. Update
 * is then called repeatedly with time measured from the start of the current phase, and it spawns
 * at most one enemy per call. The counter enemyAmount serves both Update and SetToFlatCoordinates
 * as the index of the enemy being spawned, so SpawnedAllEnemies must be checked before each Update
 * call, as LevelHandler does. Keywords in each ship's MovePattern string choose the spawn
 * distance, the shape of the spawn position and the coordinate frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.AI;
using Raldevel.Common;
using Raldevel.Story;
using Raldevel.Units;

namespace Raldevel.Level
{
	/// <summary>
	/// Represents a wave of Level Sprites that is spawned in sequence.
	/// </summary>
	
	public class AttackerWave
	{
		/// <summary>
		/// Time, relative to the phase start, at which the first attacker may spawn.
		/// </summary>
		private readonly float startTime;

		private readonly int attackerAmount;

		private readonly string enemyType;

		private readonly string attackPattern;

		private readonly float attackerInterval;

		private readonly float spawnAngle;

		private readonly float movementAngle;

		/// <summary>
		/// Number of attackers already spawned; it is also the index of the next enemy to spawn,
		/// and it pushes the spawn threshold out by one interval each time.
		/// </summary>
		private int enemyAmount;

		/// <summary>
		/// Holds every attacker of the wave in spawn order, whether spawned yet or not.
		/// </summary>
		private List<Enemy> enemies;

		private string flatCoordinatesText = "flatcoordinates";

		public AttackerWave(float time, float startAngle, float moveAngle, int amount, string type, string pattern, float interval)
		{
			this.enemies = new List<Enemy>();
			this.attackerAmount = amount;
			this.enemyType = type;
			this.attackPattern = pattern;
			this.attackerInterval = interval;
			// Degrees become radians before normalizing, for example 90 becomes Pi/2; the spawn
			// and movement math below works in radians.
			this.spawnAngle = MathHelper.Pi * startAngle / 180.0f;
			NMath.NormalizeRotation(ref this.spawnAngle);
			this.movementAngle = MathHelper.Pi * moveAngle / 180.0f;
			NMath.NormalizeRotation(ref this.movementAngle);

			this.startTime = time;

			IEnemyFactoryService factory = (IEnemyFactoryService)Z.Services.GetService(typeof(IEnemyFactoryService));

			for (int i = 0; i < this.attackerAmount; i++)
			{
				// Difficulty is read from GameData once, here, so a wave keeps the difficulty it
				// was built with.
				Enemy newEnemy = factory.CreateEnemy(this.enemyType, this.attackPattern, this.movementAngle, GameData.GetData.Difficulty, StupidLinker.LevelService);

				// The ship is cast with as, so a ship that is not an EnemyShip gives the AI a null
				// ship.
				newEnemy.AI = new EnemyAI(newEnemy.Ship as Raldevel.Units.EnemyShips.EnemyShip);

                StupidLinker.SoundService.RegisterSounds(ref newEnemy.Ship.Sounds);
				this.enemies.Add(newEnemy);
			}
		}

		/// <summary>
		/// Lets each attacker, once gone, count toward opening the door to the level's next phase.
		/// </summary>
		public void OpenDoor(int attackersToGo)
		{
			// Every attacker, spawned or not, gets its own StoryElement instance, and each carries
			// the same attackersToGo count.
			foreach (Enemy enemy in this.enemies)
				enemy.Ship.ExpiredStoryEvent = new StoryElement(new StoryReward(StoryRewardType.OpenDoor, attackersToGo));
		}

		/// <summary>
		/// Updates the wave to spawn attackers as soon as the updatetime exceedes the automatic spawn timer
		/// </summary>
		public void Update(float zTime, Vector3 cPos)
		{
			// One attacker per call: with startTime 5 and interval 0.5, the third attacker
			// (enemyAmount 2) spawns on the first call after the time passes 6.
			if (zTime <= (this.startTime + (this.attackerInterval * this.enemyAmount)))
				return;

			// Distance used when the move pattern has no spawndistance entry.
			float spawnDistance = 800;

			int index = this.enemies[this.enemyAmount].Ship.MovePattern.IndexOf("spawndistance");

			if (index >= 0)
			{
                spawnDistance = ReadSpawnDistance(this.enemies[this.enemyAmount].Ship.MovePattern, index);
			}

			// With lockedcoordinates the body takes the level's Coordinates object itself;
			// otherwise the body's own coordinates are updated from the level's.
			if (this.enemies[this.enemyAmount].Ship.MovePattern.Contains("lockedcoordinates"))
			{
                this.enemies[this.enemyAmount].Ship.CollisionBody.Coordinates = StupidLinker.LevelService.Coordinates;
			}
			else
			{
                this.enemies[this.enemyAmount].Ship.CollisionBody.Coordinates.Update(StupidLinker.LevelService.Coordinates);
			}

			this.enemies[this.enemyAmount].Ship.CollisionBody.UpdatedCoordinates();

			// The base spawn point lies on a circle: angle 0 with distance 800 gives (0, 0, -800),
			// and Pi/2 gives (800, 0, 0); rectangular then moves it onto the edge of a box.
			if (this.enemies[this.enemyAmount].Ship.MovePattern.Contains("rectangular"))
			{
				this.enemies[this.enemyAmount].Ship.CollisionBody.TangentPosition = RectangularizeSpawnPosition(new Vector3(spawnDistance * (float)Math.Sin(this.spawnAngle),
																									0,
																									-spawnDistance * (float)Math.Cos(this.spawnAngle)),
																								this.spawnAngle,
																								spawnDistance);
			}
			else
			{
				this.enemies[this.enemyAmount].Ship.CollisionBody.TangentPosition = new Vector3(spawnDistance * (float)Math.Sin(this.spawnAngle),
																									0,
																									-spawnDistance * (float)Math.Cos(this.spawnAngle));
			}

			// Direction uses the same sin/cos convention as the spawn point, so a movement angle
			// of 0 points along negative Z.
			this.enemies[this.enemyAmount].Ship.CollisionBody.Direction = new Vector3((float)Math.Sin(this.movementAngle), 0, -(float)Math.Cos(this.movementAngle));

            if (this.enemies[this.enemyAmount].Ship.CollisionBody is CollisionBodyAdvanced)
                (this.enemies[this.enemyAmount].Ship.CollisionBody as CollisionBodyAdvanced).RotateToAngle(this.movementAngle);
			
			// identitycoordinates rebuilds the body's frame so that its forward axis is the world
			// direction of travel; since the frame now faces that way, Direction is reset to the
			// local Forward before the turn.
			if (this.enemies[this.enemyAmount].Ship.MovePattern.Contains("identitycoordinates"))
			{
                Vector3 newForward = this.enemies[this.enemyAmount].Ship.CollisionBody.Coordinates.RotateToWorld(this.enemies[this.enemyAmount].Ship.CollisionBody.Direction);

				// Right and up are rebuilt from forward through cross products with world up, so
				// the three axes stay perpendicular.
				Vector3 newRight = Vector3.Cross(newForward, Vector3.Up);

                Vector3 newUp = Vector3.Cross(newRight, newForward);

                this.enemies[this.enemyAmount].Ship.CollisionBody.Coordinates.Update(this.enemies[this.enemyAmount].Ship.CollisionBody.Position,
				                              newForward,
				                              newUp);
				
				this.enemies[this.enemyAmount].Ship.CollisionBody.UpdatedCoordinates();

				this.enemies[this.enemyAmount].Ship.CollisionBody.Direction = Vector3.Forward;
				
				this.enemies[this.enemyAmount].Ship.CollisionBody.InstantTurn();
			}
			else if (this.enemies[this.enemyAmount].Ship.MovePattern.Contains(this.flatCoordinatesText))
			{
				this.SetToFlatCoordinates();

				this.enemies[this.enemyAmount].Ship.CollisionBody.InstantTurn();
			}
			else
			{
                this.enemies[this.enemyAmount].Ship.CollisionBody.InstantTurn();
			}

			if (this.enemies[this.enemyAmount].Ship.MovePattern.Contains("instantaccel"))
			{
				this.enemies[this.enemyAmount].Ship.CollisionBody.InstantAccel();
			}

			// KeepOnTangent is set for every spawned attacker, whatever its pattern.
			this.enemies[this.enemyAmount].Ship.CollisionBody.KeepOnTangent = true;

			// Only here is the enemy handed to the unit service; until then it exists only in this
			// wave's list.
			StupidLinker.UnitService.AddEnemy(this.enemies[this.enemyAmount]);
			
			// Advancing the counter makes the next call target the next enemy and raises the spawn
			// threshold by one interval.
			this.enemyAmount++;
		}

        /// <summary>
        /// Parses the number that directly follows the flatcoordinatesPlusY or flatcoordinatesOnY
        /// keyword, up to the next space or the end of the pattern, then rebuilds a flat frame with
        /// world Forward and Up. PlusY adds the value to the body's height, so Y 10 with PlusY5
        /// gives 15; OnY replaces the height, so OnY5 gives 5.
        /// </summary>
        private void SetToFlatCoordinates()
        {
            int startIndex;
            int endIndex;
            float yVal;

            // The PlusY test runs first, and any pattern without PlusY is read as OnY.
            if (this.enemies[this.enemyAmount].Ship.MovePattern.Contains("flatcoordinatesPlusY"))
            {
                startIndex = this.enemies[this.enemyAmount].Ship.MovePattern.IndexOf("flatcoordinatesPlusY") + "flatcoordinatesPlusY".Length;
                endIndex = this.enemies[this.enemyAmount].Ship.MovePattern.IndexOf(" ", startIndex);

                if (endIndex == -1)
                {
                    endIndex = this.enemies[this.enemyAmount].Ship.MovePattern.Length;
                }

                yVal = ZLib.ParseFloat(this.enemies[this.enemyAmount].Ship.MovePattern.Substring(startIndex, endIndex - startIndex));

                this.enemies[this.enemyAmount].Ship.CollisionBody.Coordinates.Update(this.enemies[this.enemyAmount].Ship.CollisionBody.Position + new Vector3(0, yVal, 0),
                                                                                Vector3.Forward,
                                                                                Vector3.Up);

                this.enemies[this.enemyAmount].Ship.CollisionBody.UpdatedCoordinates();
            }
            else
            {
                startIndex = this.enemies[this.enemyAmount].Ship.MovePattern.IndexOf("flatcoordinatesOnY") + "flatcoordinatesOnY".Length;
                endIndex = this.enemies[this.enemyAmount].Ship.MovePattern.IndexOf(" ", startIndex);

                if (endIndex == -1)
                {
                    endIndex = this.enemies[this.enemyAmount].Ship.MovePattern.Length;
                }

                yVal = ZLib.ParseFloat(this.enemies[this.enemyAmount].Ship.MovePattern.Substring(startIndex, endIndex - startIndex));

                this.enemies[this.enemyAmount].Ship.CollisionBody.Coordinates.Update(new Vector3(this.enemies[this.enemyAmount].Ship.CollisionBody.Position.X, yVal, this.enemies[this.enemyAmount].Ship.CollisionBody.Position.Z),
                    Vector3.Forward,
                    Vector3.Up);

                this.enemies[this.enemyAmount].Ship.CollisionBody.UpdatedCoordinates();
            }
        }

        /// <summary>
        /// Reads the number right after the spawndistance keyword, whose 13 characters the offset
        /// skips, up to the next space or the end of the string; for "spawndistance600 fast" it
        /// parses "600".
        /// </summary>
        private static float ReadSpawnDistance(String movePattern, int spawnDistanceIndex)
        {
            int ind = movePattern.IndexOf(" ", spawnDistanceIndex);

            if (ind == -1)
            {
                ind = movePattern.Length;
            }

            float SpawnDistance = ZLib.ParseFloat(movePattern.Substring(spawnDistanceIndex + 13, ind - (spawnDistanceIndex + 13)));

            return SpawnDistance;
        }

        /// <summary>
        /// Wraps the angle into the range -Pi to Pi, then snaps the circular spawn point onto the
        /// edges of a box. Within Pi/4 of 0, Z becomes -spawnDistance + 200; within Pi/4 of Pi, Z
        /// becomes spawnDistance - 200; in the side quarters, X becomes plus or minus
        /// (spawnDistance - 100). With distance 800 and angle Pi/2, (800, 0, 0) becomes (700, 0,
        /// 0); at exactly Pi/4 both Z and X are set.
        /// </summary>
        public static Vector3 RectangularizeSpawnPosition(Vector3 position, float angle, float spawnDistance)
        {
            angle = MathHelper.WrapAngle (angle);

            if (angle >= -MathHelper.PiOver4 && angle <= (MathHelper.PiOver4 * 1))
            {
                position.Z = -spawnDistance + 200;
            }
            else if (angle <= (-MathHelper.PiOver4 * 3) || angle >= (MathHelper.PiOver4 * 3))
            {
                position.Z = spawnDistance - 200;
            }

            if (angle <= (MathHelper.PiOver4 * 3) && angle >= (MathHelper.PiOver4 * 1))
            {
                position.X = spawnDistance - 100;
            }
            else if (angle >= (-MathHelper.PiOver4 * 3) && angle <= (-MathHelper.PiOver4 * 1))
            {
                position.X = -spawnDistance + 100;
            }

            return position;
        }

        /// <summary>
        /// Checks if all enemies where spawned
        /// </summary>
        /// <returns>bool: true if all enemies where spawned</returns>
        public bool SpawnedAllEnemies()
        {
            // A wave with zero attackers counts as fully spawned from the start.
            if (this.enemyAmount != this.attackerAmount)
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Draws all the attackers of the wave
		/// </summary>
		public void DrawAll(Microsoft.Xna.Framework.GameTime time, Camera cam)
		{
			// Every attacker is drawn, including those not yet handed to the unit service.
			foreach (Enemy sprite in this.enemies)
			{
				sprite.Ship.Draw(time, cam);
			}
		}
	}
}
