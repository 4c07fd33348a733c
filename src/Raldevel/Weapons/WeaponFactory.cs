/*
 * Builds configured player weapons from upgrade data. GenerateMainGun and GenerateRearWeapon turn
 * a WeaponData record and the ship form's firing speed into an EnergyWeapon, or a BeamWeapon for
 * "Beam". GenerateSecondaryWeapon picks a SecondaryWeapon preset by name and scales its ammo by
 * the form's payload. The two energy-weapon builders first get particle settings from
 * GenerateSettings, then create a weapon and BulletData with shared defaults, then run a chain of
 * independent checks on UsingWeapon or Name that overwrite those defaults. They attach the final
 * bullet data and call LoadContent only after every check has run.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.Data.Upgrades;
using Raldevel.Story;

namespace Raldevel.Weapons
{
	public static class WeaponFactory
	{
		#region Constants

		/// <summary>
		/// Default sound volume for main and rear energy weapons; several branches override it, and
		/// the Microblaster branch in GenerateRearWeapon also uses this value as its base bullet
		/// scale.
		/// </summary>
		private const float gunVolume = 0.075f;

		#endregion

		#region Strings

		/// <summary>
		/// Content paths for the extra splash textures loaded by the pulse cannon and laser
		/// branches, built with the platform separator in the same way as the particle texture
		/// paths in GenerateSettings.
		/// </summary>
		private static readonly string PulseSplash = "ammo" + Path.DirectorySeparatorChar + "pulsesplash";
		private static readonly string LaserSplash = "ammo" + Path.DirectorySeparatorChar + "lasersplash";

		#endregion

		#region Generation

		/// <summary>
		/// Returns early with a beam weapon for "Beam". For every other type it returns an
		/// EnergyWeapon whose delays are the data's intervals divided by form.FiringSpeed, so a
		/// FiringSpeed of 2 halves both the in-burst and the between-burst delay.
		/// </summary>
		public static WeaponSystem GenerateMainGun(WeaponData data, Shipform form, ContentManager content)
		{
			// May be null when the weapon type has no particle trail; it is passed to the
			// EnergyWeapon as it is.
			ParticleSettings2 settings = GenerateSettings(data);

			if (data.UsingWeapon.Equals("Beam"))
			{
				// Beam damage turns per-burst damage into a rate: Damage 10 with
				// IntervalBetweenBursts 0.5 and FiringSpeed 1 gives 20. Beam width grows by a
				// quarter per tier, so tier 4 gives a BeamScale of 2.5.
				var beamWeapon = new BeamWeapon(data.Damage / data.IntervalBetweenBursts * form.FiringSpeed, content,
												DordeRel.Common.Alignment.InvulnerableFriendly, "playerbeam", "beamsound", null)
				{ BeamScale = 1.5f + data.WeaponTier / 4f, BulletCount = data.BulletCount,
					Color = data.Color, MountPosition = new Vector3(0, 0, -25)};
				beamWeapon.SetAlignment(null);
				return beamWeapon;
			}

			// Shared defaults. The branches below change bulletData after it has been handed to
			// the weapon constructor, and it is assigned to weapon.Data again at the end.
			var bulletData = new BulletData(data.Damage, data.WeaponTexture, 1f, 1f, new SpeedData(1850, 3000, 1500, 1f));

			var weapon = new EnergyWeapon(data.BurstshotInterval / form.FiringSpeed, data.Burstshots,
								data.IntervalBetweenBursts / form.FiringSpeed, content,
								data.WeaponSound, null, bulletData,	settings)
			{
				BulletCount = data.BulletCount, Color = data.Color, MountPosition = new Vector3(0, 0, -20),
				FlareStrength = 0.5f, SoundVolume = gunVolume
			};

			// Each check below is a separate if, not an else chain, so when more than one matches,
			// fields set by a later block win. The "Burst" and "Power" tests read Name rather than
			// UsingWeapon, so they can stack with a UsingWeapon block.
			if (data.UsingWeapon.Equals("FrontBlaster"))
			{
				bulletData.BulletRadius = 15;
				bulletData.Scale = 0.25f;
				bulletData.Types = BulletTypes.AddWorldSpeed;
			}

			// Tier ladder: 7 and up gives scale 0.27 and radius 25, tier 6 gives 0.23 and 21, and
			// lower tiers give 0.25 and 20, so tier 6 bullets come out smaller than tier 5 ones.
			if (data.Name.Contains("Burst"))
			{
				weapon.AdditiveBlend = true;

				if (data.WeaponTier >= 7)
				{
					bulletData.Scale = 0.27f;
					bulletData.BulletRadius = 25f;
				}
				else if (data.WeaponTier >= 6)
				{
					bulletData.Scale = 0.23f;
					bulletData.BulletRadius = 21f;
				}
				else
                {
					bulletData.Scale = 0.25f;
					bulletData.BulletRadius = 20f;
				}
				weapon.Separation = 45f;
				weapon.SoundVolume = 0.04f;
				bulletData.Types = BulletTypes.AddWorldSpeed;
			}

			// Tier 4 and up uses start speed 1800 with 100 for the next two SpeedData values,
			// while lower tiers use 1600 with 10000. Separation is divided by the bullet count, so
			// 5 bullets give a Separation of 4.
			if (data.UsingWeapon.Equals("Shotgun"))
			{
				bulletData.BulletRadius = 12;

				if (data.WeaponTier >= 4)
				{
					weapon.NormalSpeed = new SpeedData(1800f, 100f, 100f, 1f);
					bulletData.Scale = 0.14f;
				}
				else
				{
					weapon.NormalSpeed = new SpeedData(1600f, 10000, 10000, 1f);
					bulletData.Scale = 0.175f;
				}

				weapon.MountPosition = new Vector3(0, 0, -35);
				weapon.AngleSpread = MathHelper.ToRadians(30);
				weapon.Separation = 20f / weapon.BulletCount;
				weapon.SoundVolume = 0.7f;
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.ShotgunVariance | BulletTypes.GatlingBullet;
			}

			if (data.UsingWeapon.Equals("Chaingun"))
			{
				bulletData.BulletRadius = 10;
				bulletData.Scale = 0.25f;
				weapon.AngleSpread = 0;
				weapon.Separation = 0;
				weapon.NormalSpeed = new SpeedData(2000f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.ChainStartPosition | BulletTypes.AddWorldSpeed;
				weapon.SoundVolume = 0.1f;
			}

			if (data.UsingWeapon.Equals("MultiBlaster"))
			{
				weapon.AngleSpread = MathHelper.ToRadians(45);
				weapon.Separation = 2;
				weapon.NormalSpeed = new SpeedData(1700f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed;
			}

			if (data.UsingWeapon.Equals("WideBlaster"))
			{
				weapon.AngleSpread = MathHelper.ToRadians(90);
				weapon.Separation = 1;
				weapon.NormalSpeed = new SpeedData(1600f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed;
			}

			if (data.UsingWeapon.Equals("Laser"))
			{
				bulletData.BulletRadius = 12;
				bulletData.Scale = 0.36f;
				weapon.AngleSpread = 0;
				weapon.Separation = 21;
				weapon.NormalSpeed = new SpeedData(3200f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.LaserShot;
				// LoadTexture returns the texture index and also writes the weapon's
				// AdditionalTextureOffset through the out parameter.
				weapon.AdditionalTextureIndex = StupidTextureLinker.LoadTexture(LaserSplash,
						TextureType.Bullet, out weapon.AdditionalTextureOffset);
			}

			if (data.UsingWeapon.Equals("PenetratingBlaster"))
			{
				bulletData.Scale = 0.4f;
				weapon.AngleSpread = 0.1f;
				weapon.Separation = 20;
				weapon.NormalSpeed = new SpeedData(1900f, 10000, 10000, 1f);
				bulletData.BulletRadius = 8;
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.Penetrating;
			}

			if (data.UsingWeapon.Equals("HomingBlaster"))
			{
				weapon.AdditiveBlend = true;
				// Size, spacing and hit radius grow linearly with tier: tier 5 gives scale 0.2,
				// Separation 50 and radius 10.
				bulletData.Scale = (5 + 1 * data.WeaponTier) / 50f;
				weapon.AngleSpread = 0.1f;
				weapon.Separation = 40 + 2 * data.WeaponTier;
				bulletData.BulletRadius = 5 + 1 * data.WeaponTier;
				weapon.NormalSpeed = new SpeedData(1500f, 10000, 10000, 50, 15f, 15f);
				bulletData.Types = BulletTypes.RandomRotateIcon | BulletTypes.AddWorldSpeed | BulletTypes.Homing;
			}

			if (data.UsingWeapon.Equals("PlasmaFlame"))
			{
				bulletData.Scale = 1.1f;
				weapon.LoopSound = true;
				weapon.AngleSpread = MathHelper.ToRadians(22.5f);
				weapon.Separation = 0;
				bulletData.BulletRadius = 20 + 1 * data.WeaponTier;
				weapon.NormalSpeed = new SpeedData(800f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.RandomRotateIcon | BulletTypes.RandomDirection | BulletTypes.AddWorldSpeed | BulletTypes.PlasmaFlame;
			}

			if (data.UsingWeapon.Equals("SplitLaser"))
			{
				bulletData.BulletRadius = 13;
				bulletData.Scale = 0.51f;
				weapon.AngleSpread = 0;
				weapon.Separation = 55;
				weapon.NormalSpeed = new SpeedData(3200f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.SplitLaser;
			}

			// This block runs after most UsingWeapon blocks, so it overrides their scale, spread,
			// separation, radius, speed and types. The scale reduces to (14 + 2.8 × tier) / 50:
			// tier 5 gives scale 0.56, Separation 55 and radius 38.5.
			if (data.Name.Contains("Power"))
			{
				weapon.AdditiveBlend = true;
				bulletData.Scale = (14 + 2.8f * data.WeaponTier) / (50f*0.75f)*0.75f;
				weapon.AngleSpread = 0f;
				weapon.Separation = 40 + 4 * data.WeaponTier * 0.75f;
				bulletData.BulletRadius = (14 + 1.4f*data.WeaponTier * 0.75f) * 2f;
				weapon.MountPosition = new Vector3(0, 0, -50);
				weapon.NormalSpeed = new SpeedData(800f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.RandomRotateIcon | BulletTypes.AddWorldSpeed | BulletTypes.PowerShot;
				bulletData.FadeToColor = bulletData.Color;
			}

			// Uses Contains, not Equals, so any UsingWeapon holding this substring matches. Tier
			// above 5 gives scale 0.5, above 2 gives 0.375, and otherwise 0.25; the radius is 50 ×
			// scale, which is 25, 18.75 or 12.5. The bullet's own texture is loaded again as the
			// additional texture.
			if (data.UsingWeapon.Contains("ExplodingShot"))
			{
				if (data.WeaponTier > 5)
					bulletData.Scale = 1 / 2f;
				else if (data.WeaponTier > 2)
					bulletData.Scale = 3 / 8f;
				else
					bulletData.Scale = 1 / 4f;

				weapon.AngleSpread = 0.1f;
				weapon.Separation = 30;
				bulletData.BulletRadius = 50 * bulletData.Scale;
				weapon.NormalSpeed = new SpeedData(1750, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.ExplodingShot;
				weapon.AdditionalTextureIndex = StupidTextureLinker.LoadTexture(bulletData.TextureName, TextureType.Bullet, out weapon.AdditionalTextureOffset);
				bulletData.FadeToColor = bulletData.Color;
			}

			if (data.UsingWeapon.Contains("PulseCannon"))
			{

				weapon.Separation = 15;

				// Size follows the square root of damage: Damage 400 gives a modifier of 1, scale
				// 0.2 and radius 15, while Damage 100 gives 0.5, scale 0.1 and radius 7.5.
				var effectSizeModifier = (float) System.Math.Sqrt(bulletData.Damage) / 20;

				bulletData.Scale = effectSizeModifier / 5;
				bulletData.BulletRadius = effectSizeModifier * 15;

				weapon.NormalSpeed = new SpeedData(1500, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.PulseWave;
				weapon.AdditionalTextureIndex = StupidTextureLinker.LoadTexture(PulseSplash, TextureType.Bullet, out weapon.AdditionalTextureOffset);
			}

			if (data.UsingWeapon.Equals("Wave"))
			{
				weapon.AdditiveBlend = true;
				weapon.AngleSpread = MathHelper.ToRadians(11.25f);
				weapon.Separation = 25;
				weapon.NormalSpeed = new SpeedData(500, 10000, 10000, 1f);
				// Below tier 5 the radius is 15 and the scale 0.4; from tier 5 up they are 20 and
				// 0.5.
				if (data.WeaponTier < 5)
				{
					bulletData.BulletRadius = 15;
					bulletData.Scale = 0.4f;
				}
				else
				{
					bulletData.BulletRadius = 20;
					bulletData.Scale = 0.5f;
				}
				bulletData.Types = BulletTypes.AddWorldSpeed;
			}

			if (data.UsingWeapon.Equals("LaserGatling"))
			{
				bulletData.BulletRadius = 10;
				// Scale rises 0.015 per tier, so tier 4 gives 0.24.
				bulletData.Scale = 0.18f + data.WeaponTier * 0.015f;
				weapon.AngleSpread = 0;
				weapon.Separation = 15;
				weapon.RandomX = 3;
				weapon.NormalSpeed = new SpeedData(3200f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.GatlingBullet;
			}

			// Set after every branch so the weapon holds the final bullet values and LoadContent
			// gets the final texture name.
			weapon.Data = bulletData;

			weapon.LoadContent(bulletData.TextureName);

			return weapon;
		}

		/// <summary>
		/// Follows the same pattern as GenerateMainGun without a beam case. It uses the same
		/// default bullet data, mounts the weapon further back at z -30, and runs separate if
		/// blocks keyed only on UsingWeapon that overwrite the defaults.
		/// </summary>
		public static WeaponSystem GenerateRearWeapon(WeaponData data, Shipform form,
													  ContentManager content)
		{
			ParticleSettings2 settings = GenerateSettings(data);

			var bulletData = new BulletData(data.Damage, data.WeaponTexture, 1, 1, new SpeedData(1850, 3000, 1500, 1f));

			var weapon = new EnergyWeapon(data.BurstshotInterval / form.FiringSpeed, data.Burstshots,
								data.IntervalBetweenBursts / form.FiringSpeed, content,
								data.WeaponSound, null, bulletData, settings)
			{ BulletCount = data.BulletCount, Color = data.Color, MountPosition = new Vector3(0, 0, -30),
				FlareStrength = 0.5f, SoundVolume = gunVolume};
	
			if (data.UsingWeapon.Equals("RearBlaster"))
			{
				bulletData.BulletRadius = 15;
				bulletData.Scale = 0.25f;
				weapon.AngleSpread = MathHelper.ToRadians(45);
				weapon.Separation = 0;
				weapon.NormalSpeed = new SpeedData(1700f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed;
			}

			if (data.UsingWeapon.Equals("Sprouter"))
			{
				bulletData.BulletRadius = 16;
				bulletData.Scale = 0.15f;
				weapon.AngleSpread = MathHelper.ToRadians(22.5f);
				weapon.Separation = 0;
				weapon.NormalSpeed = new SpeedData(1700f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.LongTrailBullet | BulletTypes.Sprouter;
			}

			if (data.UsingWeapon.Equals("CircleBlaster"))
			{
				weapon.AngleSpread = MathHelper.ToRadians(120);
				weapon.Separation = 0;
				weapon.NormalSpeed = new SpeedData(1700f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed;
			}

			if (data.UsingWeapon.Equals("RearLaser"))
			{
				bulletData.BulletRadius = 10;
				bulletData.Scale = 0.3f;
				weapon.AngleSpread = MathHelper.ToRadians(30);
				weapon.Separation = 0;
				weapon.NormalSpeed = new SpeedData(3200f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.LaserShot;
				weapon.AdditionalTextureIndex = StupidTextureLinker.LoadTexture(LaserSplash,
						TextureType.Bullet, out weapon.AdditionalTextureOffset);
				
			}

			if (data.UsingWeapon.Equals("EnergyBall"))
			{
				weapon.AdditiveBlend = true;
				// Scale reduces to (10 + tier) / 50 and radius to 10 + 1.5 × tier, so tier 4 gives
				// 0.28 and 16. This is the only block in this method that uses AddOwnerSpeed
				// instead of AddWorldSpeed.
				bulletData.Scale = (10 + 1*data.WeaponTier)/(50f*1.5f)*1.5f;
				bulletData.BulletRadius = 10 + 1*data.WeaponTier * 1.5f;
				weapon.AngleSpread = MathHelper.Pi / 5;
				weapon.Separation = 0;
				weapon.NormalSpeed = new SpeedData(1700f, 7000, 5000, 10);
				bulletData.Types = BulletTypes.AddOwnerSpeed | BulletTypes.EnergyBall;
				weapon.SoundVolume = 0.12f;
			}

			if (data.UsingWeapon.Equals("Chaingun"))
			{
				bulletData.BulletRadius = 9;
				bulletData.Scale = 0.19f;
				weapon.AngleSpread = MathHelper.ToRadians(14.4f);
				weapon.Separation = 30;
				weapon.NormalSpeed = new SpeedData(2000f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.ChainStartPosition | BulletTypes.AddWorldSpeed;
				weapon.SoundVolume = 0.1f;
			}
			
			if (data.UsingWeapon.Equals("Shockwave"))
			{
				weapon.AngleSpread = MathHelper.Pi / 4.6f;
				weapon.Separation = 0;
				// Radius is 30 × scale; tier 3 gives scale 0.5 and radius 15.
				bulletData.BulletRadius = ((0.20f + data.WeaponTier * 0.1f))*30f;
                bulletData.Scale = 0.20f + data.WeaponTier * 0.1f;
				weapon.NormalSpeed = new SpeedData(700f, 10000, 0, 0);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.ShockWave;
			}

			if (data.UsingWeapon.Equals("Triburster"))
			{
				weapon.AdditiveBlend = true;
				// Same ladder shape as the main gun's Burst: 7 and up gives 0.22 and 22, tier 6
				// gives 0.18 and 19, and lower tiers give 0.2 and 18.
				if (data.WeaponTier >= 7)
				{
					bulletData.Scale = 0.22f;
					bulletData.BulletRadius = 22;
				}
				else if (data.WeaponTier >= 6)
				{
					bulletData.Scale = 0.18f;
					bulletData.BulletRadius = 19;
				}
				else
				{
					bulletData.Scale = 0.2f;
					bulletData.BulletRadius = 18;
				}
				weapon.AngleSpread = MathHelper.ToRadians(45);
				weapon.Separation = 0;
				weapon.NormalSpeed = new SpeedData(1700f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed;
				weapon.SoundVolume = 0.04f;
			}

			if (data.UsingWeapon.Equals("PulseCannon"))
			{
				weapon.AngleSpread = MathHelper.Pi / 5.5f;
				weapon.Separation = 15;
				// Same square-root sizing as the main gun, scaled by 1.25 with a smaller radius
				// factor: Damage 400 gives a modifier of 1.25, scale 0.25 and radius 12.5. This
				// check uses Equals, where the main gun uses Contains.
				var effectSizeModifier = (float) System.Math.Sqrt(bulletData.Damage)/20 * 1.25f;

				bulletData.Scale = effectSizeModifier/5;
				bulletData.BulletRadius = effectSizeModifier * 10;

				weapon.NormalSpeed = new SpeedData(1500, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.PulseWave;
				weapon.AdditionalTextureIndex = StupidTextureLinker.LoadTexture(PulseSplash, TextureType.Bullet, out weapon.AdditionalTextureOffset);
			}

			if (data.UsingWeapon.Equals("Wave"))
			{
				weapon.AdditiveBlend = true;
				weapon.AngleSpread = MathHelper.ToRadians(60);
				weapon.Separation = 0;
				weapon.NormalSpeed = new SpeedData(500, 10000, 10000, 1f);
				if (data.WeaponTier < 5)
				{
					bulletData.BulletRadius = 15;
					bulletData.Scale = 0.4f;
				}
				else
				{
					bulletData.BulletRadius = 20;
					bulletData.Scale = 0.5f;
				}
				bulletData.Types = BulletTypes.AddWorldSpeed;
			}

			if (data.UsingWeapon.Equals("Spiraling"))
			{
				// Tier 4 gives scale 0.47 and radius 15.
				bulletData.Scale = 0.32f + 0.05f*data.WeaponTier * 0.75f;
				bulletData.BulletRadius = 12 + data.WeaponTier * 0.75f;
				weapon.AngleSpread = MathHelper.ToRadians(45);
				weapon.Separation = 0;
				weapon.NormalSpeed = new SpeedData(1750f, 8000, 8000, 30, 100f, 100f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.Spiraling;
			}

			if (data.UsingWeapon.Equals("Penetrating"))
			{
				bulletData.Scale = 0.4f;
				bulletData.BulletRadius = 8;
				weapon.AngleSpread = MathHelper.ToRadians(30);
				weapon.Separation = 5;
				weapon.NormalSpeed = new SpeedData(1700f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.Penetrating;
			}


			if (data.UsingWeapon.Equals("Bomb"))
			{
				weapon.AdditiveBlend = true;
				// Scale is (10 + tier) / 37.5 and radius 1.5 × (10 + tier), so tier 5 gives 0.4
				// and 22.5.
				bulletData.Scale = (10 + 1 * data.WeaponTier) / (50f * 0.75f);
				bulletData.BulletRadius = (10 + 1 * data.WeaponTier) * 1.5f;
				weapon.AngleSpread = MathHelper.ToRadians(45);
				weapon.Separation = 0;
				weapon.NormalSpeed = new SpeedData(800f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.PowerShot;
				bulletData.FadeToColor = bulletData.Color;
			}

			if (data.UsingWeapon.Equals("Microblaster"))
			{
				// Base scale is gunVolume (0.075) plus 0.01 per tier, so tier 5 gives 0.125;
				// changing gunVolume changes this size as well.
				bulletData.Scale = gunVolume + 0.01f*data.WeaponTier;
				bulletData.BulletRadius = 8;
				weapon.AngleSpread = MathHelper.Pi / 7;
				weapon.Separation = 5;
				weapon.NormalSpeed = new SpeedData(1000f, 10000, 10000, 1f);
				bulletData.Types = BulletTypes.AddWorldSpeed;
			}

			if (data.UsingWeapon.Equals("Homing"))
			{
				weapon.AngleSpread = MathHelper.PiOver4;
				weapon.AdditiveBlend = true;
				// Tier 2 gives scale 0.2 and radius 9.
				bulletData.Scale = (7 + 1*data.WeaponTier)/45f;
				weapon.Separation = 12;
				bulletData.BulletRadius = 7 + 1 * data.WeaponTier;
				weapon.NormalSpeed = new SpeedData(1500f, 10000, 10000, 50, 10, 10f);
				bulletData.Types = BulletTypes.AddWorldSpeed | BulletTypes.Homing;
			}

			weapon.Data = bulletData;

			weapon.LoadContent(bulletData.TextureName);

			return weapon;
		}

		#endregion

		/// <summary>
		/// Returns particle settings only for the weapon types listed in its checks and null for
		/// every other type, including Beam. The first group uses the weapon's ammo texture with
		/// 200 particles lasting 0.125 s. The count rises to 1200 for Shotgun and 400 for
		/// LaserGatling, and the duration rises to 0.2 s for a Power name.
		/// </summary>
		private static ParticleSettings2 GenerateSettings(WeaponData data)
		{
			if (data.UsingWeapon.Equals("Sprouter") || data.UsingWeapon.Equals("Shotgun") ||
				data.UsingWeapon.Equals("LaserGatling") ||
				data.UsingWeapon.Equals("Laser") || 
				data.UsingWeapon.Equals("RearLaser") || data.UsingWeapon.Equals("ExplodingShot") ||
					data.Name.Contains("Power"))
			{
				float time = 0.125f;
				int count = 200;

				if (data.UsingWeapon.Equals("Shotgun"))
				{
					count = 1200;
				}
				
				if (data.UsingWeapon.Equals("LaserGatling"))
				{
					count = 400;
				}

				if (data.Name.Contains("Power"))
				{
					time = 0.2f;
				}

				// Without HQ particles the duration is halved and the count divided by 3 with
				// integer division, so 200 becomes 66, 400 becomes 133 and 1200 becomes 400.
				if (!GlobalSettings.GetSettings.HQParticles)
				{
					time = time/2;
					count = count/3;
				}

				var particleSettings = new ParticleSettings2("ammo" + Path.DirectorySeparatorChar + data.WeaponTexture, count)
				{ BlendState = BlendState.Additive,
					Duration = System.TimeSpan.FromSeconds(time)};

				// Power particles get a fixed maximum start and end size of 80.
				if (data.Name.Contains("Power"))
				{
					particleSettings.MaxStartSize = 80f;
					particleSettings.MaxEndSize = 80f;
				}

				return particleSettings;
			}

			// Spiraling uses a fixed texture, 3000 particles and 0.35 s, and ignores the
			// HQParticles setting.
			if (data.UsingWeapon.Equals("Spiraling"))
			{
				float time = 0.35f;
				int count = 3000;

				return new ParticleSettings2("whiteball2", count)
				{
					BlendState = BlendState.Additive,
					Duration = System.TimeSpan.FromSeconds(time)
				};
			}

			if (data.UsingWeapon.Equals("EnergyBall") || data.UsingWeapon.Equals("HomingBlaster") || data.UsingWeapon.Equals("Homing"))
			{

				float time = 0.25f;
				int count = 800;

				// The low-quality values replace the defaults instead of scaling them.
				if (!GlobalSettings.GetSettings.HQParticles)
				{
					time = 0.125f;
					count = 300;
				}

				return new ParticleSettings2("ammo" + Path.DirectorySeparatorChar + data.WeaponTexture, count)
				{
					BlendState = BlendState.Additive,
					Duration = System.TimeSpan.FromSeconds(time)
				};
			}

			return null;
		}

		/// <summary>
		/// Selects a preset by substring of name, checked in the order swarm, bomb, homing,
		/// railgun, multirocket, so the first match wins. A null or unmatched name gives the
		/// two-bullet default rocket.
		/// </summary>
		public static WeaponSystem GenerateSecondaryWeapon(string name, IDamageable owner,
																	  Shipform form,
																	  ContentManager content)
		{
			// Each preset's ammo is its base count times this modifier. In co-op the modifier is
			// halved, so Payload 1 gives 0.5.
			float capacityModifier = form.Payload;

			if (GameData.GetData.Coop)
			{
				capacityModifier /= 2;
			}

			// Null becomes empty so the Contains calls below don't throw, and the name falls
			// through to the default preset.
			if (name == null) name = "";

			SecondaryWeapon weapon;

			// MaxAmmo uses Math.Round, which rounds halves to even: base 23 at a modifier of 0.5
			// gives 11.5 and becomes 12, and base 67 gives 33.5 and becomes 34.
			if (name.Contains("swarm"))
			{
				weapon = new SecondaryWeapon(0.025f, 1, 0.075f, 200, owner, content,
													"smallrocket", "minirocketlaunch", 1)
				{
					NormalSpeed = new SpeedData(1800, 2500, 800, 1f),
					AngleSpread = MathHelper.ToRadians(15),
					Separation = 0,
					Types = SecondaryTypes.AddLevelZ | SecondaryTypes.Swarm,
					RocketRadius = 5,
					BulletCount = 3,
					MaxAmmo = (int)System.Math.Round(500 * capacityModifier),
					Health = 500f,
					ExplosionRadius = 15f,
					MountPosition = new Vector3(0, 0, -25),
					SoundVolume = 0.06f
				};
			}
			else if (name.Contains("bomb"))
			{
				weapon = new SecondaryWeapon(1, 1, 0.3f, 2750, owner, content,
													 "dabomb", "rocketlaunch", 0.7f)
				{
					NormalSpeed = new SpeedData(1500, 2000, 1000, 1f),
					AngleSpread = 0,
					Separation = 40,
					Types = SecondaryTypes.AddLevelZ | SecondaryTypes.Bomb,
					RocketRadius = 20,
					Scale = 0.5f,
					BulletCount = 1,
					MaxAmmo = (int)System.Math.Round(27 * capacityModifier),
					Health = 5000f,
					ExplosionRadius = 150f,
					MountPosition = new Vector3(0, 0, -25),
					SoundVolume = 0.1f
				};
			}
			else if (name.Contains("homing"))
			{
				weapon = new SecondaryWeapon(1, 1, 0.4f, 1200, owner, content,
													 "simplerocket", "rocketlaunch", 1)
				{
					NormalSpeed = new SpeedData(1200, 2500, 1000, 2.5f, 10f, 10f),
					AngleSpread = MathHelper.Pi / 7,
					Separation = 25,
					Types = SecondaryTypes.AddLevelZ | SecondaryTypes.HomingMissle,
					RocketRadius = 15,
					BulletCount = 3,
					MaxAmmo = (int)System.Math.Round(70 * capacityModifier),
					Health = 2500f,
					ExplosionRadius = 30f,
					MountPosition = new Vector3(0, 0, -25),
					SoundVolume = 0.1f
				};
			}
			else if (name.Contains("railgun"))
			{
				weapon = new SecondaryWeapon(1, 1, 0.4f, 5250f, owner, content,
													 "railgun", "pulse", 1)
				{
					NormalSpeed = new SpeedData(3000, 100800, 41000, 1f),
					AngleSpread = 0,
					Separation = 0,
					Types = SecondaryTypes.AddLevelZ | SecondaryTypes.Railgun,
					RocketRadius = 25,
					BulletCount = 1,
					MaxAmmo = (int)System.Math.Round(23 * capacityModifier),
					Health = 2500f,
					ExplosionRadius = 35f,
					MountPosition = new Vector3(0, 0, 0),
					SoundVolume = 0.035f*2
				};
			}
			else if (name.Contains("multirocket"))
			{
				weapon = new SecondaryWeapon(0.6f, 1, 0.6f, 1000, owner, content,
													 "alienrocket", "rocketlaunch", 1)
				{
					NormalSpeed = new SpeedData(1800, 1600, 800, 1f),
					AngleSpread = MathHelper.Pi / 11,
					Separation = 2,
					Types = SecondaryTypes.AddLevelZ | SecondaryTypes.Rockets,
					RocketRadius = 15,
					BulletCount = 6,
					MaxAmmo = (int)System.Math.Round(132 * capacityModifier),
					Health = 2000f,
					ExplosionRadius = 25f,
					MountPosition = new Vector3(0, 0, -25),
					SoundVolume = 0.1f
				};
			}
			else
			{
				weapon = new SecondaryWeapon(1, 1, 0.25f, 1200, owner, content,
													 "yellowrocket", "rocketlaunch", 1)
				{
					NormalSpeed = new SpeedData(1800, 5000, 2000, 1f),
					AngleSpread = 0,
					Separation = 40,
					Types = SecondaryTypes.AddLevelZ | SecondaryTypes.Rockets,
					RocketRadius = 15,
					BulletCount = 2,
					MaxAmmo = (int)System.Math.Round(67 * capacityModifier),
					Health = 2500f,
					ExplosionRadius = 35f,
					MountPosition = new Vector3(0, 0, -25),
					SoundVolume = 0.1f
				};
			}
			// Alignment comes from the owner after construction, whereas the main-gun beam passes
			// null.
			weapon.SetAlignment(owner);

			return weapon;
		}
	}
}
