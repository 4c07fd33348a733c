using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using SkinnedModel;
using StbTrueTypeSharp;

namespace DordeRel.Common
{
    /// <summary>
    /// The game's content manager. It loads a built asset (.xnb) when there is one, else data from a
    /// plain XML file, else a blank placeholder of the asked type, so that the game runs without its art.
    /// </summary>
    public class ZContentManager : ContentManager
    {
        private const int PlaceholderSize = 64;
        private const float BoxHalfSize = 10f;
        private const string PlaceholderFontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        private const float PlaceholderFontHeight = 28f;
        private const int PlaceholderFontTextureSize = 512;
        private readonly Dictionary<string, object> assets = new Dictionary<string, object>();

        public ZContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        { }

        public override T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, name);
            if (File.Exists(path + ".xnb"))
                return base.Load<T>(name);

            lock (assets)
            {
                object asset;
                if (!assets.TryGetValue(name, out asset))
                {
                    if (File.Exists(path + ".xml"))
                        asset = ReadXml(typeof(T), path + ".xml");
                    else
                        asset = CreatePlaceholder(typeof(T), name);
                    assets.Add(name, asset);
                }
                return (T)asset;
            }
        }

        public override void Unload()
        {
            lock (assets)
            {
                foreach (object asset in assets.Values)
                {
                    IDisposable disposable = asset as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
                assets.Clear();
            }
            base.Unload();
        }

        private static object ReadXml(Type type, string file)
        {
            using (FileStream stream = File.OpenRead(file))
                return new XmlSerializer(type).Deserialize(stream);
        }

        private GraphicsDevice Device
        {
            get { return ((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice; }
        }

        private object CreatePlaceholder(Type type, string name)
        {
            if (type == typeof(Texture2D) || type == typeof(Texture))
                return CreateFlatTexture(Device, NameColour(name));
            if (type == typeof(SpriteFont))
            {
                if (File.Exists(PlaceholderFontFile))
                    return CreateBakedFont(Device, File.ReadAllBytes(PlaceholderFontFile));
                return CreateBoxFont(CreateFlatTexture(Device, Color.White));
            }
            if (type == typeof(Model))
            {
                string declaration = Path.Combine(AppContext.BaseDirectory, RootDirectory, name + ".skinned.xml");
                if (File.Exists(declaration))
                    return CreateSkinnedBoxModel(Device, (SkinnedModelDeclaration)ReadXml(typeof(SkinnedModelDeclaration), declaration));
                return CreateBoxModel(Device);
            }
            if (type == typeof(SoundEffect))
                return new SoundEffect(new byte[2205 * 2], 22050, AudioChannels.Mono);
            if (type == typeof(Effect))
                return new SpriteEffect(Device);
            throw new ContentLoadException("No content file for " + name + " (" + type.Name + ")");
        }

        private static Texture2D CreateFlatTexture(GraphicsDevice device, Color colour)
        {
            Texture2D texture = new Texture2D(device, PlaceholderSize, PlaceholderSize);
            Color[] pixels = new Color[PlaceholderSize * PlaceholderSize];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = colour;
            texture.SetData(pixels);
            return texture;
        }

        /// <summary>
        /// One light colour derived from the asset name, half transparent and premultiplied as SpriteBatch's
        /// default blend expects, so that different assets (a button's states) can be told apart.
        /// </summary>
        private static Color NameColour(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
                hash = (hash ^ c) * 16777619;
            return new Color(64 + (int)(hash % 192), 64 + (int)(hash / 192 % 192), 64 + (int)(hash / 192 / 192 % 192)) * 0.5f;
        }

        /// <summary>
        /// A font of the placeholder characters, rasterized from a TrueType file at one size.
        /// </summary>
        private static SpriteFont CreateBakedFont(GraphicsDevice device, byte[] ttf)
        {
            const int size = PlaceholderFontTextureSize;
            List<char> characters = PlaceholderCharacters();
            char first = characters[0];
            byte[] bitmap = new byte[size * size];
            StbTrueType.stbtt_bakedchar[] baked = new StbTrueType.stbtt_bakedchar[characters[characters.Count - 1] - first + 1];
            StbTrueType.stbtt_BakeFontBitmap(ttf, 0, PlaceholderFontHeight, bitmap, size, size, first, baked.Length, baked);

            Color[] pixels = new Color[bitmap.Length];
            for (int i = 0; i < bitmap.Length; i++)
                pixels[i] = new Color(bitmap[i], bitmap[i], bitmap[i], bitmap[i]);
            Texture2D texture = new Texture2D(device, size, size);
            texture.SetData(pixels);

            float ascent = 0, descent = 0;
            foreach (StbTrueType.stbtt_bakedchar glyph in baked)
            {
                ascent = Math.Max(ascent, -glyph.yoff);
                descent = Math.Max(descent, glyph.yoff + glyph.y1 - glyph.y0);
            }
            int baseline = (int)Math.Ceiling(ascent);

            List<Rectangle> bounds = new List<Rectangle>();
            List<Rectangle> cropping = new List<Rectangle>();
            List<Vector3> kerning = new List<Vector3>();
            foreach (char c in characters)
            {
                StbTrueType.stbtt_bakedchar glyph = baked[c - first];
                bounds.Add(new Rectangle(glyph.x0, glyph.y0, glyph.x1 - glyph.x0, glyph.y1 - glyph.y0));
                cropping.Add(new Rectangle((int)Math.Round(glyph.xoff), baseline + (int)Math.Round(glyph.yoff), glyph.x1 - glyph.x0, glyph.y1 - glyph.y0));
                kerning.Add(new Vector3(0, glyph.xadvance, 0));
            }
            return new SpriteFont(texture, bounds, cropping, characters, baseline + (int)Math.Ceiling(descent), 0, kerning, '?');
        }

        /// <summary>
        /// A font whose every printable character is a plain box of the texture; a space is empty.
        /// </summary>
        private static SpriteFont CreateBoxFont(Texture2D texture)
        {
            List<Rectangle> bounds = new List<Rectangle>();
            List<Rectangle> cropping = new List<Rectangle>();
            List<char> characters = PlaceholderCharacters();
            List<Vector3> kerning = new List<Vector3>();
            foreach (char c in characters)
            {
                bounds.Add(c == ' ' ? Rectangle.Empty : new Rectangle(0, 0, 8, 14));
                cropping.Add(new Rectangle(0, 2, 8, 14));
                kerning.Add(new Vector3(1, 8, 1));
            }
            return new SpriteFont(texture, bounds, cropping, characters, 18, 0, kerning, '?');
        }

        /// <summary>
        /// The printable characters of the placeholder fonts: ASCII and Latin-1.
        /// </summary>
        private static List<char> PlaceholderCharacters()
        {
            List<char> characters = new List<char>();
            for (char c = ' '; c <= 'ÿ'; c++)
            {
                if (c <= '~' || c >= '¡')
                    characters.Add(c);
            }
            return characters;
        }

        /// <summary>
        /// A plain box mesh drawn with a BasicEffect.
        /// </summary>
        private static Model CreateBoxModel(GraphicsDevice device)
        {
            List<VertexPositionNormalTexture> vertices = BoxVertices();
            Model model = CreateModel(device, vertices.ToArray(), new BasicEffect(device));
            ((BasicEffect)model.Meshes[0].Effects[0]).EnableDefaultLighting();
            return model;
        }

        /// <summary>
        /// A box mesh bound to the first of the declared bones, drawn with a SkinnedEffect, whose tag is
        /// the skinning data of a still skeleton with the declared animation clips.
        /// </summary>
        private static Model CreateSkinnedBoxModel(GraphicsDevice device, SkinnedModelDeclaration declared)
        {
            List<VertexPositionNormalTexture> box = BoxVertices();
            SkinnedVertex[] vertices = new SkinnedVertex[box.Count];
            for (int i = 0; i < box.Count; i++)
                vertices[i] = new SkinnedVertex { Position = box[i].Position, Normal = box[i].Normal, TextureCoordinate = box[i].TextureCoordinate, BlendWeight = Vector4.UnitX };
            SkinnedEffect effect = new SkinnedEffect(device);
            effect.EnableDefaultLighting();
            Model model = CreateModel(device, vertices, effect);

            List<Matrix> pose = new List<Matrix>();
            List<int> hierarchy = new List<int>();
            List<Keyframe> keyframes = new List<Keyframe>();
            for (int bone = 0; bone < declared.Bones; bone++)
            {
                pose.Add(Matrix.Identity);
                hierarchy.Add(bone - 1);
                keyframes.Add(new Keyframe(bone, TimeSpan.Zero, Matrix.Identity));
            }
            Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
            foreach (string clip in declared.Clips)
                clips.Add(clip, new AnimationClip(TimeSpan.FromSeconds(1), keyframes));
            model.Tag = new SkinningData(clips, pose, pose, hierarchy);
            return model;
        }

        private static List<VertexPositionNormalTexture> BoxVertices()
        {
            List<VertexPositionNormalTexture> vertices = new List<VertexPositionNormalTexture>();
            Vector3[] normals = { Vector3.Up, Vector3.Down, Vector3.Left, Vector3.Right, Vector3.Forward, Vector3.Backward };
            const float half = BoxHalfSize;
            foreach (Vector3 normal in normals)
            {
                Vector3 side1 = new Vector3(normal.Y, normal.Z, normal.X);
                Vector3 side2 = Vector3.Cross(normal, side1);
                vertices.Add(new VertexPositionNormalTexture((normal - side1 - side2) * half, normal, new Vector2(0, 0)));
                vertices.Add(new VertexPositionNormalTexture((normal - side1 + side2) * half, normal, new Vector2(0, 1)));
                vertices.Add(new VertexPositionNormalTexture((normal + side1 + side2) * half, normal, new Vector2(1, 1)));
                vertices.Add(new VertexPositionNormalTexture((normal + side1 - side2) * half, normal, new Vector2(1, 0)));
            }
            return vertices;
        }

        private static Model CreateModel<T>(GraphicsDevice device, T[] vertices, Effect effect) where T : struct, IVertexType
        {
            List<short> indices = new List<short>();
            for (short first = 0; first < vertices.Length; first += 4)
                indices.AddRange(new short[] { first, (short)(first + 1), (short)(first + 2), first, (short)(first + 2), (short)(first + 3) });

            ModelMeshPart part = new ModelMeshPart
            {
                VertexBuffer = new VertexBuffer(device, typeof(T), vertices.Length, BufferUsage.WriteOnly),
                IndexBuffer = new IndexBuffer(device, IndexElementSize.SixteenBits, indices.Count, BufferUsage.WriteOnly),
                NumVertices = vertices.Length,
                PrimitiveCount = indices.Count / 3
            };
            part.VertexBuffer.SetData(vertices);
            part.IndexBuffer.SetData(indices.ToArray());

            ModelBone bone = new ModelBone { Name = "root", Index = 0, Transform = Matrix.Identity, ModelTransform = Matrix.Identity };
            ModelMesh mesh = new ModelMesh(device, new List<ModelMeshPart> { part })
            {
                Name = "box",
                ParentBone = bone,
                BoundingSphere = new BoundingSphere(Vector3.Zero, BoxHalfSize * (float)Math.Sqrt(3))
            };
            bone.AddMesh(mesh);
            part.Effect = effect;

            Model model = new Model(device, new List<ModelBone> { bone }, new List<ModelMesh> { mesh });
            model.Root = bone;
            return model;
        }
    }

    /// <summary>
    /// Declares a placeholder model as skinned: its bone count and animation clip names.
    /// </summary>
    public class SkinnedModelDeclaration
    {
        public int Bones;
        public List<string> Clips;
    }

    /// <summary>
    /// A vertex of a skinned placeholder mesh.
    /// </summary>
    public struct SkinnedVertex : IVertexType
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public Byte4 BlendIndices;
        public Vector4 BlendWeight;

        private static readonly VertexDeclaration declaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
            new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(32, VertexElementFormat.Byte4, VertexElementUsage.BlendIndices, 0),
            new VertexElement(36, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0));

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return declaration; }
        }
    }
}
