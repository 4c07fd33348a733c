/*
 * Projectile used for rockets, homing missiles, bombs and railgun shots. The weapons shown take
 * one from StupidItemHolder.GetRocket, reinitialise it with Restart, call SetAlignment and add it
 * through StupidLinker.UnitService.AddBullet. Update runs a state machine NotLoaded → Normal →
 * Exploding → Expired. In Normal it steers homing types every third frame, moves the glow, emits
 * engine particles and explodes after liveTime. Incoming damage lowers HitPoints and starts the
 * explosion at zero, while DamagingThis decides what a hit does to others; railgun shots pierce
 * instead of exploding. Glowing types own two glow particles from LoadContent, which are expired
 * when the missile is killed or expires, or when base.Update returns false.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.Common;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Physics;
using Raldevel.Player;
using Raldevel.Sounds;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;

namespace Raldevel.Weapons
{
    public class Missile : DrawableAudioObject, IDamaging, IDamageable, IExplodable, IZUpdateableExpiring
    {

        protected static readonly Vector2 glowOffset = new Vector2(32,32);
        protected static readonly Vector2 glowOffset2 = new Vector2(32, 32);

        /// <summary>
        /// Seconds in the Normal state before the missile explodes on its own. It is measured
        /// against timeUsed, which Restart resets.
        /// </summary>
        protected float liveTime = 4f;
        public bool IgnoredDepth;
        protected float hitPoints;
        protected float maxHitPoints;
        protected float timeUsed = 0f;
        protected ShipState state;
        /// <summary>
        /// checkIndex counts 0, 1, 2 and then wraps, so homing types re-aim on one Update out of
        /// every checkInterval.
        /// </summary>
        private int checkIndex;
        private int checkInterval = 3;
        public float PushbackMultiplier { get; set; }
        public float DamageValue { get; set; }

        public int Owner { get; protected set; }

        public ShipState State { get { return state; } }
        public MultiTargetExplosion Explosion { get; set; }

        /// <summary>
        /// Railgun trail spacing: one trail particle per 0.002 s and one ring of 25 particles per
        /// 0.01 s of flight.
        /// </summary>
        private const float particleInterval = 0.002f;
        private const float ringInterval = 0.01f;
        protected const int glowIndex = 3;

        /// <summary>
        /// Half of the 0.4 s glow colour cycle. At 0.2 s into the cycle the glow shows Color fully;
        /// at 0 s and 0.4 s it shows FadeToColor.
        /// </summary>
        private const float swapDirectionTime = 0.2f;

        private int particleSystemIndex;
        private float ringLast;
        private float particleLast;

        public bool Crashed { get; set; }

        /// <summary>
        /// Bodies already hit by a railgun shot, so DamagingThis returns -1 for them on later
        /// contacts. Restart clears the list.
        /// </summary>
        public List<IDamageable> HitEnemies = new List<IDamageable>();

        public void InflictDamage(float damageValue, Vector3 contactPosition)
        {
            HitPoints -= damageValue;
        }

        public float MaxHitPoints
        {
            get { return maxHitPoints; }
            set
            {
                // HitPoints are refilled only when they are spent (1 or less) or still equal to
                // the old maximum, so a partly damaged missile keeps its damage when the maximum
                // changes.
                if (HitPoints <= 1f || HitPoints == maxHitPoints)
                    HitPoints = value;
                maxHitPoints = value;
                // Mass is scaled rather than set, so each assignment compounds. Restart first puts
                // Mass back to 500; a maximum of 500 then gives 500*500/30, about 8,333.
                CollisionBody.Mass *= maxHitPoints / 30f;
            }
        }

        public override DrawOrdering DrawOrder { get; set; }

        private SecondaryTypes type;

        public override bool HasExpired
        {
            get
            {
                return state == ShipState.Expired;
            }
            set
            {
                // Only true is acted on; assigning false leaves the state unchanged.
                if (value)
                {
                    if ((type & SecondaryTypes.GlowingRocket) == SecondaryTypes.GlowingRocket)
                    {
                        glowParticle.HasExpired = true;
                        glowParticle2.HasExpired = true;
                    }

                    state = ShipState.Expired;
                }
            }
        }

        public float Scale = 1f;
        public Color FadeToColor = RocketData.DefaultFade;
        public float GlowScale = 0.25f;

        public Color Color { get; set; }

        protected List<BasicThruster> thrusters = new List<BasicThruster>();

        private DumbAlphaParticle glowParticle;
        private DumbAlphaParticle glowParticle2;

        /// <summary>
        /// Builds the body, explosion, explode sound and single thruster once. Restart later
        /// overwrites the per-life values but reuses these objects, and it adjusts Sounds[0] as the
        /// explode sound.
        /// </summary>
        public Missile(Vector3 position, float damageValue, int owner, SpeedData normalSpeed, float explosionRadius) : base(null)
        {
            Owner = owner;
            DamageValue = damageValue;

            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch,false,
                new CollisionSkin(new Sphere(Vector3.Zero, 12f)));

            CollisionBody.Owner = owner;
            CollisionBody.Lock = BodyLocks.AngleLock;
            CollisionBody.Position = position;
            CollisionBody.CollisionType = CollisionTypes.Virtual;
            CollisionBody.Radius = 12f;
            CollisionBody.Height = 30f;
            CollisionBody.Mass = 500;
            CollisionBody.SetSpeeds(normalSpeed);

            // The explosion gets half of damageValue; LoadContent sets its ExplosionMaxDamage to 0
            // for glowing types.
            Explosion = new MultiTargetExplosion(explosionRadius, damageValue / 2f) { ExplosionType = ExplosionType.NoSmoke};

            Sounds.Add(new SoundConnector(SoundOccurence.Explode, "explosion6",false, 0.15f));

            outsideTimeAlive = 0.5f;
            outsideTimeAliveAfterBoxed = 0.5f;
            PushbackMultiplier = 10f;

            // SetAlignment indexes thrusters[0], so this thruster must exist.
            thrusters.Add(new BasicThruster()
            {
                EngineParticleInterval = 0.00375f,
                ThrustScatter = 0.00f,
                MountPosition = new Vector3(0, 0, 15f),
                ParticleType = SpecialParticleType.BlueFire,
                UseSpeed = false,
            });
        }

        /// <summary>
        /// Reinitialises the missile for a new shot, and the order of steps matters. The body is
        /// reset before its fields are set, and the explosion is restarted with the full
        /// damageValue before SetAsBomb cuts DamageValue. The state is left at NotLoaded, so the
        /// first Update only switches to Normal.
        /// </summary>
        public void Restart(SecondaryTypes rocketType, ZModel model, Vector3 position, float damageValue, int owner, SpeedData normalSpeed, float explosionRadius, int particleSystemIndex)
        {
            particleLast = 0f;
            ringLast = 0f;

            CollisionBody.Reset();

            this.particleSystemIndex = particleSystemIndex;

            type = rocketType;

            Owner = owner;

            this.model = model;

            DamageValue = damageValue;

            CollisionBody.Owner = owner;
            CollisionBody.Lock = BodyLocks.AngleLock;
            CollisionBody.Position = position;
            CollisionBody.CollisionType = CollisionTypes.Virtual;
            CollisionBody.Radius = 12f;
            CollisionBody.Height = 30f;
            CollisionBody.Mass = 500;
            CollisionBody.SetSpeeds(normalSpeed);
            CollisionBody.ClearIgnore();

            Explosion.Restart(explosionRadius, damageValue / 2f);
            Explosion.ExplosionType = ExplosionType.NoSmoke;

            outsideTimeAlive = 0.5f;
            outsideTimeAliveAfterBoxed = 0.5f;
            PushbackMultiplier = 10f;

            if (rocketType == SecondaryTypes.Bomb)
            {
               SetAsBomb();
            }
            else if (rocketType == SecondaryTypes.Railgun)
            {
                var item = Sounds[0];
                item.Volume = 0.5f;
                Sounds[0] = item;
            }
            else
            {
                var item = Sounds[0];
                item.Volume = 0.15f;
                Sounds[0] = item;
                if (string.IsNullOrEmpty(Sounds[0].SoundName))
                    item.Volume = 0f;
            }
            HitEnemies.Clear();
            timeUsed = 0f;
            outsideTime = 0f;

            state = ShipState.NotLoaded;

            // Callers shown here call SetAlignment afterwards, and its DrawOrder replaces this
            // one.
            if ((type & SecondaryTypes.GlowingRocket) == SecondaryTypes.GlowingRocket)
                DrawOrder = DrawOrdering.TransparentOnTopTop;
            else
                DrawOrder = DrawOrdering.SolidEffect;

            Visible = true;
        }

        /// <summary>
        /// A bomb hit deals a third of the damage passed to Restart while the explosion keeps half.
        /// For example, damage 90 gives 30 on contact and 45 to the explosion. The explode sound is
        /// raised to 0.9.
        /// </summary>
        public void SetAsBomb()
        {
            DamageValue /= 3;
            var item = Sounds[0];
            item.Volume = 0.9f;
            Sounds[0] = item;
        }

        /// <summary>
        /// The return value is the damage for the touched body. Non-railgun types start exploding
        /// and return DamageValue. A railgun shot returns -1 for its owner or an already hit body.
        /// Otherwise it records the body, plays the explode sound if the explosion sound service
        /// allows it, and keeps flying.
        /// </summary>
        public virtual float DamagingThis(IDamageable damageable)
        {
            if (type != SecondaryTypes.Railgun)
            {
                StartExplosion();
            }
            else
            {
                if (damageable.Id == Owner || HitEnemies.Contains(damageable))
                    return -1f;
                HitEnemies.Add(damageable);

                var exSoundService = Z.Services.GetService(typeof(IExplosionSoundService)) as IExplosionSoundService;
                if (InsideBox && exSoundService.AllowSmallExplosion())
                {
                    Play2DSound(SoundOccurence.Explode);
                }
            }

            return DamageValue;
        }

        /// <summary>
        /// For glowing types it takes two glow particles and adds them to the particle service.
        /// Update, Killed and HasExpired use these particles for such types, so this must run after
        /// Restart and before those. Sounds are registered on every call.
        /// </summary>
        public virtual void LoadContent(ContentManager content, bool preload)
        {
            if ((type & SecondaryTypes.GlowingRocket) == SecondaryTypes.GlowingRocket)
            {
                Explosion.ExplosionMaxDamage = 0f;
                Color = RocketData.DefaultColor;
                glowParticle = StupidItemHolder.GetDumbAlphaParticle();
                glowParticle2 = StupidItemHolder.GetDumbAlphaParticle();
                // Glow size follows the collision sphere. With GlowScale 0.25 and radius 12, the
                // inner glow is 0.25*12/17+0.18 ≈ 0.36 and the outer one is 0.25*12/12+0.35 = 0.6.
                // The 9999 s lifetimes leave ending the particles to the missile.
                glowParticle.Restart(Position, ParticleType.Important
                    , new Vector2(GlowScale * (CollisionBody.CollisionSkin.SkinParts[0] as Sphere).Radius / 17f + 0.18f), glowIndex, 9999f,
                    glowOffset2, Color = Color, 1f, BulletFactory.RocketBorderRect);
                glowParticle.ParticleType = ParticleType.OnTop;
                glowParticle2.Restart(Position, ParticleType.Normal
                    , new Vector2(GlowScale * CollisionBody.CollisionSkin.Radius / 12f + 0.35f), glowIndex, 9999f,
                    glowOffset, BulletFactory.DefaultGlow, 0.5f, BulletFactory.GlowRect);

                StupidLinker.ParticleService.AddParticle(glowParticle);
                StupidLinker.ParticleService.AddParticle(glowParticle2);
            }
            var soundService = Z.Services.GetService(typeof(ISoundService)) as ISoundService;
            soundService.RegisterSounds(ref Sounds);
        }

        public override bool Update(ZGameTime zTime)
        {
            // NotLoaded lasts one Update, so there is no steering, glow movement, engine particles
            // or timeout check on the first frame after Restart.
            switch (state)
            {
                case ShipState.NotLoaded:
                    state = ShipState.Normal;
                    break;
                case ShipState.Normal:
                    switch (type)
                    {
                        case SecondaryTypes.HomingMissle:
                            if (checkIndex == 0)
                                TargetClosestEnemyShip();

                            checkIndex++;
                            if (checkIndex >= checkInterval)
                                checkIndex = 0;
                            break;
                        case SecondaryTypes.GlowingHomingRocket:
                            if (checkIndex == 0)
                            {
                                // This type takes its direction from the player service's
                                // GetPredictionDirection for its own body and MaxSpeed, not from
                                // the enemy scan.
                                var playerService = Z.Services.GetService(typeof(IRaldevelPlayerService)) as IRaldevelPlayerService;
                                float distance;
                                CollisionBody.Direction = playerService.GetPredictionDirection(CollisionBody, CollisionBody.MaxSpeed, 0f,
                                    out distance);
                            }

                            checkIndex++;
                            if (checkIndex >= checkInterval)
                                checkIndex = 0;
                            break; 
                    }

                    if ((type & SecondaryTypes.GlowingRocket) == SecondaryTypes.GlowingRocket)
                    {
                        if (CollisionBody.CollisionSkin.SkinParts.Count > 0)
                        {
                            // The glows sit on the first skin sphere's centre rotated with the
                            // body, so an offset given to that sphere, as in BombDropper, moves
                            // the glow too.
                            glowParticle.Position = Position + Vector3.Transform(CollisionBody.CollisionSkin.SkinParts[0].Center,CollisionBody.Orientation);
                            glowParticle2.Position = Position + Vector3.Transform(CollisionBody.CollisionSkin.SkinParts[0].Center,CollisionBody.Orientation);
                        }

                        // Triangle wave: timeUsed 0.3 gives oscTime 0.3, folded to 0.1, so the
                        // glow is an even mix of Color and FadeToColor.
                        float oscTime = timeUsed%0.4f;
                        if (oscTime > swapDirectionTime)
                            oscTime = 0.4f - oscTime;

                        glowParticle.Color = new Color(Color.ToVector3() * (oscTime / swapDirectionTime) + FadeToColor.ToVector3() * (1f - oscTime / swapDirectionTime));
                    }
                    GenerateEngineParticles(zTime);

                    if (timeUsed > liveTime)
                    {
                        StartExplosion();
                    }
                    break;
                case ShipState.Exploding:

                    Explode(zTime);
                    break;
            }
            // timeUsed advances in every state, including NotLoaded and Exploding.
            timeUsed += zTime.F;
         
            bool returnValue = base.Update(zTime);
            if (!returnValue && (type & SecondaryTypes.GlowingRocket) == SecondaryTypes.GlowingRocket)
            {
                glowParticle.HasExpired = true;
                glowParticle2.HasExpired = true;
            }

            return returnValue;
        }

        public virtual float HitPoints
        {
            get
            {
                return hitPoints;
            }
            set
            {
                hitPoints = value;
                // Any value of 0 or less sets Killed, which starts the explosion.
                if (value <= 0)
                    Killed = true;
            }
        }

        public virtual bool Killed
        {
            // Counts as killed in Exploding and in any ShipState that the enum orders after it.
            get { return state >= ShipState.Exploding; }
            set
            {
                if (value)
                {
                    StartExplosion();
                    if ((type & SecondaryTypes.GlowingRocket) == SecondaryTypes.GlowingRocket)
                    {
                        glowParticle.HasExpired = true;
                        glowParticle2.HasExpired = true;
                    }
                }
            }
        }

        public Vector3 Direction
        {
            get { return CollisionBody.Direction; }
            set { CollisionBody.Direction = value; }
        }
        protected virtual void GenerateEngineParticles(ZGameTime zTime)
        {
            if(type == SecondaryTypes.Railgun)
            {
                // ringLast and particleLast hold the time owed since the last ring or trail
                // particle. Each loop emits while that value is not negative, placing each item
                // diff = owed/frame time of the way back from Position toward LastPosition. The
                // frame time is added afterwards. With 0.016 s frames, rings appear at 0, then
                // 0.375, then 0.75 and 0.125 of the step back.
                while (ringLast >= 0)
                {
                    var diff = ringLast / zTime.F;
                    for(float u = 0; u < 25; u++)
                    {
                        float rads = u / 25 * MathHelper.TwoPi;
                        float sin = (float) Math.Sin(rads);
                        float cos = (float) Math.Cos(rads);
                        // Each of the 25 ring particles gets a speed of 150 in the body's local
                        // X-Y plane, so the ring expands outward around local Z.
                        var particle = new ParticleStruct(Vector3.Lerp(CollisionBody.Position,CollisionBody.LastPosition,diff),
                            Vector3.Transform(new Vector3(sin, cos, 0)*150,CollisionBody.Orientation), new Color(255,128,25),
                            new Color(255,20,10,0),
                            new Vector2(0.64f, 0.32f), 0f, 0.5f, 1.0f, particleSystemIndex);
                        StupidLinker.ParticleService.AddSpecialParticle(ref particle);
                    }
                    ringLast -= ringInterval;
                }
                while (particleLast >= 0)
                {
                    var diff = particleLast / zTime.F;
                    var particle = new ParticleStruct(Vector3.Lerp(CollisionBody.Position, CollisionBody.LastPosition, diff),
                        Vector3.Zero, new Color(255, 128, 25),
                        new Color(255, 20, 10, 0),
                        new Vector2(0.84f, 0.42f), 0f, 1f, 1.0f, particleSystemIndex);
                    StupidLinker.ParticleService.AddSpecialParticle(ref particle);
                    particleLast -= particleInterval;
                }
                ringLast += zTime.F;
                particleLast += zTime.F;
            }
            else
            {
                // Other types make their trail through the thruster set up by the constructor and
                // SetAlignment.
                foreach (var thruster in thrusters)
                {
                    thruster.GenerateEngineParticles(zTime, CollisionBody);
                }
            }
        }

        protected void StartExplosion()
        {
            // Returns early when the missile is already exploding, so the sound and body changes
            // happen once per explosion.
            if (state == ShipState.Exploding)
                return;


            var exSoundService = Z.Services.GetService(typeof(IExplosionSoundService)) as IExplosionSoundService;
            if (InsideBox && exSoundService.AllowSmallExplosion())
            {
                Play2DSound(SoundOccurence.Explode);
            }

            CollisionBody.SpeedVector = Vector3.Zero;
            // While the collision type is None, CheckAngle rejects every target, so homing ends as
            // well.
            CollisionBody.CollisionType = CollisionTypes.None;
            state = ShipState.Exploding;
        }

        protected virtual void Explode(ZGameTime zTime)
        {
            bool hasExpired;
            // Hides the missile once UpdateExplosion returns false, and sets HasExpired when the
            // explosion is no longer alive, which moves the state to Expired.
            bool returnValue = Explosion.UpdateExplosion(zTime, this, out hasExpired);

            if (!returnValue)
            {
                Visible = false;
            }
            if (!Explosion.IsAlive)
                HasExpired = true;
        }

        /// <summary>
        /// Reconfigures the single thruster and the draw order for the shot's side; this DrawOrder
        /// replaces the one Restart chose.
        /// </summary>
        public void SetAlignment(Alignment bulletAlignment)
        {
            Alignment = bulletAlignment;
            if (bulletAlignment == Alignment.Friendly)
            {
                thrusters[0].EngineParticleInterval = 0.004f;
                thrusters[0].ParticleSpeed = 0f;
                thrusters[0].ThrustScatter = 0f;
                thrusters[0].MountPosition = new Vector3(0,0,15f);
                thrusters[0].ParticleType = SpecialParticleType.OrangeFire;

                DrawOrder = DrawOrdering.SolidEffect;
            }
            else
            {
                thrusters[0].EngineParticleInterval = 0.00375f;
                thrusters[0].ThrustScatter = 0.00f;
                thrusters[0].MountPosition = new Vector3(0, 0, 15f);
                thrusters[0].ParticleType = SpecialParticleType.BlueFire;

                DrawOrder = DrawOrdering.TransparentOnTopTop;
            }

            if (!GlobalSettings.GetSettings.HQParticles)
            {
                // Applied after the interval is reassigned above, so repeated calls do not
                // compound the 0.35 factor.
                thrusters[0].EngineParticleInterval *= 0.35f;
            }
        }

        /// <summary>
        /// Scores every enemy and its children through CheckAngle, aims in the plane at the best
        /// one, and leaves Direction unchanged when none qualifies.
        /// </summary>
        private void TargetClosestEnemyShip()
        {
            var unitEngine = Z.Services.GetService(typeof(IUnitEngineService)) as IUnitEngineService;

            var list = unitEngine.Enemies;

            int u = 0;
            var smallest = float.MaxValue;
            Ship bestEnemy = null;
            for (; u < list.Count; u++)
            {
                var enemy = list[u] as Enemy;
                if ((enemy.Ship as EnemyShip).HasChildren)
                {
                    foreach (var child in (enemy.Ship as EnemyShip).Children)
                    {
                        bestEnemy = CheckAngle(child, ref smallest, bestEnemy);
                    }
                }
                bestEnemy = CheckAngle(enemy.Ship,ref smallest, bestEnemy);
            }
            if (bestEnemy != null)
            {
                CollisionBody.Direction =
                     CollisionBody.Coordinates.RotateToPlane(bestEnemy.Body.Position - CollisionBody.Position);
            }
        }

        /// <summary>
        /// Scores a ship by the absolute angle between the missile's planar yaw and the planar
        /// direction to the ship, adding 30 degrees each if the ship is killed or outside the box.
        /// Only a score under 90 degrees that beats the best so far replaces oldEnemy; expired or
        /// exploding ships, or a missile whose collision is None, leave oldEnemy unchanged. For
        /// example, a ship 40 degrees off but outside the box scores 70 and loses to an inside ship
        /// 60 degrees off.
        /// </summary>
        private Ship CheckAngle(Ship enemy, ref float smallest, Ship oldEnemy)
        {
            float planarAngle = CollisionBody.YawAngle;
            NMath.NormalizeRotation(ref planarAngle);
            float angle = NMath.AngleDistanceAbs(NMath.AngleFromVector(CollisionBody.Coordinates.RotateToPlane(enemy.Body.Position - Position)),
                                                 planarAngle);
            
            if (enemy.Killed)
            {
                angle += MathHelper.Pi/6f;
            }

            if (!enemy.InsideBox)
            {
                angle += MathHelper.Pi / 6f;
            }

            if (enemy.HasExpired || enemy.State == ShipState.Exploding || CollisionBody.CollisionType == CollisionTypes.None || enemy.State == ShipState.Expired)
            {
                return oldEnemy;
            }

            if (angle < smallest && angle < MathHelper.Pi / 2)
            {
                smallest = angle;
                oldEnemy = enemy;
            }

            return oldEnemy;
        }

        public override void Draw(GameTime gameTime, Camera cam)
        {
            // Railgun shots are not drawn as a model; only their particle trail shows.
            if (type != SecondaryTypes.Railgun)
                base.Draw(gameTime, cam);
        }
    }
}
