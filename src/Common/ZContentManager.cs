using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRel.Common
{
    /// <summary>
    /// The game's content manager. It loads a built asset (.xnb) when there is one, else data from a
    /// plain XML file, else a blank placeholder of the asked type, so that the game runs without its art.
    /// </summary>
    public class ZContentManager : ContentManager
    {
        private const int PlaceholderSize = 64;
        private readonly Dictionary<string, object> assets = new Dictionary<string, object>();

        public ZContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        { }

        public override T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            string path = Path.Combine(RootDirectory, name);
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
                return CreateWhiteTexture(Device);
            if (type == typeof(SpriteFont))
                return CreateBoxFont(CreateWhiteTexture(Device));
            if (type == typeof(Model))
                return CreateBoxModel(Device);
            if (type == typeof(SoundEffect))
                return new SoundEffect(new byte[2205 * 2], 22050, AudioChannels.Mono);
            if (type == typeof(Effect))
                return new SpriteEffect(Device);
            throw new ContentLoadException("No content file for " + name + " (" + type.Name + ")");
        }

        private static Texture2D CreateWhiteTexture(GraphicsDevice device)
        {
            Texture2D texture = new Texture2D(device, PlaceholderSize, PlaceholderSize);
            Color[] pixels = new Color[PlaceholderSize * PlaceholderSize];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = Color.White;
            texture.SetData(pixels);
            return texture;
        }

        /// <summary>
        /// A font whose every printable character is a plain box of the texture; a space is empty.
        /// </summary>
        private static SpriteFont CreateBoxFont(Texture2D texture)
        {
            List<Rectangle> bounds = new List<Rectangle>();
            List<Rectangle> cropping = new List<Rectangle>();
            List<char> characters = new List<char>();
            List<Vector3> kerning = new List<Vector3>();
            for (char c = ' '; c <= 'ÿ'; c++)
            {
                if (c > '~' && c < '¡')
                    continue;
                characters.Add(c);
                bounds.Add(c == ' ' ? Rectangle.Empty : new Rectangle(0, 0, 8, 14));
                cropping.Add(new Rectangle(0, 2, 8, 14));
                kerning.Add(new Vector3(1, 8, 1));
            }
            return new SpriteFont(texture, bounds, cropping, characters, 18, 0, kerning, '?');
        }

        /// <summary>
        /// A plain box mesh drawn with a BasicEffect.
        /// </summary>
        private static Model CreateBoxModel(GraphicsDevice device)
        {
            List<VertexPositionNormalTexture> vertices = new List<VertexPositionNormalTexture>();
            List<short> indices = new List<short>();
            Vector3[] normals = { Vector3.Up, Vector3.Down, Vector3.Left, Vector3.Right, Vector3.Forward, Vector3.Backward };
            const float half = 10f;
            foreach (Vector3 normal in normals)
            {
                Vector3 side1 = new Vector3(normal.Y, normal.Z, normal.X);
                Vector3 side2 = Vector3.Cross(normal, side1);
                short first = (short)vertices.Count;
                vertices.Add(new VertexPositionNormalTexture((normal - side1 - side2) * half, normal, new Vector2(0, 0)));
                vertices.Add(new VertexPositionNormalTexture((normal - side1 + side2) * half, normal, new Vector2(0, 1)));
                vertices.Add(new VertexPositionNormalTexture((normal + side1 + side2) * half, normal, new Vector2(1, 1)));
                vertices.Add(new VertexPositionNormalTexture((normal + side1 - side2) * half, normal, new Vector2(1, 0)));
                indices.AddRange(new short[] { first, (short)(first + 1), (short)(first + 2), first, (short)(first + 2), (short)(first + 3) });
            }

            ModelMeshPart part = new ModelMeshPart
            {
                VertexBuffer = new VertexBuffer(device, typeof(VertexPositionNormalTexture), vertices.Count, BufferUsage.WriteOnly),
                IndexBuffer = new IndexBuffer(device, IndexElementSize.SixteenBits, indices.Count, BufferUsage.WriteOnly),
                NumVertices = vertices.Count,
                PrimitiveCount = indices.Count / 3
            };
            part.VertexBuffer.SetData(vertices.ToArray());
            part.IndexBuffer.SetData(indices.ToArray());

            ModelBone bone = new ModelBone { Name = "root", Index = 0, Transform = Matrix.Identity, ModelTransform = Matrix.Identity };
            ModelMesh mesh = new ModelMesh(device, new List<ModelMeshPart> { part })
            {
                Name = "box",
                ParentBone = bone,
                BoundingSphere = new BoundingSphere(Vector3.Zero, half * (float)Math.Sqrt(3))
            };
            bone.AddMesh(mesh);
            BasicEffect effect = new BasicEffect(device);
            effect.EnableDefaultLighting();
            part.Effect = effect;

            Model model = new Model(device, new List<ModelBone> { bone }, new List<ModelMesh> { mesh });
            model.Root = bone;
            return model;
        }
    }
}
