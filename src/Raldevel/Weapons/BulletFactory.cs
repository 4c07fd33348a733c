#region Using Statements

using System.IO;
using Microsoft.Xna.Framework;
using NFysics.Common;

#endregion

namespace Raldevel.Weapons
{
    /// <summary>
    /// The bullet and rocket presets of the enemies, and the glow sprites of the particle atlas.
    /// </summary>
    public static class BulletFactory
    {
        /// <summary>
        /// Colour of the glow under glowing bullets and rockets.
        /// </summary>
        public static readonly Color DefaultGlow = new Color(255, 255, 255, 128);

        /// <summary>
        /// Glow sprite in the particle atlas.
        /// </summary>
        public static readonly Rectangle GlowRect = new Rectangle(0, 0, 64, 64);

        /// <summary>
        /// Border sprite of glowing rockets in the particle atlas.
        /// </summary>
        public static readonly Rectangle RocketBorderRect = new Rectangle(64, 0, 64, 64);

        private static readonly string ammo = "ammo" + Path.DirectorySeparatorChar;

        public static BulletData CreateData(BulletTypeEnum type)
        {
            switch (type)
            {
                case BulletTypeEnum.GreenBullet:
                    return Data(10, "greenbullet", 0.3f, 8, BulletTypes.GlowingBullet, Color.LightGreen, Color.DarkGreen);
                case BulletTypeEnum.CyanBullet:
                    return Data(10, "cyanbullet", 0.3f, 8, BulletTypes.GlowingBullet, Color.Cyan, Color.DarkCyan);
                case BulletTypeEnum.RedBullet:
                    return Data(10, "redbullet", 0.3f, 8, BulletTypes.GlowingBullet, Color.Red, Color.DarkRed);
                case BulletTypeEnum.BlueBullet:
                    return Data(10, "bluebullet", 0.3f, 8, BulletTypes.GlowingBullet, Color.LightBlue, Color.DarkBlue);
                case BulletTypeEnum.FlowerBullet:
                    return Data(12, "flowerbullet", 0.35f, 9, BulletTypes.RotatingBullet, Color.White, Color.Pink);
                case BulletTypeEnum.EvilBullet:
                    return Data(12, "evilbullet", 0.35f, 9, BulletTypes.RotatingBullet, Color.White, Color.Purple);
                case BulletTypeEnum.BigRedBullet:
                    return Data(20, "redbullet", 0.55f, 15, BulletTypes.GlowingBullet, Color.Red, Color.DarkRed);
                case BulletTypeEnum.BigBlueBullet:
                    return Data(20, "bluebullet", 0.55f, 15, BulletTypes.GlowingBullet, Color.LightBlue, Color.DarkBlue);
                case BulletTypeEnum.BigGreenLaser:
                    return Laser(25, "greenlaser", 0.6f, 8, 60, Color.LightGreen);
                case BulletTypeEnum.ArrowBullet:
                    return Data(10, "arrowbullet", 0.3f, 7, BulletTypes.Basic, Color.White, Color.White);
                case BulletTypeEnum.TriangleShard:
                    return Data(8, "triangleshard", 0.25f, 6, BulletTypes.Basic, Color.White, Color.White);
                case BulletTypeEnum.ThreeShotBullet:
                    return Data(10, "threeshotbullet", 0.3f, 8, BulletTypes.Basic, Color.White, Color.White);
                case BulletTypeEnum.ChaingunBullet:
                    return Data(6, "chaingunbullet", 0.2f, 5, BulletTypes.Basic, Color.White, Color.White);
                case BulletTypeEnum.MediumLaser:
                    return Laser(15, "mediumlaser", 0.45f, 6, 40, Color.Red);
                case BulletTypeEnum.SmallLaser:
                    return Laser(10, "smalllaser", 0.3f, 5, 25, Color.Red);
                case BulletTypeEnum.BluePower:
                    return Data(30, "bluepower", 0.7f, 18, BulletTypes.GlowingBullet, Color.LightBlue, Color.Blue);
                case BulletTypeEnum.PinkTrail:
                    return Data(10, "pinktrail", 0.3f, 8, BulletTypes.Basic, Color.HotPink, Color.DeepPink);
                case BulletTypeEnum.PlasmaFlame:
                    return Data(2, "plasmaflame", 0.8f, 14, BulletTypes.PlasmaFlame, Color.LightBlue, Color.Blue);
                case BulletTypeEnum.EvilTriangle:
                    return Data(12, "eviltriangle", 0.35f, 9, BulletTypes.Basic, Color.White, Color.White);
                case BulletTypeEnum.EvilTriangleShard:
                    return Data(8, "eviltriangleshard", 0.25f, 6, BulletTypes.Basic, Color.White, Color.White);
                case BulletTypeEnum.PlasmaFlameStrong:
                    return Data(4, "plasmaflame", 1f, 18, BulletTypes.PlasmaFlame, Color.Orange, Color.Red);
                case BulletTypeEnum.TrailingArrowBullet:
                    return Data(12, "arrowbullet", 0.35f, 8, BulletTypes.Basic, Color.White, Color.White);
                case BulletTypeEnum.RearBullet:
                    return Data(10, "rearbullet", 0.3f, 8, BulletTypes.RearBullet, Color.Orange, Color.Red);
                case BulletTypeEnum.PinkTriangle:
                    return Data(10, "pinktriangle", 0.3f, 8, BulletTypes.Basic, Color.HotPink, Color.HotPink);
                case BulletTypeEnum.Violetbullet:
                    return Data(12, "violetbullet", 0.35f, 9, BulletTypes.GlowingBullet, Color.Violet, Color.DarkViolet);
                case BulletTypeEnum.PinkFlame:
                    return Data(5, "pinkflame", 0.8f, 14, BulletTypes.PlasmaFlame, Color.HotPink, Color.DeepPink);
                case BulletTypeEnum.WideAmmo:
                    return Data(12, "wideammo", 0.4f, 10, BulletTypes.Basic, Color.White, Color.White);
                case BulletTypeEnum.PurpleBall:
                    return Data(15, "purpleball", 0.45f, 12, BulletTypes.GlowingBullet, Color.MediumPurple, Color.Purple);
                case BulletTypeEnum.SmallPurpleBall:
                    return Data(8, "purpleball", 0.25f, 7, BulletTypes.GlowingBullet, Color.MediumPurple, Color.Purple);
                case BulletTypeEnum.YellowTrail:
                    return Data(10, "yellowtrail", 0.3f, 8, BulletTypes.Basic, Color.Yellow, Color.Orange);
                case BulletTypeEnum.YellowTriangle:
                    return Data(10, "yellowtriangle", 0.3f, 8, BulletTypes.Basic, Color.Yellow, Color.Yellow);
                case BulletTypeEnum.BigFlowerBullet:
                    return Data(20, "flowerbullet", 0.55f, 14, BulletTypes.RotatingBullet, Color.White, Color.Pink);
                default:
                    return Data(25, "redbullet", 0.6f, 16, BulletTypes.GlowingBullet, Color.OrangeRed, Color.DarkRed);
            }
        }

        /// <summary>
        /// Rocket presets; homing rockets get faster with difficulty.
        /// </summary>
        public static RocketData CreateRocketData(RocketTypeEnum type, int difficulty = 2)
        {
            switch (type)
            {
                case RocketTypeEnum.SmallRocket:
                    return Rocket(15, "simplerocket", 0.8f, 5, new SpeedData(500, 1100, 400, 1f), SecondaryTypes.GlowingRocket, 15);
                case RocketTypeEnum.Bomb:
                    return Rocket(25, "dabomb", 0.75f, 10, new SpeedData(500, 1100, 400, 1f), SecondaryTypes.GlowingRocket, 55);
                case RocketTypeEnum.Rocket:
                    return Rocket(20, "simplerocket", 1f, 6, new SpeedData(500, 1100, 400, 1f), SecondaryTypes.GlowingRocket, 20);
                case RocketTypeEnum.ForestRocket:
                    return Rocket(15, "forestrocket", 0.8f, 4.8f, new SpeedData(550, 1000, 500, 1f), SecondaryTypes.GlowingRocket, 15);
                case RocketTypeEnum.YellowRocket:
                    return Rocket(20, "yellowrocket", 0.8f, 6, new SpeedData(550, 1000, 500, 1f), SecondaryTypes.GlowingRocket, 20);
                case RocketTypeEnum.HomingSmallRocket:
                    return Rocket(15, "simplerocket", 0.8f, 5, new SpeedData(300 + 50 * difficulty, 1000, 500, 1f + 0.5f * difficulty),
                        SecondaryTypes.GlowingHomingRocket, 15);
                default:
                    return Rocket(20, "forestrocket", 1f, 6, new SpeedData(350 + 50 * difficulty, 1000, 500, 1f + 0.5f * difficulty),
                        SecondaryTypes.GlowingHomingRocket, 20);
            }
        }

        private static BulletData Data(float damage, string texture, float scale, float radius, BulletTypes types, Color color, Color fade)
        {
            return new BulletData(damage, ammo + texture, scale, radius, new SpeedData(500, 10000, 10000, 1f))
            {
                Types = types,
                Color = color,
                FadeToColor = fade
            };
        }

        private static BulletData Laser(float damage, string texture, float scale, float radius, float length, Color color)
        {
            BulletData data = Data(damage, texture, scale, radius, BulletTypes.Basic, color, color);
            data.BulletLenght = length;
            return data;
        }

        private static RocketData Rocket(float damage, string model, float scale, float radius, SpeedData speed, SecondaryTypes types, float explosionRadius)
        {
            return new RocketData(damage, model, scale, radius, speed)
            {
                Types = types,
                GlowColor = Color.DarkRed,
                ExplosionRadius = explosionRadius
            };
        }
    }
}
