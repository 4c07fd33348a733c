using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRel.Graphics
{
    /// <summary>
    /// Loads each texture and font once, over one long-lived content manager, and hands out
    /// its index in Textures or Fonts.
    /// </summary>
    public static class StupidTextureLinker
    {
        private static ContentManager content;
        private static readonly object loadLock = new object();
        private static readonly Dictionary<string, int> textureIndices = new Dictionary<string, int>();
        private static readonly Dictionary<string, int> fontIndices = new Dictionary<string, int>();
        private static readonly List<Texture2D> textures = new List<Texture2D>();
        private static readonly List<SpriteFont> fonts = new List<SpriteFont>();

        public static IList<Texture2D> Textures
        {
            get { return textures; }
        }

        public static IList<SpriteFont> Fonts
        {
            get { return fonts; }
        }

        /// <summary>
        /// Sets the content manager every texture and font is loaded through.
        /// </summary>
        public static void Initialize(ContentManager contentManager)
        {
            content = contentManager;
        }

        public static int LoadTexture(string name, TextureType type)
        {
            string path = (type == TextureType.Particle ? "particles/" : "sprites/") + name;
            lock (loadLock)
            {
                int index;
                if (!textureIndices.TryGetValue(path, out index))
                {
                    textures.Add(content.Load<Texture2D>(path));
                    index = textures.Count - 1;
                    textureIndices.Add(path, index);
                }
                return index;
            }
        }

        /// <summary>
        /// Loads the texture and gives its centre, the origin it is drawn around.
        /// </summary>
        public static int LoadTexture(string name, TextureType type, out Vector2 offset)
        {
            int index = LoadTexture(name, type);
            offset = new Vector2(textures[index].Width, textures[index].Height) / 2f;
            return index;
        }

        public static int LoadFont(string path)
        {
            lock (loadLock)
            {
                int index;
                if (!fontIndices.TryGetValue(path, out index))
                {
                    fonts.Add(content.Load<SpriteFont>(path));
                    index = fonts.Count - 1;
                    fontIndices.Add(path, index);
                }
                return index;
            }
        }
    }
}
