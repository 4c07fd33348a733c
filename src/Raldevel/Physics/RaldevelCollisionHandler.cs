/*
 * Routes every physics contact, beam hit and bonus pickup to damage, crash physics, pushback
 * forces, particles and arcade scoring. CollisionDetected first maps boss parts to their owners
 * and drops contacts between an object and its owner. It then sends the pair to an explosion,
 * ship-ship, projectile or scenery branch, and every damage path ends in CrashShip. Service
 * references are null until Initialize runs, so collisions must not arrive before it. Update
 * stores the frame time that beam damage uses. It also plays one sound built from the missile
 * cancels GiveRocketScore gathered during the frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Player;
using Raldevel.Player.Perks;
using Raldevel.Result;
using Raldevel.Story;
using Raldevel.Units;
using Raldevel.Units.Others;
using Raldevel.Weapons;
using Microsoft.Xna.Framework.Graphics;
using NFysics.Collisions;
using NFysics;
using Raldevel.Weapons.BulletObjects;
using Raldevel.Common;
using NFysics.Common;
using NFysics.Bodies.Acceleration_models;
using Raldevel.Units.EnemyShips;
using Raldevel.Units.EnemyBase;
using NFysics.Bodies;


namespace Raldevel.Physics
{
    /// <summary>
    /// Registers itself as IRaldevelCollisionHandler in the constructor, so the service can be
    /// looked up before Initialize has resolved the services it depends on.
    /// </summary>
    public class RaldevelCollisionHandler : ZComponent, ICollisionHandler, IRaldevelCollisionHandler
    {
        private IParticle2DService particleService;
        private ILevelService levelService;
        private IRaldevelStoryManagerService storyService;
        private IRaldevelPlayerService playerService;
        protected ISoundService soundService;
        /// <summary>
        /// Frame length saved by Update, used to turn beam DamageValue into damage per frame.
        /// </summary>
        private float lastUpdateElapsed = 0;

        private const float sceneryCollisionMultiplier = 150;
        private const float shipCollisionMultiplier = 100;

        /// <summary>
        /// Loudness gathered from missile cancels this frame; Update plays one sound from it and
        /// resets it to zero.
        /// </summary>
        private float rocketSound = 0;
        /// <summary>
        /// Level-relative position of the latest cancelled missile, used by Update for the sound's
        /// volume and pan.
        /// </summary>
        private Vector3 planePos;
        private const int crashModelCount = 100;
        private int crashModelIndex = 0;
        /// <summary>
        /// A fixed pool of crash models handed out in turn by GetCrashModel, so crashes never
        /// allocate a new model.
        /// </summary>
        protected ShipCrashAccelModel[] crashAccelModels = new ShipCrashAccelModel[crashModelCount];
        private int rocketCancelSound;
        private string rocketCancelSoundName = "star2";
        public RaldevelCollisionHandler()
        {
            Z.Services.AddService(typeof(IRaldevelCollisionHandler), this);
            for( int f= 0;f<crashAccelModels.Length;f++)
                crashAccelModels[f]=new ShipCrashAccelModel();
        }

        /// <summary>
        /// Hands out the pool in a ring: after index 99 the counter wraps, so the 101st crash
        /// reuses the first model.
        /// </summary>
        private ShipCrashAccelModel GetCrashModel()
        {
            if (crashModelIndex >= crashModelCount)
                crashModelIndex = 0;
            return crashAccelModels[crashModelIndex++];
        }        
        
        /// <summary>
        /// Boss parts that are not turrets are swapped for their Owner, so the owner takes the hit
        /// and a BaseTurret takes its own. A pair where either side owns the other is ignored, so
        /// shots never hit whoever fired them. The branch order matters: explosions come first,
        /// then ship against ship (checked before IDamaging), then projectiles, then scenery.
        /// </summary>
        public void CollisionDetected(object unitt1, object unitt2, Vector3 position, ZGameTime zTime)
        {
            ICollAligned unit1 = unitt1 as ICollAligned;

            EnemyShip boss1 = unitt1 as EnemyShip;
            if (boss1 != null)
                if (boss1.Owner != null)
                    if (!(boss1 is BaseTurret))
                        unit1 = boss1.Owner;

            ICollAligned unit2 = unitt2 as ICollAligned;
            EnemyShip boss2 = unitt2 as EnemyShip;
            if (boss2 != null)
                if (boss2.Owner != null)
                    if (!(boss2 is BaseTurret))
                        unit2 = boss2.Owner;

            if (unit1.Id == unit2.CollisionBody.Owner ||
                unit2.Id == unit1.CollisionBody.Owner)
                return;

            // An exploding object damages the other through its Explosion; the player's ship is
            // never hurt this way.
            if (unit1 is IExplodable && (unit1 as IExplodable).State == ShipState.Exploding && unit2 is IDamageable)
            {
                if (unit2 is PlayerShip)
                    return;

                (unit1 as IExplodable).Explosion.DamagingThis(unit2 as IDamageable, unit1 as IExplodable);

                // A missile driven below zero hit points by an Explosion-aligned object counts as
                // a cancelled missile and gives arcade score.
                if (unit1.Alignment == Alignment.Explosion 
                    && unit2 is Missile 
                    && (unit2 as IDamageable).HitPoints < 0)
                    GiveRocketScore((int)(unit2 as Missile).DamageValue, unit2.CollisionBody.Position);

                // Zero damage here only starts the crash of a ship whose hit points are already at
                // or below zero, at the midpoint of the two bodies.
                if (unit2 is Ship)
                    CrashShip(unit2 as Ship, 0f, ((unit1 as IExplodable).CollisionBody.Position + (unit2 as Ship).CollisionBody.Position) / 2);
            }
            else if (unit2 is IExplodable && ((unit2 as IExplodable).State == ShipState.Exploding) && unit1 is IDamageable)
            {
                if (unit1 is PlayerShip)
                    return;

                (unit2 as IExplodable).Explosion.DamagingThis(unit1 as IDamageable, unit2 as IExplodable);

                if (unit2.Alignment == Alignment.Explosion
                    && unit1 is Missile
                    && (unit1 as IDamageable).HitPoints < 0)
                    GiveRocketScore((int)(unit1 as Missile).DamageValue, unit1.CollisionBody.Position);

                if (unit1 is Ship)
                    CrashShip(unit1 as Ship, 0f, ((unit2 as IExplodable).CollisionBody.Position + (unit1 as Ship).CollisionBody.Position) / 2);
            }
            else
            {

                // Passes unit2 first; CollideShip treats both ships the same, so the argument
                // order does not change the result.
                if (unit1 is Ship && unit2 is Ship)
                    CollideShip(position, zTime, unit2, unit1);
                else if (unit1 is IDamaging && unit2 is IDamageable)
                    ProjectileHit((IDamageable)unit2, (IDamaging)unit1, position);
                else if (unit2 is IDamaging && unit1 is IDamageable)
                    ProjectileHit((IDamageable)unit1, (IDamaging)unit2, position);
                else if (unit1 is SceneryCollidable)
                    SceneryCollide(unit2, zTime, position);
                else if (unit2 is SceneryCollidable)
                    SceneryCollide(unit1, zTime, position);
            }
        }

        /// <summary>
        /// Arcade only. Points are crashModelCount (100) times the missile's damage, e.g. damage 3
        /// gives 300 before multipliers. Each cancel adds ExplosionMultiplier/8 to rocketSound, so
        /// at multiplier 4 two cancels in one frame add up to 1. The score text floats upward, and
        /// GiveScore files it as a cancel, not an item.
        /// </summary>
        private void GiveRocketScore(int damageValue, Vector3 position)
        {
            if (GameData.GetData.IsArcade())
            {
                int pointValue = crashModelCount * damageValue;
                planePos = levelService.Coordinates.AlignToPlane(position) - levelService.CurrentPosition;
                planePos = (planePos * rocketSound + planePos) / (rocketSound + 1f);
                rocketSound += storyService.ExplosionMultiplier / 8f;
                GiveScore(pointValue, position, true);
            }
        }

        /// <summary>
        /// BonusType -1 is the life star. It calls ResurrectShip for slots 0 and 1, then adds a
        /// hull life while below ArcadeMaxLives, or else pays a life bonus. The life bonus grows
        /// with ArcadeLifeBonusCount and goes straight to TotalScore and RepairScore. Other stars
        /// give 10 × BonusType points, halved when decayed: type 5 decayed gives 25 before
        /// multipliers.
        /// </summary>
        public void GiveBonus( PlayerShip playerShip, BonusStar bonusStar )
        {
            int bonusScore;
            if (bonusStar.BonusType == -1)
            {
                playerService.ResurrectShip(0,0.01f);
                playerService.ResurrectShip(1,0.01f);
                int lives = Math.Max( DataModifier.GetArcadeLives( playerShip.HitPoints ), 0 );
                if (lives < GameData.GetData.ArcadeMaxLives)
                {
                    DataModifier.AddArcadeLife(playerShip);

                    playerShip.ShieldBonusPopupText("+Hull");
                }
                else
                {
                    long pointValue = DataModifier.GetArcadeLifeBonus(GameData.GetData.ArcadeLifeBonusCount);
                    GameData.GetData.ArcadeLifeBonusCount++;

                    playerShip.PopupLifeBonusScore(pointValue);

                    storyService.TotalScore += pointValue;
                    storyService.RepairScore += pointValue;
                }
                // -1 is passed to PlayStarSound for the life star instead of a score.
                bonusScore = -1;

                IMedalManagerService medalService = (IMedalManagerService) Z.Services.GetService( typeof(IMedalManagerService) );
                medalService.ConvertCheck();
            }
            else
            {
                float multiplier = 1;
                if (bonusStar.Decayed)
                    multiplier = 0.5f;
                bonusScore = GiveScore((int)(10 * bonusStar.BonusType * multiplier), bonusStar.Position);
            }
            // The star expires in both branches, so it can only be picked up once.
            bonusStar.HasExpired = true;
            playerShip.PlayStarSound(bonusScore);
            
        }

        /// <summary>
        /// Damage is DamageValue × lastUpdateElapsed, so DamageValue is a rate: 30 over a 0.016 s
        /// frame deals 0.48. Pushback runs along the beam direction, using base 20000 adjusted by
        /// PlayerPushMultiply. It is skipped when the beam is shorter than 1 unit, which keeps
        /// Normalize away from a zero vector.
        /// </summary>
        public void BeamHit(CollisionBeam beam, ICollAligned obj, Vector3 hit)
        {
            Beam b = beam as Beam;
            if (b != null)
            {
                if (b.DamageValue > 0)
                {
                    float multiplier = 20000;
                    if (obj is IDamageable)
                    {
                        if (obj is PlayerShip)
                            b.HittingSomething = true;
                        IDamageable damageable = (IDamageable)obj;
                        float damageAmount = b.DamageValue * lastUpdateElapsed;
                        CrashShip((IDamageable)obj, damageAmount, (beam.Position + obj.CollisionBody.Position) / 2);
                        Vector3 dif = beam.EndPoint - beam.Position;
                        if (dif.LengthSquared() > 1)
                        {
                            multiplier = PlayerPushMultiply(multiplier,damageable);
                            dif.Normalize();
                            damageable.CollisionBody.AddForce(new Force(damageable.CollisionBody.Coordinates.RotateToPlane(dif * damageAmount * multiplier), 0.01f,true, "pushback", ForceStackType.Add));
                        }
                    }
                    CreateFire(hit);
                }
            }
            // The beam is always cut to stop half its width past the hit point, even when it deals
            // no damage.
            Vector3 dif2 = beam.EndPoint - beam.Position;
            dif2.Normalize();
            beam.EndPoint = hit + dif2 * beam.HalfWidth;            
        }

        /// <summary>
        /// Only the player's ship is changed: ×10 with the shield down, ×2.5 with it up. The beam
        /// base of 20000 becomes 200000 or 50000.
        /// </summary>
        private static float PlayerPushMultiply(float multiplier, IDamageable damageable)
        {
            if (damageable is PlayerShip)
            {
                if ((damageable as PlayerShip).ShieldDown)
                {
                    multiplier *= 10;
                }
                else
                {
                    multiplier *= 2.5f;
                }
            }
            return multiplier;
        }

        /// <summary>
        /// listHitList[f] holds the contact points for listHitted[f]. The nearest point to the beam
        /// start wins over all targets, skipping the beam's own Owner. With no candidate the beam
        /// is left as it is.
        /// </summary>
        public void BeamHit(CollisionBeam beam, List<ICollAligned> listHitted, List<List<Vector3>> listHitList)
        {
            Vector3 position = new Vector3();
            int resultIndex = -1;
            float totalDistance = float.MaxValue;
            for (int f = 0; f < listHitted.Count; f++)
            {
                if ((beam as Beam).Owner != listHitted[f].Id)
                {
                    float distance;
                    Vector3 pos = NMath.SelectClosest(beam.Position, listHitList[f], out distance);
                    if (distance < totalDistance)
                    {
                        position = pos;
                        resultIndex = f;
                        totalDistance = distance;
                    }
                }
            }
            if (resultIndex < 0)
                return;
            IDamageable dam = listHitted[resultIndex] as IDamageable;
            // A target that deals damage but cannot take it, such as a bullet, does not stop the
            // beam.
            if (dam == null && listHitted[resultIndex] is IDamaging)
                return;

            BeamHit(beam, listHitted[resultIndex], position);
            Vector3 dif2 = beam.EndPoint - beam.Position;
            dif2.Normalize();
            beam.EndPoint = position + dif2 * beam.HalfWidth;
        }

		/// <summary>
		/// A turret never collides with its own base.
		/// </summary>
		private void CollideShip(Vector3 position, ZGameTime zTime, ICollAligned unit2, ICollAligned unit1)
		{
			if (unit1 is BaseTurret && unit2 == (unit1 as BaseTurret).Owner)
				return;
			if (unit2 is BaseTurret && unit1 == (unit2 as BaseTurret).Owner)
				return;

			// Each ship takes 100 × frame time per frame of contact, e.g. 1.6 at 0.016 s, halved
			// to 0.8 for a player ship in RammingForm.
			if (unit1 is PlayerShip && (unit1 as PlayerShip).PerkSystem.RammingForm)
				CrashShip((Ship)unit1, shipCollisionMultiplier * zTime.F / 2, position);
			else
				CrashShip((Ship)unit1, shipCollisionMultiplier * zTime.F, position);

			if (unit2 is PlayerShip && (unit2 as PlayerShip).PerkSystem.RammingForm)
				CrashShip((Ship)unit2, shipCollisionMultiplier * zTime.F / 2, position);
			else
				CrashShip((Ship)unit2, shipCollisionMultiplier * zTime.F, position);

			CreateSparks(position, false);
		}

        /// <summary>
        /// Ignores targets that are already exploding. For the player's ship, perks change the
        /// bullet's own DamageValue before DamagingThis is called, so a reduction stays on that
        /// bullet. If DamagingThis returns zero or less, nothing else happens: no sparks, no push
        /// and no crash check.
        /// </summary>
        private void ProjectileHit(IDamageable damageable, IDamaging bullet, Vector3 position)
        {
            if (damageable is IExplodable && (damageable as IExplodable).State == ShipState.Exploding)
                return;
            bool overloaded = false;
            if (damageable is PlayerShip)
            {
                PlayerShip ps = damageable as PlayerShip;
                // An overloaded hit, with the shield down or in arcade with an overloaded shield,
                // later bursts 50 fast spark sets in place of one.
                overloaded = ps.ShieldDown || GameData.GetData.IsArcade() && ps.Shield.Overloaded;

				if (!ps.ShieldDown && ps.enrageGun != null)
					ps.enrageGun.Firing = true;

                if (bullet is EnergyBullet && !ps.ShieldDown)
                {
                    Perk perk = ps.PerkSystem.GetPerk(PerkTypeEnum.ShieldAbsorbtion);
                    // The absorption perk only works with the shield up and not overloaded, and
                    // only once its cooldown has run out. Using it starts the cooldown again. It
                    // removes the Value2 fraction of damage, so its default of 1.0 cancels the
                    // bullet fully.
                    if (perk != null && !ps.Shield.Overloaded && (perk as AbsorbtionPerk).Ready)
                    {
                        (perk as AbsorbtionPerk).Used();
                        bullet.DamageValue *= (1 - perk.Value2);
                    }

                    perk = ps.PerkSystem.GetPerk(PerkTypeEnum.EnergyShield);
                    if (perk != null)
                        bullet.DamageValue *= (1 - perk.Value);
                }
                else if (ps.ShieldDown)
                {
                    // With the shield down, BlastHull removes its Value fraction, e.g. 0.25 leaves
                    // 75% of the damage.
                    Perk perk = ps.PerkSystem.GetPerk(PerkTypeEnum.BlastHull);
                    if (perk != null)
                        bullet.DamageValue *= (1 - perk.Value);
                }
                Perk rammingFormPerk = ps.PerkSystem.GetPerk(PerkTypeEnum.RammingForm);
                EnergyBullet energyBullet = bullet as EnergyBullet;
                // RammingForm cuts energy bullets whose TimeUsed × MaxSpeed is still below 150 by
                // Value2.
                if (energyBullet != null && rammingFormPerk != null &&
                    energyBullet.TimeUsed * energyBullet.CollisionBody.MaxSpeed < sceneryCollisionMultiplier)
                    bullet.DamageValue *= (1 - rammingFormPerk.Value2);

                Perk perkPerfectLuck = ps.PerkSystem.GetPerk(PerkTypeEnum.PerfectLuck);
                // PerfectLuck cancels the hit outright when a random number in 0..1 is at most
                // Value.
                if (perkPerfectLuck != null && ZRnd.I.NextFloat()<=perkPerfectLuck.Value)
                    bullet.DamageValue = 0;
            }
            float damageAmount = bullet.DamagingThis(damageable);
            if (damageAmount <= 0)
                return;

            if (overloaded)
            {
                for (int f = 0; f < 50; f++)
                    CreateSparks(position, true);
            }
            else
            {
                CreateSparks(position, false);
                if (damageable is EnemyShip && bullet.Alignment == Alignment.InvulnerableFriendly)
                    (damageable as EnemyShip).PlayHitSound();
            }
            CreateFire(position);

            // Pushes the target along the bullet's velocity with base 1000 × PushbackMultiplier ×
            // damage. It is skipped for near-stationary bullets, which keeps Normalize away from a
            // zero vector.
            Vector3 dif = bullet.CollisionBody.SpeedVector;
            if (dif.LengthSquared() > 1)
            {
                float multiplier = 1000;
                multiplier = PlayerPushMultiply(multiplier, damageable);
                dif.Normalize();
                damageable.CollisionBody.AddForce(new Force(
                    damageable.CollisionBody.Coordinates.RotateToPlane(dif *
                    damageAmount * bullet.PushbackMultiplier * multiplier),0.01f, true, "pushback", ForceStackType.Add));
            }

            CrashShip(damageable, damageAmount, position);

        }
        private int GiveScore(int pointValue, Vector3 position)
        {
            return GiveScore(pointValue, position, false);
        }

        /// <summary>
        /// The shown score is pointValue × ScoreMultiplier × DifficultyMultiplier. The return value
        /// leaves out the difficulty factor: 50 points at ×2 and difficulty 1.5 shows 150 but
        /// returns 100. Text size and brightness rise with ExplosionMultiplier, e.g. 3.0 gives fac
        /// 0.15 and size 3, and 1.0 gives size 0. Upward text is registered as a cancel; the other
        /// kind is registered as an item together with its raw points.
        /// </summary>
        private int GiveScore(int pointValue, Vector3 position, bool upward)
        {
            IRaldevelStoryManagerService storyService = (IRaldevelStoryManagerService)
                Z.Services.GetService(typeof(IRaldevelStoryManagerService));

            long score = (long)(pointValue * storyService.ScoreMultiplier * DataModifier.DifficultyMultiplier);

            float fac = 0f;
            int size;

            // Thresholds checked from the top: above 5.00001 gives size 5; above 3.995 gives 4;
            // above 2.495 gives 3; above 1.995 gives 2; above 1.495 gives 1.
            if (storyService.ExplosionMultiplier > 5.00001f)
            {
                fac = 0.25f;
                size = 5;
            }
            else if (storyService.ExplosionMultiplier > 1.495f)
            {
                if (storyService.ExplosionMultiplier > 1.995f)
                {
                    if (storyService.ExplosionMultiplier > 2.495f)
                    {
                        if (storyService.ExplosionMultiplier > 3.995f)
                        {
                            fac = 0.2f;
                            size = 4;
                        }
                        else
                        {
                            fac = 0.15f;
                            size = 3;
                        }
                    }
                    else
                    {
                        fac = 0.1f;
                        size = 2;
                    }
                                }
                else
                {
                    fac = 0.05f;
                    size = 1;
                }
            }
            else
                size = 0;

            ScoreFloatingText floatingText = StupidItemHolder.GetScoreFloating();

            if (upward)
            {
                floatingText.Restart(position + levelService.Coordinates.RotateToWorld(new Vector3(0, 0, 0)),
                    new Vector2(0.1f + fac), (int)score, size, 0.6f, false);
                floatingText.Speed = levelService.Coordinates.RotateToWorld(new Vector3(0, 40, 0));
                floatingText.StartAlpha = 0.5f + fac;
                floatingText.ParticleType = ParticleType.Normal;
            }
            else
            {

                // Item scores start offset from the hit point and drift with a random sideways
                // speed between -100 and 100.
                floatingText.Restart(position + levelService.Coordinates.RotateToWorld(new Vector3(0, -35, 40)), new Vector2(0.1f + fac), (int)score, size, 0.6f, false);
                floatingText.Speed = levelService.Coordinates.RotateToWorld(new Vector3(ZRnd.G.NextFloatBetween(-100, 100), 0, 90));
                floatingText.StartAlpha = 0.2f + fac;
                floatingText.ParticleType = ParticleType.Normal;
            }
            particleService.AddParticle(floatingText);

            if (upward)
                storyService.RegisterCancel(score, storyService.ScoreMultiplier);
            else
                storyService.RegisterItem(score, storyService.ScoreMultiplier, pointValue);
            
            return (int)(pointValue * storyService.ScoreMultiplier);
        }


        /// <summary>
        /// One spark in a random direction at a random speed up to 100.
        /// </summary>
        private void CreateFire(Vector3 position)
        {
            Vector3 speed = ZRnd.G.NextNormalVector();
            particleService.AddSpecialParticle(SpecialParticleType.Spark, position, speed * ZRnd.G.NextFloat() * 100);
        }

        private void CreateSparks(Vector3 position, bool fast)
        {
            Vector3 speed = ZRnd.G.NextNormalVector() * 100 * ZRnd.G.NextFloatBetween(0.5f, 1.5f);
            position = position + levelService.Coordinates.RotateToPlane(new Vector3(0, 20, 0));

            int count = GlobalSettings.GetSettings.HQParticles ? 30 : 20;
            float timeMult = 0.0065f;

            if (fast)
            {
                speed *= 2;
                count = (int)(count * 1.5f);
                timeMult *= 0.75f;
            }

            for (int f = 0; f < count; f++)
            {
                particleService.AddSparkLineParticle(
                    position,
                    speed,
                    f * timeMult,
                    (float)f / (float)count,
                    f == 0);
            }
        }

        /// <summary>
        /// Damage always applies, but the crash happens only once: when hit points reach zero or
        /// less and Crashed is still false. Crashed is then set, so later hits only do damage. The
        /// break point is BreakPosition divided by MaxHitPoints, flattened to a perpendicular, and
        /// it drives a crash model from the pool.
        /// </summary>
        private void CrashShip(IDamageable damageable, float damage, Vector3 position)
        {
            damageable.InflictDamage(damage, position);

            if (damageable.HitPoints <= 0 && !damageable.Crashed)
            {
                if (damageable is Ship)
                {
                    Vector3 breakPosition = (damageable as Ship).BreakPosition / damageable.MaxHitPoints;

                    breakPosition = NMath.FlatPerpendiculate(breakPosition);

                    if (damageable is PlayerShip)
                    {
                        // The player's ship keeps its previous model in OldAccelModel when the
                        // crash model is swapped in.
                        BodyFactory.CopyAccelModelToCrashingAccel(damageable.CollisionBody,
                            breakPosition, breakPosition.Length(), GetCrashModel(), out (damageable as PlayerShip).OldAccelModel);
                        damageable.CollisionBody.Lock = BodyLocks.None;
                        damageable.CollisionBody.SetSpeeds(0, 50, 50);
                    }
                    else
                    {
                        // DontDropOnDead ships stay up and instead set new speeds on each child
                        // EnemyShip; other ships get a replacing gravity force and fall.
                        if (!(damageable as Ship).DontDropOnDead)
                        {
                            damageable.CollisionBody.AddForce(
                                new Force(
                                damageable.CollisionBody.Coordinates.RotateToPlane(DataModifier.Gravity),
                                -1, false, "gravity", ForceStackType.Replace));

                            BodyFactory.CopyAccelModelToCrashingAccel(damageable.CollisionBody,
                                breakPosition, breakPosition.Length(), GetCrashModel());
                            damageable.CollisionBody.Lock = BodyLocks.None;
                            damageable.CollisionBody.SetSpeeds(0, 50, 50);
                        }
                        else
                        {
                            foreach (EnemyShip child in (damageable as EnemyShip).Children)
                            {
                                child.CollisionBody.StopRotate();
                                child.CollisionBody.SetSpeeds(new SpeedData(0, 0, 9000, 0, 0, 100));
                            }
                        }
                    }


                }
                damageable.CollisionBody.KeepOnTangent = false;
                damageable.Crashed = true;
            }
        }

        /// <summary>
        /// EMP explosions pass through scenery. Missiles are marked Killed, and other projectiles
        /// expire with a fire particle. The ship checks run in order, so an arcade player takes 100
        /// × frame time even in RammingForm. Otherwise RammingForm takes 75 × frame time, and every
        /// other ship takes 150 × frame time.
        /// </summary>
        protected void SceneryCollide(object obj, ZGameTime zTime, Vector3 position)
        {
            if (obj is EmpExplosion)
                return;
            if (obj is IDamaging)
            {
                if (obj is Missile)
                    (obj as Missile).Killed = true;
                else
                {
                    (obj as IDamaging).HasExpired = true;
                    CreateFire(position);
                }
            }
            if (obj is Ship)
            {
                if (obj is PlayerShip && GameData.GetData.IsArcade())
                    CrashShip((Ship)obj, shipCollisionMultiplier * zTime.F, position);
                else if (obj is PlayerShip && ((obj as PlayerShip).PerkSystem.RammingForm))
                    CrashShip((Ship)obj, sceneryCollisionMultiplier * zTime.F / 2, position);
                else
                    CrashShip((Ship)obj, sceneryCollisionMultiplier * zTime.F, position);

                CreateSparks(position, false);
                CreateSparks(position, false);
            }

        }

        /// <summary>
        /// Must run before any collision or Update call, since every handler method uses these
        /// services. It also registers the missile cancel sound once.
        /// </summary>
        public override void Initialize()
        {
            particleService = (IParticle2DService)Z.Services.GetService(typeof(IParticle2DService));
            levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            storyService = (IRaldevelStoryManagerService)Z.Services.GetService(typeof(IRaldevelStoryManagerService));
            playerService = (IRaldevelPlayerService)Z.Services.GetService(typeof(IRaldevelPlayerService));
            soundService = (ISoundService)Z.Services.GetService(typeof(ISoundService));

            rocketCancelSound = soundService.RegisterSounds(rocketCancelSoundName);
        }

        public override void Dispose()
        {
            Z.Services.RemoveService(typeof(IRaldevelCollisionHandler));
        }

        /// <summary>
        /// Volume is clamp((1 − y/500) × √(rocketSound/2), 0.1, 1) × 0.5, and pan is clamp(x/500,
        /// −1, 1). For example, rocketSound 1 at y 0 gives about 0.707, so volume is about 0.35.
        /// </summary>
        public override void Update(ZGameTime zTime)
        {
            lastUpdateElapsed = zTime.F;

            if (GameData.GetData.IsArcade() && rocketSound > 0)
            {
                float fac = (float)ZMath.KeepInsideBounds((1 - planePos.Y / 500) * Math.Sqrt(rocketSound / 2), 0.1f, 1);
                float pan = ZMath.KeepInsideBounds(planePos.X / 500, -1, 1);
                soundService.PlaySound(rocketCancelSound, fac*0.5f, pan);
                rocketSound = 0;
            }
        }
    }
}
