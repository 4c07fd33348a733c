using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics.Bloom;

namespace DordeRel.Graphics
{
    /// <summary>
    /// Organizes items to draw and handles rendering them
    /// </summary>
    public class GraphicsContainer : ZComponent, IGraphicsContainerService
    {
        protected ICameraService cameraManagerService;
        /// <summary>
        ///  List of objects to draw that are organized by the DrawOrder value. First list is DrawOrder 1 and so on. 
        ///  Do not let any of the lists be null
        /// </summary>
        private readonly List<ICanDraw>[] objects = new List<ICanDraw>[18];
        private BloomComponent bloom;
        private bool first = true;
        private Viewport gameArea;
        private readonly GraphicsDevice graphicsDevice;
        private bool initialized = false;
        /// <summary>
        /// The view port for the size of the game
        /// </summary>
        public Viewport GameArea
        {
            get { return gameArea; }
            set
            {
                gameArea = value;
                if (bloom != null && initialized)
                {
                    bloom.SetView(GameArea);
                    bloom.LoadContent();
                }
            }
        }

        private Viewport uiArea;
        private Viewport backArea;

        /// <summary>
        /// The view port for UI elements to draw on
        /// </summary>
        public Viewport UIArea
        {
            get { return uiArea; }
            set { uiArea = value; BackArea = value; }
        }

        public Viewport BackArea
        {
            get { return backArea; }
            set { backArea = value; }
        }     

        public Color BackColor { get; set; }

        #region Constructor
        /// <summary>
        /// The constructor; Sets up the object lists automatically and order in the services
        /// </summary>
        /// <param name="graphicsDevice">GDM</param>
        /// <param name="spriteBatch">sprite batcher</param>
        public GraphicsContainer(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            this.graphicsDevice = graphicsDevice;
            BackColor = Color.Black;
            try {
                GameArea = new Viewport(graphicsDevice.PresentationParameters.Bounds);
                UIArea = new Viewport(graphicsDevice.PresentationParameters.Bounds);
            }
            catch (System.Exception) {
                GameArea = new Viewport(new Rectangle(0, 0, 640, 480));
                UIArea = new Viewport(new Rectangle(0, 0, 640, 480));
            }

            for (int i = 0; i < objects.Length; ++i)
            {
                objects[i] = new List<ICanDraw>(256);
            }
            Z.Services.AddService(typeof(IGraphicsContainerService), this);
        }

        /// <summary>
        /// The constructor; Sets up the object lists automatically and order in the services
        /// </summary>
        /// <param name="graphicsDevice">GDM</param>
        /// <param name="spriteBatch">sprite batcher</param>
        public GraphicsContainer(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, ContentManager content, bool useBloom)
        {
            this.graphicsDevice = graphicsDevice;
            try {
                GameArea = graphicsDevice.Viewport;
                UIArea = graphicsDevice.Viewport;
            }
            catch (System.Exception) {
                GameArea = new Viewport(new Rectangle(0, 0, 640, 480));
                UIArea = new Viewport(new Rectangle(0, 0, 640, 480));
            }

            for (int i = 0; i < objects.Length; ++i)
            {
                objects[i] = new List<ICanDraw>(256);
            }
            Z.Services.AddService(typeof(IGraphicsContainerService), this);

            if (useBloom) bloom = new BloomComponent(content);
        }
        #endregion

        /// <summary>
        /// Adds an object to the object list to draw. Determines where to draw at from ICanDraw.DrawOrder
        /// </summary>
        /// <param name="obj">the object to draw</param>
        public void AddObject(ICanDraw obj)
        {
            if (obj == null || objects[(int)(obj.DrawOrder)].Contains(obj)) return;
            objects[(int)(obj.DrawOrder)].Add(obj);
        }

        /// <summary>
        /// Cleanup
        /// </summary>
        public override void Dispose()
        {
            Z.Services.RemoveService(typeof(IGraphicsContainerService));
        }
        public override void Update(ZGameTime zTime)
        {

        }
        public override void Initialize()
        {
            cameraManagerService = (ICameraService)Z.Services.GetService(typeof(ICameraService));
            if (bloom != null)
            {
                bloom.SetView(GameArea);
                AddObject(bloom);
                bloom.Settings = BloomSettings.PresetSettings[6];
                bloom.Initialize();
            }
            initialized = true;
        }
        /// <summary>
        /// Draws everything in order
        /// </summary>
        /// <param name="gameTime">the current game time</param>
        public void Draw(GameTime gameTime)
        {
            if (first)
            { //probably bad, but it works. It's here because the lists aren't initialized until everything Loads, and that's not until the game starts
                foreach (List<ICanDraw> olist in objects)
                {
                    olist.Reverse();
                }
                first = false;
            }
            bool doBloom = false;
            ResetDevice();
            AssignViewPort(new Viewport(Z.DisplayArea));
            Z.GraphicsDevice.Clear(BackColor);
            for (int i = 0; i < objects.Length; ++i)
            {
                if (i >= 15) AssignViewPort(UIArea);
                else if (i <= 0) AssignViewPort(backArea);
                else if (!doBloom)
                {
                    ResetDevice();
                    doBloom = true;
                    AssignViewPort(GameArea);
                    if (bloom != null)
                    {
                        bloom.BeginDraw();
                        Z.GraphicsDevice.Clear(BackColor);
                    }
                }
                for (int j = objects[i].Count - 1; j >= 0; --j)
                {
                    if (objects[i][j].HasExpired)
                    {
                        objects[i].RemoveAt(j);
                    }
                    else if (objects[i][j].Visible)
                    {
                        objects[i][j].Draw(gameTime, cameraManagerService.CurrentCamera);
                    }
                }
            }
        }

        private void AssignViewPort(Viewport viewport)
        {
            if(viewport.Height > 0 && viewport.Width > 0 && viewport.Height <= Z.DisplayArea.Height && viewport.Width <= Z.DisplayArea.Width)
            {
                Z.GraphicsDevice.Viewport = viewport;
            }
        }

        private void ResetDevice()
        {
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.BlendState = BlendState.NonPremultiplied;
            Z.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
        }
    }
}
