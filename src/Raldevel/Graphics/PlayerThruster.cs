/*
 * Builds the list of thrusters for a player ship from the number in its type name. Each case sets
 * the emitter class, mount position, particle speed and scatter, and twin emitters also get a
 * separation. After the switch, every emitter's particle type is set to OrangeFire.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.Common;

namespace Raldevel.Graphics
{
    public static class PlayerThruster
    {
        /// <summary>
        /// 0.002 s between particles allows up to 500 particles per second per emitter.
        /// </summary>
        private const float interval = 0.002f;
        private const float particleSpeed = 500.0f;
        private const float thrustScatter = 0.0f;
        /// <summary>
        /// Most mount positions are multiplied by this factor, but the case 4 mounts are used as
        /// written.
        /// </summary>
        private const float inchConversion = 1.9124999f;

        public static System.Collections.Generic.List<BasicThruster> GeneratePlayerEngine(string shipType)
        {
            // The characters after the first four are parsed as the index, so "ship12" gives 12. A
            // name shorter than four characters, or one whose tail is not a number, throws.
            int index = int.Parse(shipType.Substring(4));
            return GeneratePlayerEngine(index);
        }

        private static List<BasicThruster> GeneratePlayerEngine(int index)
        {
            List<BasicThruster> engines = new List<BasicThruster>();
            // Indices with no case, such as 0 or 16, fall through and return an empty list.
            switch (index)
            {
                case 1:
                    // Single-exhaust ships use PlayerSingleThruster, and twin-exhaust ships use
                    // PlayerTwinThruster with a Separation between the two nozzles.
                    engines.Add(new PlayerSingleThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 12.16f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter });
                    break;
                case 2:
                    engines.Add(new PlayerTwinThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 14.22f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter, Separation = 7.2f});
                    break;
                case 3:
                    engines.Add(new PlayerTwinThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 14.22f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter, Separation = 8.6f });
                    break;
                case 4:
                    // Ship 4 is the only one with two emitters: a faster single centre exhaust at
                    // 750 and a twin pair set much wider apart.
                    engines.Add(new PlayerSingleThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 3.75f, 11.25f), ParticleSpeed = 750.0f, ThrustScatter = thrustScatter });
                    engines.Add(new PlayerTwinThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 1, 15.9f), ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter, Separation = 43.8f });
                    break;
                case 5:
                    engines.Add(new PlayerTwinThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 2, 10f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter, Separation = 9.7155f });
                    break;
                case 6:
                    engines.Add(new PlayerTwinThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 10.15f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter, Separation = 10});
                    break;
                case 7:
                    engines.Add(new PlayerTwinThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 8.46f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter, Separation = 19.278f});
                    break;
                case 8:
                    engines.Add(new PlayerSingleThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 8.61f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter });
                    break;
                case 9:
                    engines.Add(new PlayerTwinThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 7.82f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter, Separation = 10.36575f });
                    break;
                case 10:
                    engines.Add(new PlayerSingleThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 10.72f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter });
                    break;
                case 13:
                    engines.Add(new PlayerSingleThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 13.125f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter });
                    break;
                // Ships 11, 14 and 15 share the same single mount.
                case 14:
                case 15:
                case 11:
                    engines.Add(new PlayerSingleThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 10.56f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter });
                    break;
                case 12:
                    engines.Add(new PlayerSingleThruster() { EngineParticleInterval = interval, MountPosition = new Vector3(0, 0, 12.6f) * inchConversion, ParticleSpeed = particleSpeed, ThrustScatter = thrustScatter });
                    break;
            }
            foreach (var item in engines)
            {
                // This runs after construction, so it overrides whatever particle type the
                // thrusters had before.
                item.ParticleType = SpecialParticleType.OrangeFire;
            }
            return engines;
        }
    }
}
