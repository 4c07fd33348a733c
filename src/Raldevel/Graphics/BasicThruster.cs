/*
 * Emits engine particles from a mount point on a moving body. Elapsed frame time builds up in
 * engineLast, and one particle is spawned for each EngineParticleInterval of it. Spawn points are
 * spread between the body's last and current positions, so the trail stays even at any frame rate.
 */
using System;
using Microsoft.Xna.Framework;
using Raldevel.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using NFysics;
using NFysics.Common;


namespace Raldevel.Graphics{
	public class BasicThruster{
		public Vector3 MountPosition {get;set;}
		protected float engineLast = 0f;
        public float EngineParticleInterval {
            get { return engineParticleInterval; }
            // The low-quality setting is read only when the interval is assigned, and it doubles
            // the interval, which halves the particle rate.
            set { engineParticleInterval = GlobalSettings.GetSettings.HQParticles ? value : value * 2f; }
        }
		public float ThrustScatter = 50f;
        float engineParticleInterval = 0.005f;
		public float ParticleSpeed = 600f;
		public SpecialParticleType ParticleType = SpecialParticleType.Engine;
		public bool UseSpeed = true;
		
		public virtual void GenerateEngineParticles(ZGameTime zTime,CollisionBodyOnCoordinates body){
			
			// engineLast carries leftover time between frames. With F = 0.016 and an interval of
			// 0.005, the first call spawns 1 particle and leaves 0.011, and the next call spawns 3
			// (at 0.011, 0.006 and 0.001).
			if(engineLast >= 0f){
				//Was waaaay too much with multiple engines calculating same vector, moved it up.
				Vector3 mount = Vector3.Transform(MountPosition,body.Orientation);
				Vector3 pos = body.Position + mount;
	            Vector3 comp = body.LastPosition + mount;
				float mult = 0f;
                if(UseSpeed){
                    mult = GetSpeedStrenght(body);
                }
				for(;engineLast>=0f;engineLast-= EngineParticleInterval){
                    // Used as the lerp weight from the current position towards the last one, so
                    // 0.011 / 0.016 ≈ 0.69 places the particle about two thirds of the way back.
                    float comparisonValue = engineLast / zTime.F;
					Vector3 threstVel;
					// A scatter of zero skips the random vector entirely, giving a straight
					// exhaust.
					if(ThrustScatter == 0)threstVel = Vector3.Transform(new Vector3(0,0,ParticleSpeed)*mult,body.Orientation);
					else threstVel = Vector3.Transform(new Vector3(0,0,ParticleSpeed)*mult+ZRnd.G.NextNormalVector()*ThrustScatter,body.Orientation);
					StupidLinker.ParticleService.AddSpecialParticle(ParticleType, Vector3.Lerp(pos,comp,comparisonValue) + threstVel*(engineLast - zTime.F), threstVel);
				}
			}
			engineLast+= zTime.F;
		}
        
        /// <summary>
        /// A forward speed length of 0 gives 450 / 1300 ≈ 0.35, and a length of 850 gives 1.0, so a
        /// stationary engine still emits particles at about a third of full speed.
        /// </summary>
        protected virtual float GetSpeedStrenght(CollisionBodyOnCoordinates body)
        {
            return (450f + NMath.FlatVectorProjection(body.SpeedVector, body.Direction).Length()) / (1300f);
        }
    }
}
