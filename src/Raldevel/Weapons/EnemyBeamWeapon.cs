/*
 * Enemy beam weapons that show a thin warning beam before the real one. EnemyBeamWeapon builds a
 * second Beam from the "beamwarning" model and registers it with the graphics container on its
 * first Update. Each frame it sizes that beam from the owning EnemyShip's Warning alpha through
 * WaveMath, and hides it when there is no live warning. Its damage reaches up to four times Damage
 * while the main beam has only just started hitting. Boss03Beam puts an extra orientation matrix
 * in front of the inherited one and can clone itself with the same firing settings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Common;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Physics;
using NFysics;

namespace Raldevel.Weapons
{
    public class EnemyBeamWeapon : BeamWeapon
    {
        protected readonly IDamageable ownerO;
        protected float timer = -0.5f;
        protected bool warningInitialized;
        public Beam WarningBeam;

        public EnemyBeamWeapon(float damagePerSecond, ContentManager content, Alignment alignment, string textureName,
            string soundName, IDamageable owner)
            : base(damagePerSecond, content, alignment, textureName, soundName, owner)
        {
            // Kept as IDamageable, but Update reads it as an EnemyShip to get its Warning.
            ownerO = owner;
            WarningBeam = new Beam(new BeamModel("beamwarning", content))
                              {
                                  HalfWidth = 8f,
                                  Alignment = Alignment.HitPlayerOnly,
                                  DamageValue = Damage
                              };
            WarningBeam.Owner = owner.Id;
            var z = Owner;
            cachebody = owner.CollisionBody;
        }

        public override void Update(ZGameTime zTime)
        {
            base.Update(zTime);
            if (!warningInitialized)
            {
                // The flag is set first, so the warning beam is added to the graphics container
                // only once, on the first Update.
                warningInitialized = true;
                var graphicsContainerService =
                    Z.Services.GetService(typeof (IGraphicsContainerService)) as IGraphicsContainerService;
                graphicsContainerService.AddObject(WarningBeam);
            }
            if (((ownerO as Units.EnemyShips.EnemyShip).Warning != null) && !((ownerO as Units.EnemyShips.EnemyShip).Warning.HasExpired))
            {
                // Maps Warning.Alpha onto WaveMath's input: alpha 1/3 gives 0 and alpha 2/3 gives
                // 0.5, so the warning beam has a non-zero size only while alpha lies strictly
                // between those two values.
                timer = (ownerO as Units.EnemyShips.EnemyShip).Warning.Alpha*1.5f - 0.5f;
            }
            else
            {
                timer = 0f;
                WarningBeam.Visible = false;
                return;
            }


            WarningBeam.Orientation = ownerO.CollisionBody.OrientationYaw;
            WarningBeam.Position = ownerO.CollisionBody.Position + Vector3.Transform(MountPosition, WarningBeam.Orientation);
            float num;
            float scale = WaveMath(timer, 1f);
            num = scale;
            // The length argument uses the distance to the EndPoint from the previous frame,
            // because EndPoint is recomputed on the next line. The first and third arguments both
            // follow the pulse.
            WarningBeam.SetScale(scale*beamScale*0.6f, Vector3.Distance(WarningBeam.Position, WarningBeam.EndPoint)/1000f/2.54f, num);
            // The end point is placed 1000 units along local -Z of the owner's yaw.
            WarningBeam.EndPoint = WarningBeam.Position + Vector3.Transform(new Vector3(0, 0, -1000f), WarningBeam.Orientation);
            WarningBeam.Update(zTime);
            if (scale > 0)
            {
                WarningBeam.Visible = true;
            }
            else
            {
                WarningBeam.Visible = false;
            }
        }

        protected override float GetDamage()
        {
            // The multiplier 4 - BeenHittingSomething*40 is held within 0.5 and 4. A value of 0
            // gives four times Damage, 0.05 gives twice Damage, and 0.0875 or more gives half.
            return Damage*ZMath.KeepInsideBounds(4 - beam.BeenHittingSomething*40, 0.5f, 4);
        }

        public override void Expired()
        {
            // The warning beam is a separate object in the graphics container, so it is expired
            // here together with the weapon.
            WarningBeam.HasExpired = true;
            base.Expired();
        }

        /// <summary>
        /// Pulse shape. It sets s = 1 - untilFire/(interval/2) for untilFire in [0, interval/2] and
        /// returns 6.7*s*(s-1)^2. The result is 0 at both ends and peaks near 0.99 at s = 1/3,
        /// which is untilFire = interval/3. Outside that range it returns 0.
        /// </summary>
        private static float WaveMath(float untilFire, float interval)
        {
            var scaling = untilFire/(interval/2f);
            if (scaling > 1 || scaling < 0)
                return 0;
            scaling = 1 - scaling;
            return scaling*(scaling - 1)*(scaling - 1)*6.7f;
        }
    }

    public class Boss03Beam : EnemyBeamWeapon
    {
        public Matrix OrientationModifier { get; set; }

        private readonly string textureName;

        public Boss03Beam(float damagePerSecond, ContentManager content, Alignment alignment, string textureName,
            string soundName, IDamageable owner)
            : base(damagePerSecond, content, alignment, textureName, soundName, owner)
        {
            this.textureName = textureName;
        }

        protected override Matrix GetOrientation(CollisionBodyOnCoordinates body)
        {
            // XNA multiplies row vectors, so OrientationModifier acts on a point before the
            // inherited orientation does, in the beam's local frame. If the property is never set,
            // it holds the all-zero default Matrix, not Identity.
            return OrientationModifier*base.GetOrientation(body);
        }
        
        public Boss03Beam Clone(ContentManager content)
        {
            // The clone copies damage, alignment, texture, sound, owner, boot time, mount position
            // and beam scale. It forces one bullet and a white colour, and it leaves
            // OrientationModifier unset.
            Boss03Beam newbp = new Boss03Beam(Damage, content, beam.Alignment, textureName, Sound, ownerO)
                                   {
                                       BulletCount = 1,
                                       Color = new Color(255, 255, 255),
                                       BootTime = BootTime,
                                       MountPosition = MountPosition,
                                       BeamScale = BeamScale,
                                   };
            return newbp;
        }
    }
}
