/*
 * Holds one public static Texture2D list that all code shares; it is null until assigned.
 */
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Raldevel.Common
{
    public static class StupidTextureHolder
    {
        public static List<Texture2D> UltimateTextureCollection;
    }
}
