/*
 * Player-controlled ship that puts a shield, a main, rear and secondary weapon, a perk-driven
 * burst weapon, floating health and ammo text, and hit and pickup sounds on top of the base ship.
 * The constructor builds the collision body, guns, shield variant and sound table. LoadContent
 * must run next so perks can add the burst weapon and scale the explosive shield. Each frame,
 * Update ticks the sound throttles, the shield and the weapons, and compares shield state across
 * the shield update to pop up Shield Down or Shield Up text, while Shoot fires whatever is armed.
 * InflictDamage routes hits through the shield, and CopyParametersFrom moves an upgraded ship's
 * loadout onto this instance while keeping the health, shield and ammo already lost.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.Common;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Physics;
using Raldevel.Player.Perks;
using Raldevel.Result;
using Raldevel.Shield;
using Raldevel.Story;
using Raldevel.Weapons;
using NFysics;
using NFysics.Common;
using NFysics.Collisions;


namespace Raldevel.Player
{
	public class PlayerShip : Raldevel.Units.Ship
	{
		/// <summary>
		/// Reports false once Overload has set stageCleared, so an overload started by clearing a
		/// stage does not count as one caused by a hit. Nothing in this class sets stageCleared
		/// back to false.
		/// </summary>
		public bool ShieldOverLoadedByHit
		{
			get
			{
				if (this.stageCleared)
				{
					return false;
				}
				return this.Shield.Overloaded;
			}
		}

		/// <summary>
		/// Falls back to the rear gun when there is no main gun, and yields null when neither slot
		/// is filled.
		/// </summary>
		public WeaponSystem OwnedWeapon
		{
			get
			{
				if (this.mainGun == null)
				{
					return this.rearGun;
				}
				return this.mainGun;
			}
		}

		public bool ShieldDown
		{
			get
			{
				return this.Shield.ShieldDown;
			}
		}

		public ShieldSystem Shield { get; set; }

		public float ShieldValue
		{
			get
			{
				return this.Shield.Value;
			}
		}

		public float MinShielding
		{
			get
			{
				return this.Shield.MinShielding;
			}
		}

		/// <summary>
		/// Without a rear gun the mode reads as front and writes are dropped, because only the rear
		/// gun carries a firing mode here.
		/// </summary>
		public FiringMode FiringMode
		{
			get
			{
				if (this.rearGun != null)
				{
					return this.rearGun.FiringMode;
				}
				return FiringMode.front;
			}

			set
			{
				if (this.rearGun != null)
				{
					this.rearGun.FiringMode = value;
				}
			}
		}

		/// <summary>
		/// Expiring the ship also expires its glow particle, so the glow does not outlive the ship
		/// in the particle service.
		/// </summary>
		public override bool HasExpired
		{
			get
			{
				return base.HasExpired;
			}
			set
			{
				if (value && this.glowParticle != null)
				{
					glowParticle.HasExpired = true;
				}
				base.HasExpired = value;
			}
		}

		/// <summary>
		/// Any write, even of an unchanged value, sets hpChanged so the next loaded Update rebuilds
		/// the health text and its colour.
		/// </summary>
		public override float HitPoints
		{
			get
			{
				return base.HitPoints;
			}
			set
			{
				this.hpChanged = true;
				base.HitPoints = value;
			}
		}

		/// <summary>
		/// Order matters: the guns must exist before the Sounds entries that read their sound names
		/// and volumes, and the collision skin is attached last. The secondary weapon is always
		/// built from the saved per-user choice, so userIndex must be a valid index into
		/// SecondaryWeapon.
		/// </summary>
		public PlayerShip(ZModel model, ShieldModel shieldModel, Vector3 position, Raldevel.Data.Upgrades.Shipform formdata,
			Raldevel.Data.Upgrades.WeaponData maingunData, Raldevel.Data.Upgrades.WeaponData rearWeaponData, ContentManager content, string shipType,
			ShieldTypeEnum shieldType, int userIndex)
			: base(model)
		{
			this.outsideTimeAliveAfterBoxed = 1000;
			this.shieldModel = shieldModel;
			this.shieldModel.MaxAlpha = 1;
			this.shieldModel.FlashTime = 0.25f;

			this.CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.SpaceShipOnAPlane, true);
			this.CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
			this.CollisionBody.Position = position;
			// Top speed scales linearly with the form's Speed, e.g. Speed 1.2 gives 473 * 1.2 =
			// 567.6; the other SpeedData arguments are fixed.
			this.CollisionBody.SetSpeeds(new SpeedData(473 * formdata.Speed, 1000000, 500 * 1000, 3));
			this.CollisionBody.Radius = 21;
			this.CollisionBody.Height = 10;
			// Mass scales with Hull, e.g. Hull 2 gives 1500.
			this.CollisionBody.Mass = 750 * formdata.Hull;
			this.CollisionBody.Owner = this.Id;

			this.MaxHitPoints = DataModifier.GetPlayerHealth(GameData.GetData);
			this.ExplodingHealth = 100;
			this.Explosion = new MultiTargetExplosion(150.0f, 500.0f);
			this.Alignment = DordeRel.Common.Alignment.Player;

			this.shipType = shipType;

			this.thrusters = PlayerThruster.GeneratePlayerEngine(shipType);

			if (maingunData != null)
			{
				this.mainGun = WeaponFactory.GenerateMainGun(maingunData, formdata, content);
				this.mainGun.Owner = this.Id;
				this.mainGun.BulletAlignment = DordeRel.Common.Alignment.InvulnerableFriendly;

				// A looping gun registers a looping Attack sound without a volume, because Update
				// sets that sound's volume every frame.
				if (this.mainGun.LoopSound)
				{
					this.Sounds.Add(new SoundConnector(SoundOccurence.Attack, this.mainGun.Sound, true));
				}
				else
				{
					this.Sounds.Add(new SoundConnector(SoundOccurence.Attack, this.mainGun.Sound, false, this.mainGun.SoundVolume));
				}
			}

			// Unlike the main and rear guns, the secondary weapon is always created, and Update,
			// Shoot and the sound table use it without null checks.
			this.secondaryWeapon = WeaponFactory.GenerateSecondaryWeapon(GameData.GetData.SecondaryWeapon[userIndex], this, formdata, content);

			if (rearWeaponData != null)
			{
				this.rearGun = WeaponFactory.GenerateRearWeapon(rearWeaponData, formdata, content);
				this.rearGun.Owner = this.Id;
				this.Sounds.Add(new SoundConnector(SoundOccurence.RearAttack, this.rearGun.Sound, false, this.rearGun.SoundVolume));
			}

			// Arcade mode overrides the requested shieldType. Otherwise the enum picks the shield
			// class, and any other value falls back to the plain ShieldSystem. Every variant gets
			// the same health, regen and minimum from DataModifier.
			if (GameData.GetData.IsArcade())
			{
				this.Shield = new ArcadeShield(DataModifier.GetPlayerShieldHealth(GameData.GetData), DataModifier.GetPlayerShieldRegen(GameData.GetData), DataModifier.GetPlayerMinimumShield(GameData.GetData));
			}
			else if (shieldType == ShieldTypeEnum.AfterShield)
			{
				this.Shield = new AfterShield(DataModifier.GetPlayerShieldHealth(GameData.GetData), DataModifier.GetPlayerShieldRegen(GameData.GetData), DataModifier.GetPlayerMinimumShield(GameData.GetData));
			}
			else if (shieldType == ShieldTypeEnum.PerfectShield)
			{
				this.Shield = new PerfectedShieldSystem(DataModifier.GetPlayerShieldHealth(GameData.GetData), DataModifier.GetPlayerShieldRegen(GameData.GetData), DataModifier.GetPlayerMinimumShield(GameData.GetData));
			}
			else if (shieldType == ShieldTypeEnum.ExplosiveShield)
			{
				this.Shield = new ExplosiveShieldSystem(DataModifier.GetPlayerShieldHealth(GameData.GetData), DataModifier.GetPlayerShieldRegen(GameData.GetData), DataModifier.GetPlayerMinimumShield(GameData.GetData));
			}
			else
			{
				this.Shield = new ShieldSystem(DataModifier.GetPlayerShieldHealth(GameData.GetData), DataModifier.GetPlayerShieldRegen(GameData.GetData), DataModifier.GetPlayerMinimumShield(GameData.GetData));
			}

			this.Shield.Model = shieldModel;
			this.Shield.Owner = this;

			// Star particle system whose service index is kept for the break and level-up flare
			// sparks.
			ParticleSystem2 starParticle = new ParticleSystem2
				(
					content,
					new ParticleSettings2("star", 600)
					{
						Duration = TimeSpan.FromSeconds(0.6),
						BlendState = BlendState.Additive,
						MaxEndSize = 50,
						MaxStartSize = 50
					}

				);

			this.starParticleIndex = ((IParticle2DService)Z.Services.GetService(typeof(IParticle2DService))).AddParticleSystem(starParticle);


			this.starParticleIndex = StupidLinker.ParticleService.AddParticleSystem(starParticle);

			// Every volume after the ambient loop is scaled by 0.65, e.g. the hit sound plays at
			// 0.25 * 0.65 = 0.1625.
			this.Sounds.Add(new SoundConnector(SoundOccurence.Ambient, "gas_stove_01", true));
			this.Sounds.Add(new SoundConnector(SoundOccurence.Hit, "hit", false, 0.25f * 0.65f));
			this.Sounds.Add(new SoundConnector(SoundOccurence.HitShield, "shield", false, 0.25f * 0.65f));
			this.Sounds.Add(new SoundConnector(SoundOccurence.LevelUp, "levelup", false, 0.8f * 0.65f));
			this.Sounds.Add(new SoundConnector(SoundOccurence.SecondaryAttack, this.secondaryWeapon.Sound, false, this.secondaryWeapon.SoundVolume * 0.65f));
			this.Sounds.Add(new SoundConnector(SoundOccurence.CollectStar, "star", false, 0.7f * 0.65f));
			this.Sounds.Add(new SoundConnector(SoundOccurence.CollectStar2, "star2", false, 0.55f * 0.65f));
			this.Sounds.Add(new SoundConnector(SoundOccurence.CollectStar3, "star3", false, 0.55f * 0.65f));
			this.Sounds.Add(new SoundConnector(SoundOccurence.CollectLife, "lifegain", false, 0.6f * 0.65f));
			this.Sounds.Add(new SoundConnector(SoundOccurence.ShieldDown, "Shielddown", false, 1.6f * 0.65f));
			this.Sounds.Add(new SoundConnector(SoundOccurence.ShieldUp, "Shieldup", false, 1.6f * 0.65f));

			this.CollisionBody.CollisionSkin = this.CreateCollisionSkin();

		}

		/// <summary>
		/// Hit sphere of radius 6 centred on the body, much smaller than the body Radius of 21.
		/// ResetKilled sets the first skin part back to radius 6, so that part must stay a Sphere.
		/// </summary>
		public override CollisionSkin CreateCollisionSkin()
		{
			return new CollisionSkin(new Sphere(Vector3.Zero, 6));
		}

		/// <summary>
		/// Needs PerkSystem assigned first, because the constructor never sets it.
		/// RetributionShield creates an EnergyWeapon that fires 30 bullets spread over a full
		/// circle. ExplosiveShield2 enlarges the explosive shield's EMP, e.g. Value2 0.4 multiplies
		/// duration by 1.4 and radius by 1 + 0.4 / 4 = 1.1.
		/// </summary>
		public void LoadContent(ContentManager content)
		{
			Perk one = PerkSystem.GetPerk(PerkTypeEnum.RetributionShield);

			if (one != null)
			{
				BulletData data = new BulletData(1000, "powershot1", flashDuration, 14, new SpeedData(700, 1, 1, 1));
				data.Types = BulletTypes.RandomRotateIcon | BulletTypes.AddWorldSpeed | BulletTypes.PowerShot;

				this.enrageGun = new EnergyWeapon(
					1,
					1,
					0.02f,
						content,
						"weakshot",
						this,
						data)
				{
					BulletCount = 30,
					AngleSpread = MathHelper.TwoPi,
					FiringMode = FiringMode.front,
					NormalSpeed = new SpeedData(700, 1, 1, 1),
					Separation = 0,
					AdditiveBlend = true
				};
			}

			one = PerkSystem.GetPerk(PerkTypeEnum.ExplosiveShield2);

			if (one != null)
			{
				(this.Shield as ExplosiveShieldSystem).EmpDuration *= (1f + one.Value2);
				(this.Shield as ExplosiveShieldSystem).EmpRadius *= (1f + (one.Value2 / 4));
			}
		}

		/// <summary>
		/// Besides overloading the shield, this marks the stage as cleared, so
		/// ShieldOverLoadedByHit reports false from then on.
		/// </summary>
		public virtual void Overload(bool deplete, float duration)
		{
			this.Shield.Overload(deplete, duration);
			this.stageCleared = true;
		}

		/// <summary>
		/// Picks damage effects by remaining health fraction, worst first. Below 25% gives big
		/// smoke at a 0.005 interval plus flames, below 40% big smoke at 0.01, below 60% light
		/// smoke, and 60% or more nothing. E.g. 30 of 100 HP is 0.3 and takes the second branch.
		/// </summary>
		protected override void HealthEffects(ZGameTime zTime)
		{
			float hpProsentage = HitPoints / MaxHitPoints;

			if (hpProsentage < 0.25f)
			{
				this.smokeParticleInterval = 0.005f;
				this.CreateBigSmoke(zTime);
				this.CreateFlames(zTime);
			}
			else if (hpProsentage < 0.4f)
			{
				this.smokeParticleInterval = 0.01f;
				this.CreateBigSmoke(zTime);
			}
			else if (hpProsentage < 0.6f)
			{
				this.CreateSmoke(zTime);
			}
		}

		#region InflictDamage

		/// <summary>
		/// hitSoundTransition counts time since the last throttle reset, and hitSoundPlayed blocks
		/// further hit sounds until Update clears it. arcadeCollDamage pools small hits and drains
		/// in Update.
		/// </summary>
		private float hitSoundTransition = 0;
		private const float hitSoundPlayInterval = 0.01f;
		private bool hitSoundPlayed = false;
		private float arcadeCollDamage = 0;

		/// <summary>
		/// While no hit sound is pending, hits below 5 are pooled. While the pool stays under 5
		/// they at most play a quiet sound and return without damage. Once the pool reaches 5 it is
		/// applied as one hit and emptied, e.g. hits of 2, 2, 2 pool to 2, 4, then 6, and the third
		/// applies 6. While a hit sound is pending, small hits skip the pool and go straight to the
		/// shield.
		/// </summary>
		public override void InflictDamage(float damageValue, Vector3 contactPosition)
		{
			// The shield state before this hit decides below whether only the shield bubble
			// flashes or the hull takes damage.
			bool preShieldDown = ShieldDown;

			if (!this.hitSoundPlayed)
			{
				if (damageValue < 5.0f)
				{
					this.arcadeCollDamage += damageValue;

					if (this.arcadeCollDamage < 5.0f)
					{
						if (this.hitSoundTransition >= hitSoundPlayInterval)
						{
							if (ShieldDown)
							{
								this.Play2DSound(SoundOccurence.Hit, collisionHitVolume);
							}
							else
							{
								this.Play2DSound(SoundOccurence.HitShield, collisionHitVolume);
							}

							this.hitSoundTransition = 0;
							this.hitSoundPlayed = true;
						}

						return;
					}

					damageValue = this.arcadeCollDamage;
					this.arcadeCollDamage = 0;
				}

				if (!ShieldDown)
				{
					this.Play2DSound(SoundOccurence.HitShield);
				}
				else
				{
					this.Play2DSound(SoundOccurence.Hit);
				}

				this.hitSoundTransition = 0;
				this.hitSoundPlayed = true;
			}

			float actualDamage;

			// In arcade mode the shield's result only gates a fixed hull hit. Any leak-through
			// costs 100 bonus and 1 HP above 80 HP, otherwise 70 HP, e.g. 85 drops to 84 but 80
			// drops to 10.
			if (GameData.GetData.IsArcade())
			{
				actualDamage = Shield.ReduceDamage(damageValue);

				if (actualDamage > 0)
				{
					((IRaldevelStoryManagerService)Z.Services.GetService(typeof(IRaldevelStoryManagerService))).ReduceBonus(100);

					if (this.hitPoints > 80)
					{
						base.InflictDamage(1, contactPosition);
					}
					else
					{
						base.InflictDamage(70, contactPosition);
					}

					// Only a ship that survived the hit gets the 3-second shield overload.
					if (this.hitPoints > 0)
					{
						Shield.Overload(false, 3);
					}
					this.arcadeCollDamage = 0;

					if (!this.Killed)
					{
						ResultManager.GetData.StateOfGame.ArcadeHits++;
					}

					//Let's reset all the guns so that the player gets to feel the hit before he can shoot again.
					if (mainGun != null)
					{
						mainGun.BlasterLast = -0.5f;
					}

					if (rearGun != null)
					{
						rearGun.BlasterLast = -0.5f;
					}

					if (secondaryWeapon != null)
					{
						secondaryWeapon.BlasterLast = -0.5f;
					}
				}
			}
			else
			{
				actualDamage = Shield.ReduceDamage(damageValue);
			}

			// With the shield up, the shield model only flashes at a point 50 units from the ship
			// toward the contact, flattened onto the plane.
			if (!preShieldDown)
			{
				Vector3 distanceToContactPoint = CollisionBody.Coordinates.AlignToPlane(contactPosition) - CollisionBody.TangentPosition;
				distanceToContactPoint.Y = 0;
				distanceToContactPoint.Normalize();

				this.shieldModel.Hit(distanceToContactPoint * 50);
			}
			else
			{
				// Hull damage on this branch happens only outside arcade mode; in arcade the fixed
				// hull hit above has already been applied.
				IRaldevelStoryManagerService tempServ = (IRaldevelStoryManagerService)Z.Services.GetService(typeof(IRaldevelStoryManagerService));

				if (!GameData.GetData.IsArcade())
				{
					// A ready Preparation1 perk multiplies the damage by its Value2. Every hull
					// hit on this path calls Used on the perk, whether or not it was ready.
					Perk preparationPerk = PerkSystem.GetPerk(PerkTypeEnum.Preparation1);

					if (preparationPerk != null)
					{
						if ((preparationPerk as Preparation1Perk).Ready)
						{
							actualDamage = preparationPerk.Value2 * actualDamage;
						}

						(preparationPerk as Preparation1Perk).Used();
					}

					// Unless Ignoration is held, bonus drops by the damage as a fraction of max HP
					// times 8, or times 4 when Resilient, e.g. 25 damage at 100 max costs 2, or 1.
					if (PerkSystem.GetPerk(PerkTypeEnum.Ignoration) == null)
					{
						if (this.PerkSystem.Resilient)
						{
							tempServ.ReduceBonus((actualDamage / MaxHitPoints) * 4);
						}
						else
						{
							tempServ.ReduceBonus((actualDamage / MaxHitPoints) * 8);
						}
					}

					this.hitpointFloatText.ResetTimer(2);

					base.InflictDamage(actualDamage, contactPosition);
				}
			}
		}
		#endregion

		/// <summary>
		/// Restarts a floating text 75 units up in level space, drifting upward, in red, and plays
		/// the shield-down sound. The two popups below differ only in text, colour and sound.
		/// </summary>
		private void PopupShieldDownText()
		{
			ILevelService levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
			ScoreFloatingText newFloat = StupidItemHolder.GetScoreFloating();
			newFloat.Restart(this.Position + levelService.Coordinates.RotateToWorld(new Vector3(0, 75, 0)),
				new Vector2(0.4f), this.shieldDownText, 6, 2, true);
			newFloat.Speed = levelService.Coordinates.RotateToWorld(new Vector3(0.0f, 75.0f, 0.0f));
			newFloat.StartAlpha = 1.5f;
			newFloat.Color = Color.Red;
			StupidLinker.ParticleService.AddParticle(newFloat);

			this.Play2DSound(SoundOccurence.ShieldDown);
		}

		private void PopupShieldUpText()
		{
			ILevelService levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
			ScoreFloatingText newFloat = StupidItemHolder.GetScoreFloating();
			newFloat.Restart(this.Position + levelService.Coordinates.RotateToWorld(new Vector3(0, 75, 0)),
				new Vector2(0.4f), this.shieldUpText, 6, 2, true);
			newFloat.Speed = levelService.Coordinates.RotateToWorld(new Vector3(0.0f, 75.0f, 0.0f));
			newFloat.StartAlpha = 1.5f;
			newFloat.Color = Color.Cyan;
			StupidLinker.ParticleService.AddParticle(newFloat);

			this.Play2DSound(SoundOccurence.ShieldUp);
		}

		/// <summary>
		/// Same popup as the shield texts, but with caller-supplied text in cyan and the life-gain
		/// sound.
		/// </summary>
		public void ShieldBonusPopupText(string text)
		{
			ILevelService levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
			ScoreFloatingText newFloat = StupidItemHolder.GetScoreFloating();
			newFloat.Restart(this.Position + levelService.Coordinates.RotateToWorld(new Vector3(0, 75, 0)), new Vector2(0.4f),
				text, 6, 2, true);
			newFloat.Speed = levelService.Coordinates.RotateToWorld(new Vector3(0.0f, 75.0f, 0.0f));
			newFloat.StartAlpha = 1.5f;
			newFloat.Color = Color.Cyan;
			StupidLinker.ParticleService.AddParticle(newFloat);

			this.Play2DSound(SoundOccurence.CollectLife);
		}

		private readonly string shieldDownText = "Shield Down";
		private readonly string shieldUpText = "Shield Up";

		/// <summary>
		/// Order matters: shield state is sampled before Shield.Update so a shield that comes back
		/// this frame is seen going from down to up. The down transition instead compares against
		/// the value stored at the end of the previous Update. Base Update runs last and its result
		/// is returned.
		/// </summary>
		public override bool Update(ZGameTime zTime)
		{
			// Creates the glow and health text that UpdateSlaveParticles, called just below,
			// writes to.
			if (this.State == Raldevel.Units.ShipState.NotLoaded)
			{
				if (!this.InMenu)
				{
					this.CreateSlaveParticles();
				}
			}
			else if (this.hpChanged && !this.InMenu)
			{
				// Health colour ramps from green to red: red is 2 - 2p clamped to 0..1 and green
				// is 2p, e.g. 75% gives red 0.5 and green 1.5, which the Color constructor clamps
				// to 1; 25% gives red 1 and green 0.5.
				float hpProsentage = hitPoints / MaxHitPoints;
				this.hitpointFloatText.ChangeText(ZLib.HitPointText(hpProsentage));
				this.hitpointFloatText.Color = new Color(ZMath.KeepInsideBounds(2 - (hpProsentage * 2), 0, 1), hpProsentage * 2, 0);
				this.hpChanged = false;
			}

			if (!this.InMenu)
			{
				this.UpdateSlaveParticles(zTime);
			}
			// Once the interval has passed since the last reset, another hit sound is allowed.
			this.hitSoundTransition += zTime.F;

			if (this.hitSoundTransition >= hitSoundPlayInterval)
			{
				this.hitSoundTransition = 0;
				this.hitSoundPlayed = false;
			}
			// Pooled small-hit damage drains at 0.5 per second and never goes below zero, e.g. a
			// pool of 4 empties after 8 seconds without hits.
			this.arcadeCollDamage = Math.Max(arcadeCollDamage - 0.5f * zTime.F, 0);

			bool shieldDown = this.ShieldDown;

			if (!this.Killed)
			{
				this.Shield.Update(zTime);
			}

			// Down transition: the shield was up at the end of the last Update and is down now.
			if (!this.shieldWasDownLastUpdate && this.ShieldDown)
			{
				this.PopupShieldDownText();
			}

			// Up transition: the shield was down before Shield.Update this frame and is up after
			// it.
			if (shieldDown && !this.ShieldDown)
			{
				this.PopupShieldUpText();
			}

			this.shieldModel.Update(zTime, this.Body.Position, this.CollisionBody.Orientation);

			if (!this.Killed)
			{
				this.CreateBreakFlares(zTime);
				this.PerkSystem.Update(zTime, this);

				if (this.rearGun != null)
				{
					this.rearGun.Update(zTime);
				}
				secondaryWeapon.Update(zTime);

				// A looping main-gun sound is fetched only while the ship is NotLoaded. After that
				// it is muted, or set to the gun volume times the global volume times
				// flashDuration while shooting.
				if (mainGun != null && mainGun.LoopSound && !InMenu)
				{
					switch (state)
					{
						case Raldevel.Units.ShipState.NotLoaded:
							weaponSound = Play3DSound(SoundOccurence.Attack);
							break;
					}

					if (weaponSound != null)
					{
						if (Shooting && !Killed)
						{
							weaponSound.Volume = mainGun.SoundVolume * GlobalSettings.GetSettings.SoundVolume * flashDuration;
						}
						else
						{
							weaponSound.Volume = 0;
						}
					}
				}
			}

			this.shieldWasDownLastUpdate = this.ShieldDown;

			// In arcade mode each star-sound tier unlocks again once its timer passes the
			// interval, so PlayStarSound plays each tier at most once per interval.
			if (GameData.GetData.IsArcade())
			{
				for (int b = 0; b < this.lastBonus.Length; b++)
				{
					this.lastBonus[b] += zTime.F;

					if (this.lastBonus[b] > 0.084033616f)
					{
						this.bonusSoundPlayed[b] = false;
					}
				}
			}
			return base.Update(zTime);
		}

		/// <summary>
		/// Timers and played flags for the three star-sound tiers of PlayStarSound: index 0 below
		/// 500, 1 from 500, 2 from 2500.
		/// </summary>
		private float[] lastBonus = new float[3];
		private bool[] bonusSoundPlayed = new bool[3];
		/// <summary>
		/// Accumulator for CreateBreakFlares; each spark spawned subtracts breakParticleInterval.
		/// </summary>
		private float breakParticleTime = 0.0f;
		private const float breakParticleInterval = 0.033333335f;

		/// <summary>
		/// Glow colour shows the weapon setup: blue for a main gun with no rear gun, green for
		/// front firing, orange otherwise. While the secondary weapon fires, each ammo change shows
		/// the per-shot ammo, and at zero ammo 'Out of ammo!' repeats at most once per second. The
		/// health text sits 50 units toward positive X when the ship's tangent X is negative, and
		/// 70 units toward negative X otherwise.
		/// </summary>
		private void UpdateSlaveParticles(ZGameTime zTime)
		{
			if (this.State == Raldevel.Units.ShipState.Normal)
			{
				if (mainGun != null && rearGun == null)
				{
					this.glowParticle.Color = new Color(0, 0, 200);
				}
				else if (this.FiringMode == FiringMode.front)
				{
					this.glowParticle.Color = new Color(0, 255, 0);
				}
				else
				{
					this.glowParticle.Color = new Color(255, 165, 0);
				}

				this.glowParticle.Position = this.Position;

				// The ammo fraction sets the message colour; the secondary weapon must be a
				// SecondaryWeapon for this cast.
				float ammoProsentage = (float)(secondaryWeapon as SecondaryWeapon).CurrentAmmo / (float)(secondaryWeapon as SecondaryWeapon).MaxAmmo;
				if (this.secondaryWeapon.CurrentlyShooting)
				{
					if (this.lastAmmo != (this.secondaryWeapon as SecondaryWeapon).CurrentAmmo)
					{
						CreateRocketMessage(ammoProsentage, (this.secondaryWeapon as SecondaryWeapon).CurrentAmmoPerShots.ToString());
						lastRocketWarningTime = zTime.TotalF;
					}
					else if (this.lastAmmo == 0 && zTime.TotalF - 1 > this.lastRocketWarningTime)
					{
						CreateRocketMessage(ammoProsentage, "Out of ammo!");
						lastRocketWarningTime = zTime.TotalF;
					}

					this.lastAmmo = (this.secondaryWeapon as SecondaryWeapon).CurrentAmmo;
				}

			}
			else if (this.glowParticle != null && this.Killed)
			{
				this.glowParticle.HasExpired = true;
				this.glowParticle = null;
			}

			if (CollisionBody.TangentPosition.X < 0)
			{
				this.hitpointFloatText.Position = Position + CollisionBody.Coordinates.RotateToWorld(new Vector3(50, 0, 0));
			}
			else
			{
				this.hitpointFloatText.Position = Position + CollisionBody.Coordinates.RotateToWorld(new Vector3(-70, 0, 0));
			}
		}

		private int lastAmmo = 0;
		private float lastRocketWarningTime = 0;

		/// <summary>
		/// Shows nothing while current ammo is 9999 or more. The colour uses the same green-to-red
		/// ramp as the health text, e.g. half ammo gives red 1 and green 1.
		/// </summary>
		private void CreateRocketMessage(float ammo, string text)
		{
			if ((secondaryWeapon as SecondaryWeapon).CurrentAmmo >= 9999)
			{
				return;
			}

			ILevelService levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
			ScoreFloatingText newFloat = StupidItemHolder.GetScoreFloating();
			newFloat.Restart(this.Position + levelService.Coordinates.RotateToWorld(new Vector3(0, 20, -20)), new Vector2(0.25f),
				text, 6, 1, true);
			newFloat.Speed = levelService.Coordinates.RotateToWorld(new Vector3(0.0f, 0.0f, -100.0f));
			newFloat.StartAlpha = 1.4f;
			newFloat.Color = new Color(ZMath.KeepInsideBounds(2 - (ammo * 2), 0, 1), ammo * 2, 0);
			StupidLinker.ParticleService.AddParticle(newFloat);
		}

		private static readonly Vector2 glowOffset = new Vector2(64);
		/// <summary>
		/// Both particles are handed to the particle service and kept in fields for per-frame
		/// updates; the health text starts at 100%.
		/// </summary>
		private void CreateSlaveParticles()
		{
			this.glowParticle = new DumbParticleSequence(this.Position, ParticleType.Important, new Vector2(this.GlowScale * 0.5f), this.GlowTexture, 99999.0f, 10, 0.5f,
				PlayerShip.glowOffset)
			{
				Color = Color.DarkGreen,
				Alpha = 1.0f
			};

			StupidLinker.ParticleService.AddParticle(glowParticle);

			this.hitpointFloatText = new DumbFloatingText(this.Position,
				new Vector2(0.5f), "100%", 6, 0)
			{
				StartAlpha = 1.5f
			};

			StupidLinker.ParticleService.AddParticle(this.hitpointFloatText);
		}

		public float GlowScale = 0.25f;

		public int GlowTexture = 2;

		/// <summary>
		/// Fills the main slot first; once a main gun exists, every later weapon replaces the rear
		/// gun. Unlike the constructor, this sets no Owner and registers no sounds.
		/// </summary>
		public void InsertWeapon(WeaponSystem weapon)
		{
			if (this.mainGun == null)
			{
				this.mainGun = weapon;
			}
			else
			{
				this.rearGun = weapon;
			}
		}

		public float ItemCollectSqrtR = 60000.0f;

		/// <summary>
		/// Main and rear guns fire only while Shooting, and sounds play only for shots that went
		/// off outside the menu. A looping main gun plays nothing here because Update drives its
		/// sound. The burst weapon fires while its Firing flag is set and switches itself off, with
		/// its timer reset to 0, after its first successful Shoot.
		/// </summary>
		public override void Shoot(DordeRel.Common.ZGameTime zTime)
		{
			if (this.Killed)
			{
				return;
			}

			if (this.Shooting)
			{
				if (mainGun != null && mainGun.Shoot(zTime, this.CollisionBody) && !this.mainGun.LoopSound && !InMenu)
				{
					this.Play2DSound(DordeRel.Audio.SoundOccurence.Attack);
				}

				if (this.rearGun != null && rearGun.Shoot(zTime, this.CollisionBody) && !InMenu)
				{
					this.Play2DSound(DordeRel.Audio.SoundOccurence.RearAttack);
				}
			}

			if (this.enrageGun != null && this.enrageGun.Firing)
			{
				if (enrageGun.Shoot(zTime, this.CollisionBody))
				{
					this.enrageGun.Firing = false;
					this.enrageGun.BlasterLast = 0;
				}
			}

			if (this.SecondaryFiring)
			{
				if (this.secondaryWeapon.Shoot(zTime, this.CollisionBody) && !InMenu)
				{
					this.Play2DSound(DordeRel.Audio.SoundOccurence.SecondaryAttack);
				}
			}
		}

		/// <summary>
		/// Carries damage across a ship swap: lost HP, lost shield and spent ammo are measured
		/// first and reapplied against the new maxima. E.g. 30 HP lost, new max 150: story mode
		/// leaves 120, while other non-arcade modes add 15% of max, min(150 - 30 + 22.5, 150) =
		/// 142.5, and award repair score. Arcade mode only shows the level-up popup and leaves
		/// HitPoints as they are.
		/// </summary>
		public void CopyParametersFrom(PlayerShip ship)
		{
			// A beam main gun is expired before it is replaced, but only while the first ship
			// index is below 8.
			BeamWeapon beam = mainGun as BeamWeapon;

			if (beam != null)
			{
				if (GameData.GetData.ShipIndex[0] < 8)
				{
					this.mainGun.Expired();
				}
			}

			float hpDifference = MaxHitPoints - HitPoints;
			float shieldDifference = Shield.MaxValue - Shield.Value;

			int ammoDifference = (secondaryWeapon as SecondaryWeapon).MaxAmmo - (secondaryWeapon as SecondaryWeapon).CurrentAmmo;

			MaxHitPoints = ship.MaxHitPoints;

			if (GameData.GetData.IsArcade())
			{
				this.PopupLevelUp(3);
			}
			else if (GameData.GetData.GameMode == GameModeEnum.StoryMode)
			{
				Shield.Overload(false, 1.5f);
				this.HitPoints = Math.Min(MaxHitPoints - hpDifference, MaxHitPoints);

				if (GameData.GetData.ShipIndex[0] < 8)
				{
					GameData.GetData.NewMainWeapons = true;
					GameData.GetData.NewRearWeapons = true;
				}
			}
			else
			{
				Shield.Overload(false, 1.5f);
				this.LevelUpScore(hpDifference);
				this.HitPoints = Math.Min(MaxHitPoints - hpDifference + ((MaxHitPoints / 100.0f) * 15), MaxHitPoints);
			}

			// Weapons, thrusters, model, mass and sounds are taken from the new ship, and the main
			// and rear guns are given this ship's Id as owner.
			shipType = ship.shipType;
			Shield.MaxValue = ship.Shield.MaxValue;
			// The shield keeps the same missing amount, e.g. 20 missing of an old max of 80 gives
			// 100 of a new max of 120.
			Shield.Value = Shield.MaxValue - shieldDifference;
			model = ship.model;
			mainGun = ship.mainGun;
			rearGun = ship.rearGun;

			if (mainGun != null)
			{
				mainGun.Owner = this.Id;
			}

			if (rearGun != null)
			{
				rearGun.Owner = Id;
			}
			thrusters = ship.thrusters;
			secondaryWeapon = ship.secondaryWeapon;

			(secondaryWeapon as SecondaryWeapon).CurrentAmmo = (secondaryWeapon as SecondaryWeapon).MaxAmmo - ammoDifference;

			CollisionBody.Mass = ship.CollisionBody.Mass;
			Sounds = ship.Sounds;
		}

		/// <summary>
		/// Called after MaxHitPoints has been set to the new value, so the loss is measured against
		/// the new maximum. The multiplier is 15 minus the percent lost, e.g. 5% lost gives 10, and
		/// the score scales it by the first ship index and RepairBonusMultiplier. A positive
		/// multiplier adds repair bonus and score and picks font 3, or font 4 when nothing was
		/// lost; zero or below awards nothing and picks font 2.
		/// </summary>
		private void LevelUpScore(float lostHealth)
		{
			float multiplier = (15 - ((lostHealth / MaxHitPoints) * 100));
			int add = (int)(multiplier * (GameData.GetData.ShipIndex[0]) * DataModifier.RepairBonusMultiplier);

			IRaldevelStoryManagerService bonus = (IRaldevelStoryManagerService)Z.Services.GetService(typeof(IRaldevelStoryManagerService));
			int font;

			if (multiplier > 0)
			{
				GameData.GetData.AddRepairBonus(multiplier);

				if (multiplier < 14.9999f)
				{
					font = 3;
				}
				else
				{
					font = 4;
				}

				bonus.TotalScore += add;
				bonus.RepairScore += add;
			}
			else
			{
				font = 2;
			}

			this.PopupLevelUp(font);
		}

		/// <summary>
		/// Shows the score with a leading plus sign, e.g. 250 becomes '+250', rising from above the
		/// ship.
		/// </summary>
		public void PopupLifeBonusScore(long score)
		{
			ScoreFloatingText newFloat = StupidItemHolder.GetScoreFloating();
			ILevelService levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
			newFloat.Restart(this.Position + levelService.Coordinates.RotateToWorld(new Vector3(0, 75, 0)), new Vector2(0.55f),
				'+' + score.ToString(), 4, 2, true);
			newFloat.Speed = levelService.Coordinates.RotateToWorld(new Vector3(0.0f, 75.0f, 0.0f));
			newFloat.StartAlpha = 1.5f;
			StupidLinker.ParticleService.AddParticle(newFloat);
		}

		private void PopupLevelUp(int font)
		{


			ScoreFloatingText newFloat = StupidItemHolder.GetScoreFloating();
			ILevelService levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
			newFloat.Restart(this.Position + levelService.Coordinates.RotateToWorld(new Vector3(0, 75, 0)), new Vector2(0.55f),
				"Level up!", font, 2, true);
			newFloat.Speed = levelService.Coordinates.RotateToWorld(new Vector3(0.0f, 75.0f, 0.0f));
			newFloat.StartAlpha = 1.5f;
			StupidLinker.ParticleService.AddParticle(newFloat);

		}

		/// <summary>
		/// Runs only while the story manager's ExplosionMultiplier exceeds 5. The accumulator gains
		/// frame time and spawns at most one spark per call, then subtracts the interval; e.g. at
		/// about 0.0167 per frame it spawns on every other frame. Each spark flies outward at 100,
		/// plus the level progress speed, plus 200 backward.
		/// </summary>
		protected void CreateBreakFlares(ZGameTime zTime)
		{
			IRaldevelStoryManagerService sm = (IRaldevelStoryManagerService)Z.Services.GetService(typeof(IRaldevelStoryManagerService));

			if (sm != null)
			{
				if (sm.ExplosionMultiplier > 5.00001f)
				{
					this.breakParticleTime += zTime.F;

					if (this.breakParticleTime > 0)
					{
						Vector3 randomNormal = ZRnd.G.NextNormalVector();
						ParticleStruct partyStruct = new ParticleStruct(Position + (randomNormal * 10), (randomNormal * 100) + StupidLinker.LevelService.CurrentProgressSpeed + ((-StupidLinker.LevelService.Coordinates.Forward) * 200), Color.White, new Color(1.0f, 0.7f, 0.4f), new Vector2(ZRnd.G.NextFloatBetween(0.3f, 0.6f), 0.25f), ZRnd.G.NextAngle(), 1, 1, this.starParticleIndex);

						StupidLinker.ParticleService.AddSpecialParticle(ref partyStruct);

						this.breakParticleTime -= PlayerShip.breakParticleInterval;
					}
				}
			}
		}

		/// <summary>
		/// Plays the level-up sound and bursts 150 gold sparks outward at 100 plus the level's
		/// progress speed.
		/// </summary>
		public void CreateLevelUpFlare()
		{
			this.Play2DSound(SoundOccurence.LevelUp);
			Vector3 levelSpeed = StupidLinker.LevelService.CurrentProgressSpeed;

			for (int i = 0; i < 150; i++)
			{
				Vector3 randomNormal = ZRnd.G.NextNormalVector();
				ParticleStruct partyStruct = new ParticleStruct(Position + (randomNormal * 10), (randomNormal * 100) + levelSpeed, Color.Gold, new Color(1.0f, 0.7f, 0.4f), new Vector2(0.95f, 0.4f), ZRnd.G.NextAngle(), ZRnd.G.NextFloatBetween(0.75f, 1f), 1, this.starParticleIndex);

				StupidLinker.ParticleService.AddSpecialParticle(ref partyStruct);
			}
		}

		/// <summary>
		/// Negative values play the life sound with no throttle. Other values pick a tier (2500 and
		/// up, 500 and up, below 500), and each tier plays at most once until Update clears its
		/// flag, which happens only in arcade mode. The lowest tier sets its flag even for 0, which
		/// plays nothing, and 100 and up is louder than 1 to 99.
		/// </summary>
		public void PlayStarSound(int value)
		{
			if (value < 0)
			{
				this.Play2DSound(SoundOccurence.CollectLife, 0.65f);
			}
			else if (value >= 2500)
			{
				if (bonusSoundPlayed[2])
				{
					return;
				}

				this.Play2DSound(SoundOccurence.CollectStar3, 0.3f);
				this.bonusSoundPlayed[2] = true;
				this.lastBonus[2] = 0;
			}
			else if (value >= 500)
			{
				if (bonusSoundPlayed[1])
				{
					return;
				}

				this.Play2DSound(SoundOccurence.CollectStar2, 0.3f);
				this.bonusSoundPlayed[1] = true;
				this.lastBonus[1] = 0;
			}
			else
			{
				if (bonusSoundPlayed[0])
				{
					return;
				}

				this.bonusSoundPlayed[0] = true;
				this.lastBonus[0] = 0;

				if (value >= 100)
				{
					this.Play2DSound(SoundOccurence.CollectStar, 0.25f);
				}
				else if (value > 0)
				{
					this.Play2DSound(SoundOccurence.CollectStar, 0.15f);
				}
			}
		}

		/// <summary>
		/// Returns the ship to a hidden NotLoaded state with a fresh explosion and thrusters, so a
		/// later non-menu Update recreates the glow and health text. Hit points and shield are left
		/// as they are.
		/// </summary>
		public void ResetKilled()
		{
			this.ExpiredInManager = false;
			this.smokedFor = 0;
			this.KilledInManager = false;
			this.Visible = false;
			this.Explosion = new MultiTargetExplosion(150.0f, 500.0f);
			this.State = Raldevel.Units.ShipState.NotLoaded;
			this.thrusters = PlayerThruster.GeneratePlayerEngine(shipType);
			this.killRegistered = false;
			(this.CollisionBody.CollisionSkin.SkinParts[0] as Sphere).Radius = 6;
		}

		#region Power ups

		/// <summary>
		/// Until the health text exists, reports 100% in spring green; after that it mirrors the
		/// text's current string and colour.
		/// </summary>
		public void HealthValues(out string text, out Color color)
		{
			if (this.hitpointFloatText == null)
			{
				text = "100%";
				color = Color.SpringGreen;

			}
			else
			{
				text = this.hitpointFloatText.Text;
				color = this.hitpointFloatText.Color;
			}
		}


		public NFysics.IAccelModel OldAccelModel;

		#endregion

		private DumbParticleSequence glowParticle = null;
		private DumbFloatingText hitpointFloatText = null;

		public bool ExpiredInManager;
		public bool KilledInManager;

		private ShieldModel shieldModel;

		public WeaponSystem rearGun;
		public WeaponSystem secondaryWeapon;
		public string shipType;

		/// <summary>
		/// Looping main-gun sound instance, fetched while NotLoaded and re-volumed in Update.
		/// </summary>
		private SoundEffectInstance weaponSound;

		public PerkSystem PerkSystem;
		public bool SecondaryFiring;

		public bool InMenu;

		/// <summary>
		/// Shield-down state at the end of the previous Update, used to detect the down transition.
		/// </summary>
		private bool shieldWasDownLastUpdate = false;

		/// <summary>
		/// Starts true so the first loaded Update writes the health text.
		/// </summary>
		private bool hpChanged = true;
		private int starParticleIndex;

		public EnergyWeapon enrageGun;
		private bool stageCleared;
		protected const float secondaryVolume = 0.1f;
		protected const float collisionHitVolume = 0.18f;
		protected const float hitVolume = 0.25f;
		private const float itemSoundInterval = 0.084033616f;
	}
}
