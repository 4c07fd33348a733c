/*
 * Turns each fire call into one or more pooled energy bullets, hands each one to the unit service
 * and gives each a muzzle flare. Shoot chooses an angle range and a slot index for every bullet,
 * based on the firing mode and the Sprouter flag. CreateBullet then takes a bullet from the pool,
 * places it with GetSpawnPosition and computes its yaw. AdjustBullet moves that bullet into the
 * owner's frame and sets its hitbox, speed, rotation and particle layer. helperIndex is state
 * shared by Shoot and AdjustBullet, so the pattern of one shot depends on earlier shots. Shoot
 * raises the shooting flag, and Update reads and clears it to fade a looping sound.
 */
using System;
using Microsoft.Xna.Framework;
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

namespace Raldevel.Weapons
{
  public class EnergyWeapon : WeaponSystem
  {
    /// <summary>
    /// Copied to SplashOffset and SplashIndex, but only for PulseWave and LaserShot bullets.
    /// </summary>
    public Vector2 AdditionalTextureOffset;
    public int AdditionalTextureIndex;
    /// <summary>
    /// Selects the Additive particle layer unless Data.OnlyOnTop takes priority.
    /// </summary>
    public bool AdditiveBlend;

    /// <summary>
    /// Read for every bullet: its type, flags, damage, colours and hitbox size; LoadContent may
    /// null its TextureName.
    /// </summary>
    public BulletData Data;

    /// <summary>
    /// Rotating counter with several users: the Sprouter patterns (wrapped at 10 or 8), random side
    /// choice (wrapped at 2) and Spiraling targets (wrapped at 2), so the value one path leaves
    /// becomes the start of another.
    /// </summary>
    private int helperIndex;
    /// <summary>
    /// Set by Shoot and cleared at the end of each Update, so it is true only if a shot happened
    /// since the last update.
    /// </summary>
    protected bool shooting;
    /// <summary>
    /// Half-width of random sideways jitter on the spawn x offset, used only in the default (front)
    /// spawn branch.
    /// </summary>
    public float RandomX;
    /// <summary>
    /// Full arc in radians that a volley is spread across; each mode splits it around its own
    /// centre direction.
    /// </summary>
    public float AngleSpread = 0f;
    public bool OnTop;

    /// <summary>
    /// Spacing between the spawn points of neighbouring bullets, along x for front and behind and
    /// along z for sides.
    /// </summary>
    public float Separation = 20f;
    /// <summary>
    /// Scales the flare's alpha and size; zero or less turns flares off.
    /// </summary>
    public float FlareStrength = 1f;

    /// <summary>
    /// Stays -1 unless particle settings were given; GlowingBullet and RotatingBullet are always
    /// given -1 whatever this holds.
    /// </summary>
    private int particleSystemIndex = -1;

    public EnergyWeapon(float burstShotInterval, int burstShots, float burstInterval, Microsoft.Xna.Framework.Content.ContentManager content, string soundName, IDamageable owner, BulletData data)
      : base(burstShotInterval, burstShots, burstInterval, 0, data.TextureName, soundName, owner)
    {
      Data = data;
    }
    
    /// <summary>
    /// Same as the other constructor, but also registers a particle system built from the settings
    /// and keeps its index for the bullets.
    /// </summary>
    public EnergyWeapon(float burstShotInterval, int burstShots, float burstInterval, Microsoft.Xna.Framework.Content.ContentManager content, string soundName, IDamageable owner, BulletData data, ParticleSettings2 particleSettings)
      : base(burstShotInterval, burstShots, burstInterval, 0, data.TextureName, soundName, owner)
    {
      Data = data;

      if (particleSettings != null)
      {
        IParticle2DService particler = (IParticle2DService)Z.Services.GetService(typeof(IParticle2DService));
        particleSystemIndex = particler.AddParticleSystem(new ParticleSystem2(content, particleSettings));
      }
    }

    /// <summary>
    /// Resolves the bullet texture and its offset from the stored name.
    /// </summary>
    public override void LoadContent(string textureName)
    {
      if (string.IsNullOrEmpty(textureName) || textureName.Contains("beam")) // HACK: Magic strings
      {
        // This means we have particle system for this weapon
        return;
      }

      // After this, texture and offset are what CreateBullet passes into every bullet.
      texture = StupidTextureLinker.LoadTexture(textureName, TextureType.Bullet, out offset);
      Data.TextureName = null; // HACKFIX: No need for texture name if we already have resolved it - LoadContent will be used only in primitive cases from now on!
    }

    #region Shooting
    /// <summary>
    /// Always returns true. With Sprouter, each bullet is placed as if it were one slot of a
    /// fixed-size fan, and helperIndex picks the slot, so successive shots sweep across the spread.
    /// </summary>
    protected override bool Shoot(CollisionBodyOnCoordinates body)
    {
      int seg;

      EnergyBullet bullet;
      if ((Data.Types & BulletTypes.Sprouter) == BulletTypes.Sprouter)
      {
        for (seg = 0; seg < BulletCount; seg++)
        {
          switch (FiringMode)
          {
            case FiringMode.front:
            {
              // Bounces the slot over 0..5: helperIndex 0–5 gives 0–5, then 6–9 gives 4–1. With 6
              // segments the yaw is min + spread*h/5, sweeping out and back.
              int h = helperIndex < 5 ? helperIndex : 10 - helperIndex;
              bullet = CreateBullet(FiringMode, h, 6, -AngleSpread / 2, AngleSpread / 2, body);
              AdjustBullet(bullet, body);
              StupidLinker.UnitService.AddBullet(bullet);
              CreateMuzzleFlash(bullet);
              helperIndex++;
              helperIndex %= 10;
                break;
            }
            case FiringMode.sides:
            {
              // Even counter values fire to the +PiOver2 side and odd values to the -PiOver2 side.
              bool rand = helperIndex % 2 == 0; // Rand is not that random anymore, it got inputed so it doesn't repeat that much ;)
              int h = helperIndex < 5 ? helperIndex : 10 - helperIndex;
              // Halving maps helperIndex 0..7 to slots 0,0,1,1,2,2,2,1 out of 3.
              h = (int)Math.Floor((float)h / 2);
              if (rand)
              {
                bullet = CreateBullet(FiringMode, h, 3, MathHelper.PiOver2, -AngleSpread / 2 + MathHelper.PiOver2, body);
              }
              else
              {
                bullet = CreateBullet(FiringMode, h, 3, -MathHelper.PiOver2, AngleSpread / 2 - MathHelper.PiOver2, body);
              }
              if (bullet != null)
              {
                AdjustBullet(bullet, body);
                StupidLinker.UnitService.AddBullet(bullet);
              }
              CreateMuzzleFlash(bullet);
              helperIndex++;
              // Wraps at 8 here, not 10, so the pattern repeats every eight bullets.
              helperIndex %= 8;
                break;
            }
          }
        }
      }
      else
      {
        switch (FiringMode)
        {
          case FiringMode.front:
          {
            // Fans the volley evenly across the arc centred on straight ahead.
            for (seg = 0; seg < BulletCount; seg++)
            {
              bullet = CreateBullet(FiringMode, seg, BulletCount, -AngleSpread / 2, AngleSpread / 2, body);
              AdjustBullet(bullet, body);
              StupidLinker.UnitService.AddBullet(bullet);
              CreateMuzzleFlash(bullet);
            }
            break;
          }
          case FiringMode.sides:
          {
            for (seg = 0; seg < BulletCount; seg++)
            {
              // With RandomDirection, bullets alternate sides through a 0/1 counter, and
              // CreateBullet picks a random yaw inside that side's range.
              if ((Data.BulletProperties & BulletTypes.RandomDirection) == BulletTypes.RandomDirection)
              {
                if (helperIndex == 0)
                {
                  bullet = CreateBullet(FiringMode, seg, BulletCount, MathHelper.PiOver2, -AngleSpread / 2 + MathHelper.PiOver2, body);
                }
                else
                {
                  bullet = CreateBullet(FiringMode, seg, BulletCount, -MathHelper.PiOver2, AngleSpread / 2 - MathHelper.PiOver2, body);
                }
                helperIndex++;
                helperIndex %= 2;
              }
              else
              {
                // An odd count puts its middle bullet straight ahead. For 5 bullets the midpoint
                // is 2, so seg 2 gets yaw 0. Segs 3 and 4 become indices 0 and 1 of 2 on the
                // +PiOver2 side, and segs 0 and 1 go to the -PiOver2 side.
                if ((BulletCount - 1f) / 2f == seg)
                {
                  bullet = CreateBullet(FiringMode, seg, BulletCount, 0f, 0f, body);
                }
                else if ((BulletCount - 1f) / 2f <= seg)
                {
                  // For 4 bullets the midpoint is 1.5, so segs 2 and 3 map to indices 0 and 1 with
                  // a segment count of (int)(1.5+0.5)=2.
                  bullet = CreateBullet(FiringMode, seg - ((BulletCount - 1) / 2) - 1, (int)((BulletCount - 1f) / 2f + 0.5f), MathHelper.PiOver2, -AngleSpread / 2 + MathHelper.PiOver2, body);
                }
                else
                {
                  bullet = CreateBullet(FiringMode, seg, (int)((BulletCount - 1f) / 2f + 0.5f), -MathHelper.PiOver2, AngleSpread / 2 - MathHelper.PiOver2, body);
                }
              }
              AdjustBullet(bullet, body);
              StupidLinker.UnitService.AddBullet(bullet);
              CreateMuzzleFlash(bullet);
            }
            break;
          }
          case FiringMode.behind:
          {
            for (seg = 0; seg < BulletCount; seg++)
            {
              // Same even fan as front mode, but centred on Pi so the volley goes backwards.
              bullet = CreateBullet(FiringMode, seg, BulletCount, -AngleSpread / 2 + (float)Math.PI, AngleSpread / 2 + (float)Math.PI, body);
              AdjustBullet(bullet, body);
              StupidLinker.UnitService.AddBullet(bullet);
              CreateMuzzleFlash(bullet);
            }
            break;
          }
        }
      }
      shooting = true;
      return true;
    }

    /// <summary>
    /// Adds one flare at the leading edge of the bullet's collision body, in its world-space
    /// direction. It starts white at FlareStrength alpha and fades to transparent, with random size
    /// and angle.
    /// </summary>
    protected void CreateMuzzleFlash(EnergyBullet bullet)
    {
      if (FlareStrength <= 0f)
      {
        return;
      }

      Vector3 pos = bullet.Position + bullet.CollisionBody.Coordinates.RotateToWorld(bullet.Direction) * bullet.CollisionBody.Radius;
      ParticleStruct ps = new ParticleStruct
      (
          pos,
          Vector3.Zero,
          new Color(1f, 1f, 1f, FlareStrength),
          new Color(1f, 1f, 1f, 0),
          new Vector2(ZRnd.G.NextFloatBetween(0.2f, 0.35f) * FlareStrength),
          ZRnd.G.NextAngle(),
          ZRnd.G.NextFloatBetween(0.65f, 1f),
          1f,
          ExplosionEngine.FlareIndex
      );

      StupidLinker.ParticleService.AddSpecialParticle(ref ps);
    }

    /// <summary>
    /// Spawns a bullet from the pool at its slot position, sets type-specific colours, then aims
    /// it. A slot index out of segmentCount maps linearly from minAngle to maxAngle.
    /// </summary>
    protected virtual EnergyBullet CreateBullet(FiringMode mode, int index, int segmentCount, float minAngle, float maxAngle, CollisionBodyOnCoordinates body)
    {
      EnergyBullet bullet = null;

      Vector3 spawnPosition = GetSpawnPosition(index, segmentCount, body);

      switch (Data.BulletType)
      {
        case BulletTypes.Basic:
        case BulletTypes.EnergyBall:
        case BulletTypes.Penetrating:
        case BulletTypes.Homing:
        case BulletTypes.PlasmaFlame:
        case BulletTypes.SplitLaser:
        case BulletTypes.Spiraling:
        case BulletTypes.ShockWave:
        case BulletTypes.PowerShot:
        case BulletTypes.GatlingBullet:
        case BulletTypes.LongTrailBullet:
        {
          // Types in this group take their trail start colour from FadeToColor.
          bullet = StupidItemHolder.GetBullet();
          bullet.Restart(spawnPosition, new Vector2(Data.Scale), Data.Damage, texture, owner, offset, Data.BulletType, Data.Color, particleSystemIndex);
          bullet.TrailStartColor = Data.FadeToColor;
          break;
        }
        case BulletTypes.ExplodingShot:
        {
          bullet = StupidItemHolder.GetBullet();
          bullet.Restart(spawnPosition, new Vector2(Data.Scale), Data.Damage, texture, owner, offset, Data.BulletType, Data.Color, particleSystemIndex);
          bullet.TrailStartColor = Data.Color;
          bullet.TrailEndColor = Data.FadeToColor;
          // Only alpha is cleared, so the trail keeps the fade hue and ends fully transparent.
          bullet.TrailEndColor.A = 0;
          bullet.FadeToColor = Data.FadeToColor;
          break;
        }
        case BulletTypes.PulseWave:
        case BulletTypes.LaserShot:
        {
          bullet = StupidItemHolder.GetBullet();

          bullet.Restart(spawnPosition, new Vector2(Data.Scale), Data.Damage, texture, owner, offset, Data.BulletType, Data.Color, particleSystemIndex);
          bullet.SplashIndex = AdditionalTextureIndex;
          bullet.SplashOffset = AdditionalTextureOffset;
          bullet.TrailStartColor = Data.FadeToColor;
          break;
        }
        case BulletTypes.GlowingBullet:
        case BulletTypes.RotatingBullet:
        {
          bullet = StupidItemHolder.GetBullet();
          bullet.Restart(spawnPosition, new Vector2(Data.Scale), Data.Damage, texture, owner, offset, Data.BulletType, Data.Color, -1);
          bullet.FadeToColor = Data.FadeToColor;
          break;
        }
      }

      if ((Data.BulletProperties & BulletTypes.RandomDirection) == BulletTypes.RandomDirection)
      {
        // Random yaw between minAngle and maxAngle, scaled by a random float; index and
        // segmentCount are not used for the angle here.
        bullet.TargetYaw = (minAngle + ZRnd.I.NextFloat() * (maxAngle - minAngle));
        bullet.Direction = NMath.NormalVectorFromYawAngle(bullet.TargetYaw);
      }
      else
      {
        // A lone bullet aims at the middle of the range, which also avoids dividing by
        // segmentCount - 1 = 0 below.
        if (index == 0 && segmentCount == 1)
        {
          bullet.TargetYaw = (minAngle + (maxAngle - minAngle) / 2);
        }
        else
        {
          // Worked example: range -0.5..0.5 with 3 segments gives yaws -0.5, 0 and 0.5 for indices
          // 0, 1 and 2.
          bullet.TargetYaw = (minAngle + (maxAngle - minAngle) * index / (segmentCount - 1));
        }

        if (Data.BulletProperties.HasFlag(BulletTypes.ChainStartPosition))
        {
          // Adds up to ±0.1 radians of jitter scaled by a signed random value.
          bullet.TargetYaw += ZRnd.I.NextSignedFloat() * 0.1f;
        }

        // An exact zero yaw uses Vector3.Forward directly instead of converting the angle.
        if (bullet.TargetYaw == 0)
        {
          bullet.Direction = Vector3.Forward;
        }
        else
        {
          bullet.Direction = NMath.NormalVectorFromYawAngle(bullet.TargetYaw);
        }
      }

      return bullet;
    }

    /// <summary>
    /// Builds a local offset, rotates it by the owner's yaw and adds it to the owner's position.
    /// </summary>
    protected virtual Vector3 GetSpawnPosition(int index, int segmentCount, CollisionBodyOnCoordinates body)
    {
      Vector3 spawnPosition;

      switch (FiringMode)
      {
        case FiringMode.behind:
        {
          // The mount point is mirrored and the x offset negated. With 3 bullets, index 0 gets (1
          // - 2) * -Separation = +Separation.
          spawnPosition =
            body.Position
            + Vector3.Transform
            (
              -MountPosition +
              new Vector3
              (
                (((segmentCount - 1) / 2f) - (segmentCount - 1 - index)) * -Separation
                , 0, 0
              ),
              body.OrientationYaw
            );
          break;
        }
        case FiringMode.sides:
        {
          // The offset runs along z and uses integer segmentCount / 2. With 3 bullets, indices
          // 0..2 get +Separation, 0 and -Separation; with 2 bullets they get 0 and -Separation.
          spawnPosition =
            body.Position
            + Vector3.Transform
            (
              new Vector3
              (
                0, 0, (((float)(segmentCount - 1 - index)) - (float)(segmentCount / 2)) * Separation
              ),
              body.OrientationYaw
            );
          break;
        }
        default:
        {
          // Centred x offset: with 3 bullets, indices 0..2 get -Separation, 0 and +Separation,
          // each plus RandomX jitter.
          spawnPosition =
            body.Position
            + Vector3.Transform
            (
              MountPosition +
              new Vector3
              (
                (((segmentCount - 1) / 2f) - (segmentCount - 1 - index)) * Separation + ZRnd.I.NextFloatBetween(-RandomX, RandomX)
                , 0, 0
              ),
              body.OrientationYaw
            );
          break;
        }
      }

      return spawnPosition;
    }

    /// <summary>
    /// Turns a freshly aimed bullet into a moving body: rotates its direction into the owner's
    /// frame, shapes its hitbox, then sets speed, rotation, layer and alignment.
    /// </summary>
    protected virtual void AdjustBullet(EnergyBullet bullet, CollisionBodyOnCoordinates body)
    {
      bullet.CollisionBody.Direction = Vector3.Transform(bullet.CollisionBody.Direction, body.OriginalOrientationYaw);
      // A length of zero or less gives a sphere hitbox of BulletRadius; otherwise it is a cuboid
      // reaching ±length/2 along z around HitboxPos. An existing BulletCollisionSkin is reshaped
      // in place, and any other skin is replaced by a new one.
      if (Data.BulletLenght <= 0)
      {
        if (bullet.CollisionBody.CollisionSkin is BulletCollisionSkin)
        {
          (bullet.CollisionBody.CollisionSkin as BulletCollisionSkin).ToSphere();
          bullet.CollisionBody.CollisionSkin.SkinParts[0].Center = Data.HitboxPos;
          (bullet.CollisionBody.CollisionSkin.SkinParts[0] as Sphere).Radius = Data.BulletRadius;
        }
        else
        {
          bullet.CollisionBody.CollisionSkin = new CollisionSkin(new Sphere(Data.HitboxPos, Data.BulletRadius));
        }

      }
      else
      {
        if (bullet.CollisionBody.CollisionSkin is BulletCollisionSkin)
        {
          (bullet.CollisionBody.CollisionSkin as BulletCollisionSkin).ToCuboid();
          bullet.CollisionBody.CollisionSkin.SkinParts[0].Center = Data.HitboxPos;
          (bullet.CollisionBody.CollisionSkin.SkinParts[0] as YawAlignedCuboid).Remake(
            new Vector3(0, 0, Data.BulletLenght / 2) + Data.HitboxPos,
            new Vector3(0, 0, -Data.BulletLenght / 2) + Data.HitboxPos,
            Data.BulletRadius, Data.BulletRadius);
        }
        else
        {
          bullet.CollisionBody.CollisionSkin = new CollisionSkin(new YawAlignedCuboid(
            new Vector3(0, 0, Data.BulletLenght / 2) + Data.HitboxPos,
            new Vector3(0, 0, -Data.BulletLenght / 2) + Data.HitboxPos,
            Data.BulletRadius, Data.BulletRadius));
        }
      }

      // The bullet takes on the owner's coordinates before the later RotateToWorld and
      // RotateToPlane calls, so those are measured in the owner's frame.
      bullet.CollisionBody.Coordinates.Update(body.Coordinates);
      bullet.CollisionBody.UpdatedCoordinates();

      if ((Data.BulletProperties & BulletTypes.ShotgunVariance) == BulletTypes.ShotgunVariance)
      {
        bullet.CollisionBody.SetSpeeds(NormalSpeed);
        // ShotgunVariance shifts each bullet's top speed by up to ±100, scaled by a signed random
        // value, so a volley spreads along its path.
        bullet.CollisionBody.MaxSpeed = NormalSpeed.MaxSpeed + ZRnd.I.NextSignedFloat() * 100;
      }
      else
      {
        bullet.CollisionBody.SetSpeeds(NormalSpeed);
      }

      bullet.Color = Data.Color;

      if ((Data.BulletProperties & BulletTypes.RandomRotateIcon) == BulletTypes.RandomRotateIcon)
      {
        // Random sprite rotation between 0 and 2π instead of following the flight direction.
        bullet.Rotation = ZRnd.G.NextFloat() * 2 * MathHelper.Pi;
      }
      else
      {
        ILevelService level = (ILevelService)Z.Services.GetService(typeof(ILevelService));

        // Faces the sprite along the world direction projected onto the level plane.
        Vector3 dir = level.Coordinates.RotateToPlane(bullet.CollisionBody.Coordinates.RotateToWorld(bullet.Direction));

        bullet.Rotation = NMath.AngleFromVector(dir);
      }

      bullet.CollisionBody.InstantTurn();
      if ((Data.BulletProperties & BulletTypes.AddWorldSpeed) == BulletTypes.AddWorldSpeed)
      {
        bullet.CollisionBody.InstantAccel();
        ILevelService level = (ILevelService)Z.Services.GetService(typeof(ILevelService));

        // Adds the level's progress speed to the bullet velocity. Direction becomes that combined,
        // unnormalised vector, and MaxSpeed becomes its length. For example, 300 forward plus a
        // progress of 100 in the same direction gives 400.
        Vector3 newDir = (bullet.CollisionBody.Direction * bullet.CollisionBody.MaxSpeed + bullet.CollisionBody.Coordinates.RotateToPlane(level.CurrentProgressSpeed));
        bullet.Direction = newDir;
        bullet.CollisionBody.MaxSpeed = newDir.Length();
      }

      if ((Data.BulletProperties & BulletTypes.AddOwnerSpeed) == BulletTypes.AddOwnerSpeed)
      {
        bullet.CollisionBody.SpeedVector = bullet.CollisionBody.TangentSpeed + body.TangentSpeed;
      }

      // Spiraling bullets aim alternately 60° (Pi/3) left and right of their heading, which also
      // advances the shared helperIndex.
      if (Data.BulletType == BulletTypes.Spiraling)
      {
        float angle = NMath.AngleFromVector(bullet.Direction);
        helperIndex++;
        helperIndex %= 2;
        if (helperIndex == 1)
        {
          bullet.Target = NMath.NormalVectorFromYawAngle(angle + MathHelper.Pi / 3);
        }
        else
        {
          bullet.Target = NMath.NormalVectorFromYawAngle(angle - MathHelper.Pi / 3);
        }
      }

      bullet.AdjustBullet();
      // Layer priority runs OnlyOnTop, then AdditiveBlend, then the two player-threatening
      // alignments as Important, and otherwise Normal.
      if (Data.OnlyOnTop)
      {
        bullet.ParticleType = ParticleType.OnTop;
      }
      else if (AdditiveBlend)
      {
        bullet.ParticleType = ParticleType.Additive;
      }
      else if (BulletAlignment == Alignment.HitPlayerOnly || BulletAlignment == Alignment.InvulnerableEnemy)
      {
        bullet.ParticleType = ParticleType.Important;
      }
      else
      {
        bullet.ParticleType = ParticleType.Normal;
      }
      
      bullet.Alignment = BulletAlignment;
    }
    #endregion

    /// <summary>
    /// A looping sound rises by 0.03 per update while firing and falls by 0.03 otherwise, clamped
    /// to 0..1, so it takes 34 updates to go from silent to full.
    /// </summary>
    public override void Update(ZGameTime zTime)
    {
      if (LoopSound)
      {
        if (shooting)
        {
          SoundVolume += 0.03f;
        }
        else
        {
          SoundVolume -= 0.03f;
        }

        SoundVolume = ZMath.KeepInsideBounds(SoundVolume, 0, 1f);
      }
      base.Update(zTime);
      // Cleared after the base update, so the next Update sees true only if Shoot ran in between.
      shooting = false;
    }
  }
}
