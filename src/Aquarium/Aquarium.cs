/*
 * Runs an aquarium simulation on the XNA game loop. LoadContent picks a render size from the
 * display mode and shows a splash with "loading". It then builds four scenes and a pool of fish
 * per type, and Randomize chooses a scene and which pooled fish are active. Update stays on the
 * control screen until A on any of four gamepads, or Space, is newly pressed; after that it
 * advances the scene, each active fish and the menu. Draw follows the same split, and when
 * multiSample is set it renders into an oversized target and scales it down to the screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aquarium {
    public class Aquarium:Game
    {
        GraphicsDeviceManager graphics;
        public SpriteBatch SpriteBatch;
        public SceneModule[] Scenes;
        public SceneModule Scene;
        /// <summary>
        /// Index into Scenes of the scene in use; Randomize overwrites it and sets it to 0 for the
        /// first tank.
        /// </summary>
        public int ActiveScene = 1;
        /// <summary>
        /// True only when the display is narrower than 800 pixels; the simulation is then drawn at
        /// double size and scaled down in Draw.
        /// </summary>
        bool multiSample = false;
        public int Width;
        public int Height;
        /// <summary>
        /// Back buffer size; on displays at least 800 wide these are replaced by the computed
        /// render size.
        /// </summary>
        private int realWidth;
        private int realHeight;
        private float aspect;
        private RenderTarget2D renderTarget;
        private DepthStencilBuffer DSB;
        private DepthStencilBuffer oldDSB;
        bool changedScreenMode = false;
        public float AspectRatio;
        public Matrix CameraView;
        public Matrix CameraProjection;
        bool loadedContent = false;
        private bool firstTank = true;
        public List<Fish> ActiveFish;
        /// <summary>
        /// Pool indexed [type, slot], fishTypes rows of MaxFish each; the first FishCount[type]
        /// slots of a row are the ones currently in ActiveFish.
        /// </summary>
        public Fish[,] Fishes;
        private int fishTypes = 6;
        public int MaxFish = 9;
        public int[] FishCount;
        public int MaxTotalFish = 17;
        /// <summary>
        /// Seconds, compared with total game time in Update.
        /// </summary>
        private int timeLimit = 240;
        /// <summary>
        /// Vertical field of view in degrees.
        /// </summary>
        public float FieldOfView = 20;
        public float TankWidth;
        public float TankHeight = 50;
        public float TankDepth;
        public float NearClipPlane;
        public float FarClipPlane;
        public float CamDist;
        public bool ControlScreen = true;
        bool justStarted = true;
        System.Random random;
        MenuModule menu;
        Texture2D splash;
        SpriteFont loading;
        Texture2D aButtonImage;

        public Aquarium()
        {
            Components.Add(new GamerServicesComponent(this));
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";            
        }

        protected override void Initialize() {            
            random = new System.Random();           
            base.Initialize();
        }
        /// <summary>
        /// CamDist is the distance at which a plane TankHeight tall exactly fills the vertical
        /// view. The camera sits that far in front of the tank's front face at z = TankDepth/2, and
        /// the far plane reaches its back face. For example, height 50 and FOV 20 give tan(10°) ≈
        /// 0.176, CamDist ≈ 141.8, camera z ≈ 166.8, near ≈ 136.8 and far ≈ 191.8.
        /// </summary>
        public void SetupCamera(float tankHeight) {
            TankHeight = tankHeight;
            TankWidth = TankHeight * AspectRatio;
            TankDepth = TankHeight;
            float FOVdiv2 = (float)System.Math.Tan(MathHelper.ToRadians(FieldOfView / 2));
            CamDist = TankHeight / 2 / FOVdiv2;
            NearClipPlane = CamDist - 5;
            FarClipPlane = CamDist + TankDepth;  
            CameraView = Matrix.CreateLookAt(new Vector3(0, 0, CamDist+TankDepth/2), new Vector3(0, 0, 0), Vector3.Up);
            CameraProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(FieldOfView), AspectRatio, NearClipPlane, FarClipPlane);
        }        
        protected override void LoadContent() {
            // Together the two flags make each block run only on the first call of LoadContent.
            if (!changedScreenMode)
            {
                graphics.PreferMultiSampling = true;

                realWidth = GraphicsDevice.DisplayMode.Width;
                realHeight = GraphicsDevice.DisplayMode.Height;
                aspect = (float)realWidth / realHeight;

                // A 640x480 display renders at 1280x960 with multiSample on. Otherwise the height
                // is fixed at 1080 and the width follows the display aspect, so 1280x1024 (aspect
                // 1.25) gives 1350x1080, and the back buffer itself is set to that size.
                if (realWidth < 800)
                {
                    Width = realWidth * 2;
                    Height = realHeight * 2;
                    multiSample = true;
                }
                else
                {
                    Height = 1080;
                    Width = (int)(aspect * Height);
                    realWidth = Width;
                    realHeight = Height;
                    multiSample = false;
                }

                // The depth buffer and render target use the render size rather than the back
                // buffer size, so Draw can pair them.
                DSB = new DepthStencilBuffer(GraphicsDevice, Width, Height, GraphicsDevice.DepthStencilBuffer.Format);

                renderTarget = new RenderTarget2D(GraphicsDevice, Width, Height, 1, GraphicsDevice.DisplayMode.Format);

                // Taken from the render size; SetupCamera uses it for the tank width and the
                // projection.
                AspectRatio = (float)Width / (float)Height;

                graphics.PreferredBackBufferWidth = realWidth;
                graphics.PreferredBackBufferHeight = realHeight;

                Guide.IsScreenSaverEnabled = false;

                changedScreenMode = true;
                graphics.ApplyChanges();
            }

            if (!loadedContent)
            {

                SpriteBatch = new SpriteBatch(GraphicsDevice);

                loading = Content.Load<SpriteFont>("loading");
                aButtonImage = Content.Load<Texture2D>("textures/aButton");

                splash = Content.Load<Texture2D>("textures/splash");
                // Present is called directly so the splash shows while the rest of loading below
                // still runs.
                GraphicsDevice.Clear(Color.Black);

                int width = splash.Width;
                int height = splash.Height;
                // Displays wider than aspect 1.7 get the splash stretched to the full screen.
                // Otherwise it fills the screen height, and its width is scaled by realWidth/1500:
                // a splash 1500 wide on a 1024-wide screen is drawn 1024 wide. The rectangle is
                // then centred.
                if (aspect > 1.7f) {
                    width = realWidth;
                    height = realHeight;
                } else {
                    float scale = (float)realWidth / 1500;
                    width = (int)(width * scale);
                    height = realHeight;
                }
                Rectangle rect = new Rectangle((realWidth - width) / 2, (realHeight - height) / 2, width, height);

                Vector2 loadSize = loading.MeasureString("loading");
                // The text starts at 46% of the spare horizontal space, and its bottom sits at 90%
                // of the screen height.
                Vector2 loadPos = new Vector2((realWidth - loadSize.X) * 0.46f, (realHeight * 0.9f - loadSize.Y));
                SpriteBatch.Begin();
                SpriteBatch.Draw(splash, rect, Color.White);
                SpriteBatch.DrawString(loading, "loading", loadPos, Color.White);
                SpriteBatch.End();
                graphics.GraphicsDevice.Present();

                SetupCamera(TankHeight);
                
                Scenes = new SceneModule[4];

                Scenes[0] = new Rocks(this);
                Scenes[1] = new Coral(this);
                Scenes[2] = new MoreCoral(this);
                Scenes[3] = new Treasure(this);              
                
                for (int i = 0; i < Scenes.Length; i++)
                    Scenes[i].Initialize();
                
                // Scene needs a value before Randomize runs; Randomize then replaces it and calls
                // Start.
                Scene = Scenes[0];

                ActiveFish = new List<Fish>();
                // Every slot of every type is created and initialized here, so Randomize only
                // activates existing instances. The row index selects the fish class, 0 through 5.
                Fishes = new Fish[fishTypes,MaxFish];    
                FishCount = new int[fishTypes];
                for (int i = 0; i < fishTypes; i++) {
                    for (int j = 0; j < MaxFish; j++) {
                         Fish fish;
                         if (i == 0)
                             fish = new ButterflyFish(this);
                         else if (i == 1)
                             fish = new NeonTetra(this);
                         else if (i == 2)
                             fish = new ClownFish(this);
                         else if (i == 3)
                             fish = new Ragged(this);
                         else if (i == 4)
                             fish = new GoldFish(this);
                         else
                             fish = new TagPole(this);
                        
                        Fishes[i,j] = fish;
                        Fishes[i,j].Initialize();
                    }
                    FishCount[i] = 0;
                }

                // Randomize needs Scenes, Fishes, ActiveFish and FishCount to exist, so it comes
                // after all of them.
                Randomize();

                menu = new MenuModule(this);
                menu.Initialize();

                //done loading
                loadedContent = true;

            }

        }        
        /// <summary>
        /// The first call always uses scene 0. Later calls redraw until the scene differs from the
        /// current one, which only ends if there is more than one scene.
        /// </summary>
        public void Randomize() {  
            int oldScene;
            if (firstTank)
                ActiveScene = 0;
            else {
                oldScene = ActiveScene;
                do {
                    ActiveScene = Random(Scenes.Length);
                } while (ActiveScene == oldScene);
            }
            Scene = Scenes[ActiveScene];
            Scene.Start();

            // The whole draw is repeated until at least 12 fish are active. Random(4)-1 gives -1
            // to 2, and negatives are clamped to 0. Type 1 gets 8 on the first tank and -1 to 8
            // later, type 2 gets 1 to 3, type 4 gets none on the first tank and type 5 always gets
            // none. The first tank therefore totals 9 to 15, and no count exceeds MaxFish, so slot
            // j stays in range.
            do {
                ActiveFish.Clear();                
                for (int i = 0; i < fishTypes; i++) {
                                      
                    int add = Random(4) - 1;
                    if (i == 1) {
                        if (firstTank)
                            add = 8;
                        else
                            add = Random(10) - 1;
                    }
                    if (i == 2)
                        add = Random(3) + 1;
                    if (firstTank && i == 4)
                        add = 0;
                    if (i == 5)
                        add = 0;
                    if (add < 0) {
                        add = 0;
                    }

                    // The first add slots of the row are dropped in and made active, and FishCount
                    // records how many.
                    for (int j = 0; j < add; j++) {
                        Fishes[i,j].DropIn();
                        ActiveFish.Add(Fishes[i,j]);
                    }
                    FishCount[i] = add;
                }
           } while (ActiveFish.Count < 12);
            
            // Cleared only after the first tank's fixed choices have been used.
            firstTank = false;
        }

        /// <summary>
        /// Returns 0 to limit-1; limit must not be negative.
        /// </summary>
        public int Random(int limit) {
            return random.Next(limit);
        }   
        protected override void Update(GameTime gameTime) {

            // Each pad keeps its previous state so that only a new press of A counts, not a held
            // button. justStarted limits PlaySplash to the first exit from the control screen.
            if (ControlScreen) { // splash screen
                for (int i = 0; i < 4; i++) {
                    menu.previous[i] = menu.current[i];
                    menu.current[i] = GamePad.GetState((PlayerIndex)i);
                    if (menu.current[i].IsButtonDown(Buttons.A) && !menu.previous[i].IsButtonDown(Buttons.A)) {
                        ControlScreen = false;
                        if (justStarted) {
                            menu.PlaySplash();
                            justStarted = false;
                        }
                    }
                }
                // Space uses the same previous/current edge check as the pads.
                menu.previousKeys = menu.currentKeys;
                menu.currentKeys = Keyboard.GetState();
                if (menu.currentKeys.IsKeyDown(Keys.Space) && !menu.previousKeys.IsKeyDown(Keys.Space)) {
                    ControlScreen = false;
                    if (justStarted) {
                        menu.PlaySplash();
                        justStarted = false;
                    }
                }

            } else { // running simulation        
                // TotalGameTime counts from the start of the game, including time spent on the
                // control screen.
                if (Guide.IsTrialMode && gameTime.TotalGameTime.TotalSeconds > timeLimit) // free version only lets you play for 4 minutes                
                    menu.ShowTimeLimit();            
                // The scene updates first, then every active fish, then the menu, then the base
                // components.
                Scene.Update(gameTime);
                foreach (Fish fish in ActiveFish)
                    fish.Update(gameTime);
                menu.Update(gameTime);
                base.Update(gameTime);
            }
        }
        protected override void Draw(GameTime gameTime) {                       

            if (ControlScreen) { // splash til A pressed
                // This sizing repeats the one used for the loading splash in LoadContent.
                int width = splash.Width;
                int height = splash.Height;
                if (aspect > 1.7f) {
                    width = realWidth;
                    height = realHeight;
                } else {
                    float scale = (float)realWidth / 1500;
                    width = (int)(width * scale);
                    height = realHeight;
                }
                Rectangle rect = new Rectangle((realWidth - width) / 2, (realHeight - height) / 2, width, height);

                // The leading spaces leave room for the A button image, which is drawn at the same
                // position as the text.
                string name = "      continue";

                Vector2 loadSize = loading.MeasureString(name);
                Vector2 loadPos = new Vector2((realWidth - loadSize.X) * 0.46f, (realHeight * 0.9f - loadSize.Y));

                SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                SpriteBatch.Draw(splash, rect, Color.White);
                SpriteBatch.Draw(aButtonImage, loadPos, Color.White);
                SpriteBatch.DrawString(loading, name, loadPos, Color.White);
                SpriteBatch.End();
            } else { // sim            
                // The back buffer's depth buffer is saved, and DSB is swapped in because it
                // matches the render target's size.
                if (multiSample) {
                    oldDSB = GraphicsDevice.DepthStencilBuffer;
                    GraphicsDevice.SetRenderTarget(0, renderTarget);
                    GraphicsDevice.DepthStencilBuffer = DSB;
                }

                // Fish are drawn between the scene's Draw and FinalDraw, and the menu is drawn
                // last, on top of everything.
                GraphicsDevice.Clear(Color.Black);
                Scene.Draw();            
                foreach (Fish fish in ActiveFish)
                    fish.Draw();

                Scene.FinalDraw();
                menu.Draw();


                // The target and depth buffer are restored before the double-size image is
                // stretched down onto the real screen.
                if (multiSample) {
                    GraphicsDevice.SetRenderTarget(0, null);
                    GraphicsDevice.DepthStencilBuffer = oldDSB;
                    GraphicsDevice.Clear(Color.Black);

                    SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                    SpriteBatch.Draw(renderTarget.GetTexture(), new Rectangle(0, 0, realWidth, realHeight), Color.White);
                    SpriteBatch.End();
                }
                base.Draw(gameTime);
            }
        }
    }
}
