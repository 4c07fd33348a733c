/*
 * A pooled bullet particle with its own collision body: it deals damage on contact, leaves a
 * particle trail, and its look and behaviour are chosen by BulletTypes. Restart rebuilds all
 * per-shot state on a reused instance. Prepare then attaches a glow particle for the glowing
 * types. Update animates colour, rotation and steering and emits the trail, and DamagingThis
 * resolves each hit per type, often spawning more pooled bullets through
 * StupidItemHolder.GetBullet and StupidLinker.UnitService.AddBullet. Update and the HasExpired
 * setter dereference glowParticle for Plasma, GlowingBullet, RotatingBullet, RotatingBullet2 and
 * RearBullet, so Prepare must run after Restart and before those calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NFysics.Common;
using NFysics;
using NFysics.Collisions;
using Raldevel.Common;
using Raldevel.Physics;
using Raldevel.Level;
using Raldevel.Graphics;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons.BulletObjects;
using Raldevel.Story;

namespace Raldevel.Weapons
{
	public class EnergyBullet : ParticleDamaging
	{
		/// <summary>
		/// One value used for several things: the glow size factor in Prepare, the default
		/// OutsideTimeAlive, Spiraling's outsideTimeAliveAfterBoxed, PowerShot's TrailEndSize and
		/// the PlasmaFlame2 alpha threshold.
		/// </summary>
		private const float glowScale = 0.25f;
		/// <summary>
		/// Damageables this bullet has already hit; a repeat hit returns -1. SplitLaser children
		/// are handed this same list instance, so the whole split family shares one record.
		/// </summary>
		public List<IDamageable> HitEnemies = new List<IDamageable>(4);

		/// <summary>
		/// Default lifespan passed to the base and restored by Restart; the PlasmaFlame types
		/// replace it with a shorter value.
		/// </summary>
		public const float LivesTime = 4f;
		protected static readonly Vector2 glowOffset = new Vector2(32, 32);

		#region GlowParticle
		protected const int glowIndex = 3;
		/// <summary>
		/// Colour the pulsing types blend toward. Restart only assigns it for Plasma and RearBullet
		/// (to the bullet's own colour, which leaves no visible pulse); other types keep the value
		/// this instance already holds.
		/// </summary>
		public Color FadeToColor = new Color(0.7f, 0.7f, 0.7f);
		private DumbAlphaParticle glowParticle;
		private Color originalColor;
		/// <summary>
		/// Set on the first pulsing Update so originalColor is captured from the live Color;
		/// Restart does not clear it.
		/// </summary>
		private bool started;
		/// <summary>
		/// Direction of the pulse: true makes timeGone grow toward SwapDirectionTime, false makes
		/// it shrink toward zero.
		/// </summary>
		private bool dimming = true;
		#endregion

		public int SplashIndex;
		public Vector2 SplashOffset;
		/// <summary>
		/// Pulse phase, kept between 0 and SwapDirectionTime.
		/// </summary>
		private float timeGone;

		public float TargetYaw;
		/// <summary>
		/// Radians per second added to Rotation for the rotating types.
		/// </summary>
		public float RotationSpeed = 10f;
		/// <summary>
		/// For pulsing types, the time of one pulse half-cycle. For Spiraling, the moment Direction
		/// switches to Target; it is then set to float.MaxValue so the switch happens once.
		/// </summary>
		public float SwapDirectionTime = 0.2f;

		public BulletTypes Types;

		/// <summary>
		/// Trail particle system; -1 turns the trail off, as the scatter shards use.
		/// </summary>
		private int particleSystemIndex;

		/// <summary>
		/// Seconds of flight between trail particles.
		/// </summary>
		public float ParticleInterval;
		
		// Trail particles
		public Color TrailEndColor;
		public Color TrailStartColor;
		/// <summary>
		/// Flight time accumulated since the last trail particle was emitted.
		/// </summary>
		private float trailTime;
		private float trailSize = 1f;

		// Targeting
		public Vector3 Target;
		/// <summary>
		/// Once set, Plasma stops steering toward Target.
		/// </summary>
		private bool reached;

		public float TrailLife;
		/// <summary>
		/// For Penetrating and LaserShot, distinct hits before the bullet expires; for SplitLaser,
		/// how many more splits are allowed.
		/// </summary>
		public int HitAmount = 3;

		private float TrailEndSize = 0.05f;

		/// <summary>
		/// Size factor for the PlasmaFlame types, derived from scale.X in Restart.
		/// </summary>
		private float scaleMod;

		/// <summary>
		/// Set the first time HasExpired is assigned true, so PowerScatter fires at most once per
		/// life.
		/// </summary>
		private bool expired;

		public float TimeUsed
		{
			get
			{
				return timeUsed;
			}
		}

		// Constructor
		public EnergyBullet(Vector3 position, Vector2 scale, float damageValue, int textureName, int owner,	Vector2 offset)
		: base(position, scale, damageValue, textureName, LivesTime, offset)
		{
			// The body and its skin are created once here; Restart reuses them on every pooled
			// life.
			this.Owner = owner;
			this.CollisionBody = new BulletBody();
			this.CollisionBody.Owner = owner;
			this.CollisionBody.CollisionSkin = new BulletCollisionSkin(CollisionBody);
			this.DamageValue = damageValue;
			this.Position = position;
			this.CollisionBody.SetSpeeds(1650f, 20000f, 10000f);
			this.CollisionBody.Radius = 16f;
			this.CollisionBody.Height = 30f;

			this.OutsideTimeAlive = glowScale;
			this.CollisionBody.CollisionType = CollisionTypes.Virtual;
			this.PushbackMultiplier = 10f;
			this.ParticleInterval = 0.05f;
		}

		#region ReInitializer
		/// <summary>
		/// Resets a pooled bullet for a new shot. The parameter types is rewritten locally
		/// (GatlingBullet becomes Basic) for configuration, while the field Types keeps the value
		/// passed in, except that ShockWave is stored as Penetrating further down.
		/// </summary>
		public void Restart(Vector3 position, Vector2 scale, float damageValue, int textureName, int owner,
						Vector2 offset, BulletTypes types, Color color, int particleSystemIndexi)
		{
			// Drops ignore entries from the previous life so this bullet can hit targets it hit
			// before being pooled.
			CollisionBody.ClearIgnore();

			expired = false;
			SwapDirectionTime = 0.2f;
			this.trailTime = 0;
			this.timeUsed = 0f;
			this.timeGone = 0f;
			this.outsideTime = 0f;

			this.Owner = owner;
			this.CollisionBody.Owner = owner;
			this.DamageValue = damageValue;
			this.Position = position;

			this.OutsideTimeAlive = glowScale;
			this.CollisionBody.CollisionType = CollisionTypes.Virtual;
			this.PushbackMultiplier = 10f;

			dimming = true;
			this.Alpha = 1f;

			Scale = scale;

			this.LifeSpan = LivesTime;
			Position = position;
			ParticleType = ParticleType.Normal;
			TextureIndex = textureName;

			this.reached = false;

			this.Target = Vector3.Zero;

			this.Offset = offset;

			this.DamageValue = damageValue;
			
			Types = types;

			this.Color = color;
			this.originalColor = color;

			particleSystemIndex = particleSystemIndexi;

			// Example: a GatlingBullet keeps Types == GatlingBullet but gets half alpha and is
			// configured below exactly like Basic.
			if (types == BulletTypes.GatlingBullet)
			{
				Alpha = 0.5f;
				types = BulletTypes.Basic;
			}
			// Selects the body mode with SwitchTo: false for these five types, true for every
			// other type.
			switch (types)
			{
				case BulletTypes.EnergyBall:
				case BulletTypes.Homing:
				case BulletTypes.RearBullet:
				case BulletTypes.Plasma:
				case BulletTypes.Spiraling:
					(CollisionBody as BulletBody).SwitchTo(false);
					break;
				default:
					(CollisionBody as BulletBody).SwitchTo(true);
					break;
			}

			// Adjust Trail
			if (types == BulletTypes.EnergyBall)
			{
				// TrailEndColor is assigned only for EnergyBall, LongTrailBullet, Homing,
				// Spiraling, Plasma and RearBullet; other types keep this instance's current
				// value, and TrailStartColor is never set here.
				this.TrailEndColor = new Color(255, 50, 105, 0);
			}
			if (types == BulletTypes.LongTrailBullet || types == BulletTypes.Homing)
			{
				this.TrailEndColor = new Color(255, 128, 0, 00);
			}
			if (types == BulletTypes.Spiraling)
			{
				this.TrailEndColor = new Color(0, 0, 255, 00);
			}

			// Adjust bullet outsideTime and CollisionLock
			if (types == BulletTypes.Spiraling)
			{
				// Spiraling gets a short SwapDirectionTime of 0.075 s, so it turns to Target very
				// early in flight.
				trailSize = 1f;
				SwapDirectionTime = 0.075f;
				OutsideTimeAlive = 0.05f;
				outsideTimeAliveAfterBoxed = glowScale;
				CollisionBody.Lock = BodyLocks.None;
			}
			else if (types == BulletTypes.Plasma)
			{
				CollisionBody.Lock = BodyLocks.MaxSpeed | BodyLocks.RotationLock;
				TrailEndColor = new Color(0, 255, 105, 50);
				FadeToColor = color;
				OutsideTimeAlive = 0.5f;
				outsideTimeAliveAfterBoxed = 0f;
				trailSize = 1f;
			}
			else if (types == BulletTypes.RearBullet)
			{
				FadeToColor = color;
				this.TrailEndColor = new Color(255, 50, 105, 0);
				trailSize = 0.6f;
				OutsideTimeAlive = 0.05f;
				outsideTimeAliveAfterBoxed = 0.2f;
				CollisionBody.Lock = BodyLocks.None;
			}
			else if (types == BulletTypes.EnergyBall)
			{
				trailSize = 0.5f;
				OutsideTimeAlive = 0.05f;
				outsideTimeAliveAfterBoxed = 0.05f;
				CollisionBody.Lock = BodyLocks.None;
			}
			else
			{
				OutsideTimeAlive = 0.05f;
				outsideTimeAliveAfterBoxed = 0.02f;
				if (types == BulletTypes.Homing)
				{
					CollisionBody.Lock = BodyLocks.MaxSpeed | BodyLocks.RotationLock;
				}
				else
				{
					CollisionBody.Lock = BodyLocks.None;
				}
				trailSize = 1f;
			}
			// Example: damage 40 gives 0.01 s and damage 80 gives 0.005 s; without HQ particles
			// these become 0.015 and 0.0075, so fewer trail particles are spawned.
			if (types == BulletTypes.PowerShot)
			{
				ParticleInterval = 0.01f;
			}
			else if (damageValue < 50)
			{
				ParticleInterval = 0.01f;
			}
			else
			{
				ParticleInterval = 0.005f;
			}
			TrailLife = 1f;
			CollisionBody.SpeedVector = Vector3.Zero;
			// ShockWave is converted before the HitAmount choice, so it gets Penetrating's three
			// hits; the local types still reads ShockWave, so the blocks above configured it
			// through their default branches.
			if (Types == BulletTypes.ShockWave)
			{
				Types = BulletTypes.Penetrating;
			}
			if (Types == BulletTypes.LaserShot)
			{
				HitAmount = 2;
			}
			else if (Types == BulletTypes.Penetrating || Types == BulletTypes.SplitLaser)
			{
				HitAmount = 3;
			}
			else
			{
				HitAmount = 1;
			}
			// Example: 100 damage becomes 60, which is both the hit value and the explosion's max
			// damage in DamagingThis.
			if (types == BulletTypes.ExplodingShot)
			{
				DamageValue *= 0.6f;
			}

			if (types == BulletTypes.PlasmaFlame)
			{
				// Example: scale.X = 1 gives scaleMod 1.2 and a random LifeSpan from 0.22 to about
				// 0.60 s; PlasmaFlame2 below gets a fixed 0.16 * 1.2 + 0.22 = 0.412 s.
				scaleMod = scale.X / 2f + 0.7f;
				LifeSpan = ZRnd.I.NextFloat() * 0.32f * scaleMod + 0.22f;
			}
			else if (types == BulletTypes.PlasmaFlame2)
			{
				scaleMod = scale.X / 2f + 0.7f;
				LifeSpan = 0.16f * scaleMod + 0.22f;
			}
			HitEnemies.Clear();
			if (!GlobalSettings.GetSettings.HQParticles)
			{
				ParticleInterval *= 1.5f;
			}
			if (types == BulletTypes.PowerShot)
			{
				trailSize = 0.5f;
				TrailEndSize = glowScale;
			}
			else
			{
				TrailEndSize = 0.05f;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// For the five glowing types, sizes a glow particle from the first skin sphere's radius,
		/// or half the skin radius when that part is not a Sphere. Example: r = 16 gives 0.25 * 16
		/// / 10 + 0.4 = 0.8. Every other type clears glowParticle.
		/// </summary>
		public virtual void Prepare()
		{
			switch (Types)
			{
				case BulletTypes.Plasma:
				case BulletTypes.GlowingBullet:
				case BulletTypes.RotatingBullet:
				case BulletTypes.RotatingBullet2:
				case BulletTypes.RearBullet:
					float r;
					Sphere s = this.CollisionBody.CollisionSkin.SkinParts[0] as Sphere;
					if (s == null)
					{
						r = this.CollisionBody.CollisionSkin.Radius / 2f;
					}
					else
					{
						r = s.Radius;
					}
					this.glowParticle = StupidItemHolder.GetDumbAlphaParticle();
					this.glowParticle.Restart(Position, ParticleType.Normal, new Vector2(glowScale * r / 10f + 0.4f), 3, 9999f, glowOffset, BulletFactory.DefaultGlow, 0.5f, BulletFactory.GlowRect);
					StupidLinker.ParticleService.AddParticle(glowParticle);
					if (Types == BulletTypes.RearBullet)
					{
						// RearBullet's limits are rebuilt from its current MaxSpeed, so they scale
						// with whatever speed was set before Prepare.
						CollisionBody.SetSpeeds(new SpeedData(this.CollisionBody.MaxSpeed, this.CollisionBody.MaxSpeed * 6f, this.CollisionBody.MaxSpeed * 3f, 20f, 100f, 100f));
					}
					break;
				default:
					glowParticle = null;
					break;
			}
		}
		/// <summary>
		/// Runs each frame: aligns Rotation with travel, runs the per-type animation or steering,
		/// emits trail particles, then lets the base update decide expiry.
		/// </summary>
		public override bool Update(ZGameTime zTime)
		{
			// Set the rotation so it matches it's position in 3D space
			if (Types != BulletTypes.RotatingBullet
				&& Types != BulletTypes.RotatingBullet2
				&& Types != BulletTypes.FadingBullet
			)
			{
				// For Accelerating Bullets
				if(CollisionBody.AccelModel is  BaseAccelModel)
					Rotation = StupidLinker.LevelService.Coordinates.YawAngle - CollisionBody.Coordinates.YawAngle + CollisionBody.YawAngle;
				// For Unit Manual Speed Bullets
				else
					Rotation = NMath.AngleFromVector(StupidLinker.LevelService.Coordinates.RotateToPlane(CollisionBody.Coordinates.RotateToWorld(Direction)));
			}

			switch (Types)
			{
				case BulletTypes.Plasma:
				case BulletTypes.GlowingBullet:
				case BulletTypes.RotatingBullet:
				case BulletTypes.RotatingBullet2:
				case BulletTypes.RearBullet:
					// Pulse: timeGone ping-pongs between 0 and SwapDirectionTime, and Color blends
					// by that fraction. Example: with 0.2 s and timeGone 0.05, Color is 25%
					// originalColor and 75% FadeToColor.
					if (!started)
					{
						this.originalColor = this.Color;
						started = true;
					}
					if (dimming)
						timeGone += zTime.F;
					else
						timeGone -= zTime.F;

					if (SwapDirectionTime < timeGone)
					{
						timeGone = SwapDirectionTime;
						dimming = !dimming;
					}
					else if (0 > timeGone)
					{
						timeGone = 0f;
						dimming = !dimming;
					}
					Color = new Color((originalColor.ToVector3() * timeGone / SwapDirectionTime) + (FadeToColor.ToVector3() * (1f - (timeGone / SwapDirectionTime))));



					if (Types == BulletTypes.RotatingBullet
						|| Types == BulletTypes.RotatingBullet2)
						Rotation += zTime.F * RotationSpeed;

					// Keeps the glow particle on the bullet each frame.
					if (CollisionBody.CollisionSkin.SkinParts.Count > 0)
					{
						this.glowParticle.Position = Position;
					}
					break;
				// Direction becomes whatever vector the caller stored in Target; Restart zeroes
				// Target.
				case BulletTypes.Spiraling:
					if (timeUsed > SwapDirectionTime)
					{
						Direction = Target;
						SwapDirectionTime = float.MaxValue;
					}
					break;
				case BulletTypes.Homing:
					TargetClosestEnemyShip();
					break;
				case BulletTypes.PlasmaFlame:
					// Alpha falls linearly from 1 to 0 over LifeSpan while the size grows from 0.1
					// to 0.6 times scaleMod.
					Alpha = (float)ZMath.KeepInsideBounds(1f - timeUsed / LifeSpan, 0, 1);
					Scale = new Vector2((timeUsed / LifeSpan / 2f + 0.1f) * scaleMod);
					break;
				case BulletTypes.PlasmaFlame2:
					// Alpha follows a square root, so it stays high longer; it drops below 0.25
					// only after about 94% of LifeSpan, and from then on Alignment is None. Size
					// grows from 0.125 to 0.375 times scaleMod.
					Alpha = (float)ZMath.KeepInsideBounds(Math.Sqrt(1f - timeUsed / LifeSpan), 0, 1);
					if (Alpha < glowScale)
					{
						this.Alignment = Alignment.None;
					}
					Scale = new Vector2((timeUsed / LifeSpan / 4f + 0.125f) * scaleMod);
					break;
				case BulletTypes.FadingBullet:
					Alpha = 1f - timeUsed / LifeSpan;
					break;
				// The same pulse as the glowing types, at 60% of the speed, and without a glow
				// particle.
				case BulletTypes.ExplodingShot:
					if (!started)
					{
						this.originalColor = this.Color;
						started = true;
					}
					if (dimming)
						timeGone += zTime.F * 0.6f;
					else
						timeGone -= zTime.F * 0.6f;

					if (SwapDirectionTime < timeGone)
					{
						timeGone = SwapDirectionTime;
						dimming = !dimming;
					}
					else if (0 > timeGone)
					{
						timeGone = 0f;
						dimming = !dimming;
					}
					Color = new Color((originalColor.ToVector3() * timeGone / SwapDirectionTime) + (FadeToColor.ToVector3() * (1f - (timeGone / SwapDirectionTime))));
					break;
				default:
					break;
			}

			// Plasma steers straight at Target until it is within a flat squared distance of 1000
			// (about 31.6 units), or, after 0.5 s, the position an eighth of its velocity ahead
			// would be farther away, meaning it is moving past Target.
			if (Types == BulletTypes.Plasma
				&& !reached)
			{
				CollisionBody.Direction = CollisionBody.Coordinates.RotateToPlane(Target - CollisionBody.Position);
				if (NMath.FlatDistanceSquared(Target, CollisionBody.Position) < 1000f)
					reached = true;
				if (timeUsed > 0.5f && NMath.FlatDistanceSquared(Target, CollisionBody.Position) <
					NMath.FlatDistanceSquared(Target, CollisionBody.Position + CollisionBody.SpeedVector / 8f))
					reached = true;
			}

			float t;
			ParticleStruct p;
			// Emits one trail particle per elapsed ParticleInterval. Each particle is placed
			// between Position and LastPosition by t = trailTime / frame time. Example: a 0.016 s
			// frame, a 0.005 s interval and trailTime 0.012 give particles at t = 0.75 and 0.4375,
			// leaving 0.002 carried over.
			if (!this.HasExpired && particleSystemIndex > -1)
			{
				while (trailTime > ParticleInterval)
				{
					t = trailTime / zTime.F;
					p = new ParticleStruct(
						Vector3.Lerp(CollisionBody.Position, CollisionBody.LastPosition, t), Vector3.Zero,
						TrailStartColor, TrailEndColor,
						new Vector2(Offset.X * Scale.X / 20, TrailEndSize) * trailSize, Rotation,
						TrailLife, Offset.Y * Scale.Y / (Offset.X * Scale.X), particleSystemIndex);
					StupidLinker.ParticleService.AddSpecialParticle(ref p);
					trailTime -= ParticleInterval;
				}
				trailTime += zTime.F;
			}
			if (this.HasExpired)
			{
				this.HasExpired = true;
			}
			// A false result from the base or a used-up LifeSpan goes through the HasExpired
			// setter, so glow cleanup and PowerShot scatter also run here.
			bool result = base.Update(zTime);
			if (!result || LifeSpan <= timeUsed)
			{
				this.HasExpired = true;
			}
			return result;
		}
		/// <summary>
		/// For PulseWave, turns the skin into three spheres: the main one moved back by 0.3 r and
		/// two side copies of radius r at plus and minus 0.6 r. Example: r = 20 gives centres
		/// (0,0,-6), (12,0,0) and (-12,0,0).
		/// </summary>
		public void AdjustBullet()
		{
			if (Types == BulletTypes.PulseWave)
			{
				(this.CollisionBody.CollisionSkin as BulletCollisionSkin).ToPulse();
				float radius = (this.CollisionBody.CollisionSkin.SkinParts[0] as Sphere).Radius;
				this.CollisionBody.CollisionSkin.SkinParts[0].Center = new Vector3(0, 0, -radius * 0.3f);

				this.CollisionBody.CollisionSkin.SkinParts[1].Center = new Vector3(radius * 0.6f, 0, 0);
				this.CollisionBody.CollisionSkin.SkinParts[2].Center = new Vector3(-radius * 0.6f, 0, 0);

				(this.CollisionBody.CollisionSkin.SkinParts[1] as Sphere).Radius = radius;
				(this.CollisionBody.CollisionSkin.SkinParts[2] as Sphere).Radius = radius;
			}
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Setting true expires the glow particle for glowing types and, for PowerShot, scatters
		/// shards once while inside the box; setting false only passes through to the base.
		/// </summary>
		public override bool HasExpired
		{
			get
			{
				return base.HasExpired;
			}
			set
			{
				if (value)
				{
					switch (Types)
					{
						case BulletTypes.Plasma:
						case BulletTypes.GlowingBullet:
						case BulletTypes.RotatingBullet:
						case BulletTypes.RotatingBullet2:
						case BulletTypes.RearBullet:
							this.glowParticle.HasExpired = true;
							break;
						case BulletTypes.PowerShot:
							if (InsideBox && !expired)
								this.PowerScatter();
							break;
					}
					expired = true;
				}
				base.HasExpired = value;
			}
		}
		#endregion

		#region IDamaging Members
		/// <summary>
		/// Returns the damage to apply; -1 is returned when expired, against a Virtual body, or on
		/// a repeat hit. The target is added to the ignore list before the type logic runs, even
		/// when the result is 0 or -1.
		/// </summary>
		public override float DamagingThis(IDamageable damageable)
		{
			if (this.HasExpired || damageable.CollisionBody.CollisionType == CollisionTypes.Virtual)
			{
				return -1f;
			}
			this.CollisionBody.AddToIgnore(damageable.Id);
			switch (this.Types)
			{
				// DamageValue acts as a budget used up by the target's hit points; ships add
				// ExplodingHealth / ((ExplosionMultiplier + 5) / 30) + 10. Example: budget 200
				// against a 50 HP non-ship leaves 150 and returns 50. Budget 40 against 50 leaves
				// -10, expires the bullet and returns 40.
				case BulletTypes.PulseWave:
					if (this.HitEnemies.Contains(damageable))
					{
						return -1f;
					}
					this.HitEnemies.Add(damageable);
					float oldDamage = this.DamageValue;
					float hitPoints = damageable.HitPoints;
					if (damageable is Ship)
					{
						IRaldevelStoryManagerService IZSMS = (IRaldevelStoryManagerService)Z.Services.GetService(typeof(IRaldevelStoryManagerService));
						float minusDamage = (IZSMS.ExplosionMultiplier + 5) / 30f;
						hitPoints += Math.Max((damageable as Ship).ExplodingHealth / minusDamage, 0) + 10f;
					}
					this.DamageValue -= hitPoints;
					if (this.DamageValue <= 0)
					{
						this.HasExpired = true;
						hitPoints += this.DamageValue;
					}
					else
					{
						// The wave shrinks with its remaining budget. Example: 150 of 200 left
						// gives sqrt(0.75) ≈ 0.866 for the sprite and every sphere's radius and
						// centre.
						float scaleMod = (float)Math.Sqrt(this.DamageValue / oldDamage);
						this.Scale *= scaleMod;
						foreach (ICollSkinPart skinPart in this.CollisionBody.CollisionSkin.SkinParts)
						{
							(skinPart as Sphere).Radius *= scaleMod;
							(skinPart as Sphere).Center *= scaleMod;
						}
					}
					this.PulseScatter(oldDamage);
					return hitPoints;
				case BulletTypes.Penetrating:
					if (Owner == damageable.Id)
					{
						return 0f;
					}
					// Each new target takes the current damage, and the next one gets 75% of it.
					// Example: 100, then 75, then 56.25 on the third hit, which expires the bullet
					// when HitAmount is 3. Colour goes to (1, 1, 0.5), then (1, 0.5, 0.25).
					float result = DamageValue;
					if (this.HitEnemies.Contains(damageable))
					{
						return -1f;
					}
					this.HitEnemies.Add(damageable);
					if (HitEnemies.Count >= HitAmount)
					{
						this.HasExpired = true;
					}
					else
					{
						this.Color = new Color(1f, 1f / HitEnemies.Count, 1f / (HitEnemies.Count * 2));
						DamageValue *= 0.75f;
					}
					return result;
				case BulletTypes.SplitLaser:
					if (this.HitEnemies.Contains(damageable))
					{
						return -1f;
					}
					this.HitEnemies.Add(damageable);
					// While the shared hit count is at most HitAmount, spawns two children with
					// half scale and half damage at plus and minus 45 degrees from the current
					// heading, each with HitAmount - 1. The parent always expires after the hit.
					if (HitEnemies.Count <= HitAmount)
					{
						// Separate both in different directions
						EnergyBullet[] newBullets = new EnergyBullet[2];
						newBullets[0] = StupidItemHolder.GetBullet();
						newBullets[0].Restart(Position, Scale * 0.5f, DamageValue * 0.5f,
							TextureIndex, Owner, Offset, this.Types, this.Color, particleSystemIndex);
						newBullets[0].HitAmount = HitAmount - 1;

						newBullets[1] = StupidItemHolder.GetBullet();
						newBullets[1].Restart(Position, Scale * 0.5f, DamageValue * 0.5f,
							TextureIndex, Owner, Offset, this.Types, this.Color, particleSystemIndex);
						newBullets[1].HitAmount = HitAmount - 1;

						float baseAngle = NMath.AngleFromVector(CollisionBody.Direction);
						for (int i = 0; i < 2; i++)
						{
							(newBullets[i].CollisionBody.CollisionSkin as BulletCollisionSkin).ToSphere();
							newBullets[i].CollisionBody.CollisionSkin.SkinParts[0].Center = Vector3.Zero;
							(newBullets[i].CollisionBody.CollisionSkin.SkinParts[0] as Sphere).Radius = (CollisionBody.Radius / 2.0f);
							newBullets[i].CollisionBody.Coordinates.Update(this.CollisionBody.Coordinates);
							newBullets[i].CollisionBody.UpdatedCoordinates();

							newBullets[i].Direction = NMath.NormalVectorFromYawAngle(baseAngle + ((i - 0.5f) * (float)Math.PI / 2.0f));
							newBullets[i].Rotation = baseAngle + ((i - 0.5f) * (float)Math.PI / 2.0f);
							// Assigned after Restart, so the Clear inside Restart empties the
							// child's previous list and not this shared one.
							newBullets[i].HitEnemies = HitEnemies;
							newBullets[i].CollisionBody.MaxSpeed = this.CollisionBody.MaxSpeed;
							StupidLinker.UnitService.AddBullet(newBullets[i]);
						}
					}
					this.HasExpired = true;
					return DamageValue;
				case BulletTypes.ExplodingShot:
					// Explosion radius is 70 + sqrt(damage). Example: 60 damage gives about 77.7.
					// Its max damage is only overridden for Neutral bullets.
					ExplosionObject explosion = new ExplosionObject(Position, 70f + (float)Math.Sqrt(DamageValue));

					if (Alignment == Alignment.Neutral)
						explosion.Explosion.ExplosionMaxDamage = DamageValue;

					StupidLinker.UnitService.AddBullet(explosion);
					this.HasExpired = true;
					return DamageValue;
				case BulletTypes.LaserShot:
					if (Owner == damageable.Id)
					{
						return 0f;
					}
					// Same as Penetrating with halving. Example: 100 on the first hit, then 50 for
					// the second, which expires it. LaserScatter runs after the halving, so its
					// shards use the reduced damage.
					result = DamageValue;
					if (this.HitEnemies.Contains(damageable))
					{
						return -1f;
					}
					this.HitEnemies.Add(damageable);
					if (HitEnemies.Count >= HitAmount)
					{
						this.HasExpired = true;
					}
					else
					{
						this.Color = new Color(Color.ToVector3() / 2f);
						DamageValue *= 0.5f;
					}

					LaserScatter();
					return result;
				default:
					this.HasExpired = true;
					return DamageValue;
			}
		}
		#endregion

		#region Scatters, Etc
		/// <summary>
		/// Sprays 16 fading shards at even 22.5-degree steps. Example: damage 100 gives speedMod 1,
		/// so each shard starts 3 units out at speed 100, lives 0.1 s and deals 100 / 16 / 10 =
		/// 0.625.
		/// </summary>
		private void LaserScatter()
		{
			int count = 16;
			float angleStep = (float)(Math.PI * 2f / count);

			float speedMod = (float)Math.Sqrt(DamageValue) / 10f;

			for (int i = 0; i < count; i++)
			{
				Vector3 direction = NMath.NormalVectorFromYawAngle(angleStep * i);
				EnergyBullet bullet = StupidItemHolder.GetBullet();
				bullet.Restart(Position + CollisionBody.Coordinates.RotateToPlane(direction * 3f), new Vector2(0.5f), DamageValue / count / 10f, SplashIndex,
					Owner, SplashOffset, BulletTypes.FadingBullet, Color, -1);
				// The chained assignment also sets this bullet's own ParticleType to Normal.
				bullet.ParticleType = ParticleType = ParticleType.Normal;
				bullet.Alignment = Alignment;
				(bullet.CollisionBody.CollisionSkin as BulletCollisionSkin).ToSphere();
				bullet.CollisionBody.CollisionSkin.SkinParts[0].Center = Vector3.Zero;

				(bullet.CollisionBody.CollisionSkin.SkinParts[0] as Sphere).Radius = CollisionBody.Radius;

				bullet.CollisionBody.Coordinates.Update(this.CollisionBody.Coordinates);
				bullet.CollisionBody.UpdatedCoordinates();

				bullet.Direction = direction;
				bullet.Rotation = angleStep * i;
				bullet.CollisionBody.SpeedVector = CollisionBody.Coordinates.RotateToPlane(direction * speedMod) * 100f;
				bullet.LifeSpan = 0.1f * speedMod;
				StupidLinker.UnitService.AddBullet(bullet);
			}
		}
		/// <summary>
		/// Sixteen reddish shards at speed 300 living 0.35 s, each dealing DamageValue / 80.
		/// Example: 80 damage gives 1 per shard.
		/// </summary>
		private void PowerScatter()
		{
			int count = 16;
			float angleStep = (float)(Math.PI * 2f / count);

			for (int i = 0; i < count; i++)
			{
				Vector3 direction = NMath.NormalVectorFromYawAngle(angleStep * i);
				EnergyBullet bullet = StupidItemHolder.GetBullet();
				bullet.Restart(Position + CollisionBody.Coordinates.RotateToPlane(direction * 3f), new Vector2(0.5f), DamageValue / count / 5f, TextureIndex,
					Owner, Offset, BulletTypes.FadingBullet, new Color(1f, 0.5f, 0.5f), -1);
				bullet.ParticleType = ParticleType = ParticleType.Normal;
				bullet.Alignment = Alignment;
				(bullet.CollisionBody.CollisionSkin as BulletCollisionSkin).ToSphere();
				bullet.CollisionBody.CollisionSkin.SkinParts[0].Center = Vector3.Zero;

				(bullet.CollisionBody.CollisionSkin.SkinParts[0] as Sphere).Radius = CollisionBody.Radius;

				bullet.CollisionBody.Coordinates.Update(this.CollisionBody.Coordinates);
				bullet.CollisionBody.UpdatedCoordinates();

				bullet.Direction = direction;
				bullet.Rotation = angleStep * i;
				bullet.CollisionBody.SetSpeeds(300f, 10000, 10000);
				bullet.LifeSpan = 0.35f;
				StupidLinker.UnitService.AddBullet(bullet);
			}
		}
		/// <summary>
		/// Twelve green shards sized by the damage before the hit. Example: 400 gives speedMod 2,
		/// so scale 0.4, sphere radius 5, a spawn offset of 2 units and a lifespan of 0.2 s. Shard
		/// damage uses the remaining DamageValue / 48.
		/// </summary>
		private void PulseScatter(float damage)
		{
			int count = 12;
			float angleStep = (float)(Math.PI * 2f / count);

			float speedMod = (float)Math.Sqrt(damage) / 10f;

			for (int i = 0; i < count; i++)
			{
				Vector3 direction = NMath.NormalVectorFromYawAngle(angleStep * i);
				EnergyBullet bullet = StupidItemHolder.GetBullet();
				bullet.Restart(Position + CollisionBody.Coordinates.RotateToPlane(direction * speedMod), new Vector2(speedMod / 5f), DamageValue / count / 4f, SplashIndex,
					Owner, SplashOffset, BulletTypes.FadingBullet, new Color(0.5f, 1f, 0.5f), -1);
				bullet.ParticleType = ParticleType = ParticleType.Normal;
				bullet.Alignment = Alignment;
				(bullet.CollisionBody.CollisionSkin as BulletCollisionSkin).ToSphere();
				bullet.CollisionBody.CollisionSkin.SkinParts[0].Center = Vector3.Zero;

				(bullet.CollisionBody.CollisionSkin.SkinParts[0] as Sphere).Radius = speedMod * 2.5f;

				bullet.CollisionBody.Coordinates.Update(this.CollisionBody.Coordinates);
				bullet.CollisionBody.UpdatedCoordinates();

				bullet.Direction = direction;
				bullet.Rotation = angleStep * i;
				bullet.CollisionBody.SetSpeeds(200f, 10000, 10000);
				bullet.LifeSpan = 0.1f * speedMod;
				StupidLinker.UnitService.AddBullet(bullet);
			}
		}
		/// <summary>
		/// Looks up the unit engine each call and scores every enemy ship and its children with
		/// CheckAngle. It steers toward the best one; with no candidate the direction is left
		/// unchanged.
		/// </summary>
		private void TargetClosestEnemyShip()
		{
			IUnitEngineService UnitEngine = (IUnitEngineService)Z.Services.GetService(typeof(IUnitEngineService));
			List<IZUpdateableExpiring> Enemies = UnitEngine.Enemies;
			int i = 0;
			float smallest = float.MaxValue;
			Ship oldEnemy = null;
			while (i < Enemies.Count)
			{
				Enemy ES = Enemies[i] as Enemy;
				if ((ES.Ship as EnemyShip).HasChildren)
				{
					foreach (EnemyShip es in (ES.Ship as EnemyShip).Children)
					{
						oldEnemy = CheckAngle(es, ref smallest, oldEnemy);
					}
				}
				oldEnemy = CheckAngle(ES.Ship, ref smallest, oldEnemy);
				i++;
			}
			if (oldEnemy != null)
			{
				this.CollisionBody.Direction = this.CollisionBody.Coordinates.RotateToPlane(oldEnemy.Body.Position - CollisionBody.Position);
			}
		}
		/// <summary>
		/// Scores a ship by its absolute angle from the bullet's heading, adding 30 degrees if
		/// killed and 30 more if outside the box. Only scores under smallest and under 90 degrees
		/// win. Example: 40 degrees off, killed and outside the box scores 100 and is rejected.
		/// </summary>
		private Ship CheckAngle(Ship enemy, ref float smallest, Ship oldEnemy)
		{
			float sourceYaw = this.CollisionBody.YawAngle;
			NMath.NormalizeRotation(ref sourceYaw);
			float fromYaw = NMath.AngleDistanceAbs(NMath.AngleFromVector(this.CollisionBody.Coordinates.RotateToPlane(enemy.Body.Position - Position)), sourceYaw);
			if (enemy.Killed)
				fromYaw += (float)Math.PI / 6;
			if (!enemy.InsideBox)
				fromYaw += (float)Math.PI / 6;
			// Expired or exploding ships are skipped, as is every ship while this bullet's own
			// body is Virtual.
			if (enemy.HasExpired || enemy.State == ShipState.Exploding
				|| this.CollisionBody.CollisionType == CollisionTypes.Virtual || enemy.State == ShipState.Expired)
			{
				return oldEnemy;
			}
			else
			{
				if (fromYaw < smallest && fromYaw < (float)Math.PI / 2)
				{
					smallest = fromYaw;
					oldEnemy = enemy;
				}
				return oldEnemy;
			}
		}
		#endregion
	}
}
