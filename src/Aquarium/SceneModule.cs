/*
 * Builds a tank scene from two images: a backdrop that is drawn on screen and a mask image whose
 * red channel gives the depth of solid scenery. Fish query this data through Collision, ScanLine
 * and FindClearDirection to avoid the walls, the scenery and each other. It also runs three
 * point-sprite particle pools (floaties, feed flakes and bubbles) and a list of swaying plants. A
 * subclass such as Coral must load scenery and screen in Initialize before calling GeneralSetup,
 * and only then add plants. Start resets the lighting and fog, which subclasses override after
 * calling base.Start. Ragged configures one kind of fish in the same manner.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aquarium
{
    public class SceneModule : GameComponent
    {
        protected Texture2D scenery;
        protected Texture2D screen;
        /// <summary>
        /// Indexed [x, y] over the screen image. Each byte is the mask's red value, where a higher
        /// value means nearer the front glass.
        /// </summary>
        Byte[,] depthMap;
        Aquarium game;
        Effect screenEffect;
        Effect floatyEffect;
        VertexDeclaration vertexDeclaration;

        Floaty[] floaties;
        VertexPositionColor[] spriteArray;

        public Flake[] Flakes;
        VertexPositionColor[] flakeArray;
        Texture2D flakeTexture;
        int flakeCount = 1000;
        /// <summary>
        /// Cursor into the Flakes ring used by Feed. bubbleUpto plays the same role for AddBubble.
        /// </summary>
        int flakeUpto = 0;

        Bubble[] bubbles;
        VertexPositionColor[] bubbleArray;
        Texture2D bubbleTexture;
        int bubbleCount = 1000;
        int bubbleUpto = 0;

        protected int floatyCount = 2000;

        float scanLength;
        float mapProjDist;
        
        protected List<Plant> plants;

        // Each module can override these variables in Start()
        protected float objectThickness = 40f;
        public bool ShadowBottom = false;
        protected Vector3 light = Vector3.One;
        protected Vector3 ambientLight = new Vector3(0.7f);
        public Vector3 FogColor = new Vector3(0.3f,0.6f,0.6f);
        public float FogAmount = 0.4f;
        protected float floatyAlpha = 0.6f;


        public SceneModule(Game game):base(game)
        {
            this.game = (Aquarium)game;
        }

        /// <summary>
        /// Restores the default light, ambient light, fog and bottom shading. Subclasses call this
        /// first and then change what they need.
        /// </summary>
        public virtual void Start()//simulate abstract overriding
        {
            this.light = Vector3.One;
            this.ambientLight = new Vector3(0.7f);
            ShadowBottom = false;
            FogColor = new Vector3(0.3f, 0.6f, 0.6f);
            FogAmount = 0.4f;
        }

        protected void AddPlant(Vector2 position, string texture,float depth)
        {
            Plant plant = new Plant(game);
            plant.Initialize(position, texture, depth, screenEffect, game.SpriteBatch);
            plants.Add(plant);
        }

        /// <summary>
        /// Returns 1 when bottom shading is off or the point is above the lowest third of the tank,
        /// and otherwise ramps linearly down to 0 at the floor. With TankHeight 90, y = -30 is 15
        /// above the floor against a fadeSpot of 30, which gives 0.5.
        /// </summary>
        private float CalcDepthLight(float height)
        {
            if (ShadowBottom == false)
                return 1;

            height += game.TankHeight / 2;

            float fadeSpot = game.TankHeight / 3;
            if (height > fadeSpot)
                return 1;

            return height / fadeSpot;
        }

        public Vector3 GetLight(float height)
        {
            return CalcDepthLight(height) * light;
        }
        public Vector3 GetAmbientLight(float height)
        {
            return CalcDepthLight(height) * ambientLight;
        }

        /// <summary>
        /// Requires scenery and screen to be set, since it reads their sizes. It creates the plants
        /// list and screenEffect that AddPlant depends on.
        /// </summary>
        protected void GeneralSetup()
        {
            // Set up depth mapping. Very nice. :D
            RenderTarget2D mask = new RenderTarget2D(game.GraphicsDevice, screen.Width, screen.Height, 1, SurfaceFormat.Color);
            // The render target matches the mask image rather than the back buffer, so a depth
            // buffer of the same size is swapped in while drawing and the old one is restored
            // afterwards.
            DepthStencilBuffer newDepth = new DepthStencilBuffer(game.GraphicsDevice, screen.Width, screen.Height, base.Game.GraphicsDevice.DepthStencilBuffer.Format);
            DepthStencilBuffer oldDepth = base.Game.GraphicsDevice.DepthStencilBuffer;
            base.Game.GraphicsDevice.DepthStencilBuffer = newDepth;
            base.Game.GraphicsDevice.SetRenderTarget(0, mask);

            game.SpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            game.SpriteBatch.Draw(screen, Vector2.Zero, Color.White);
            game.SpriteBatch.End();

            base.Game.GraphicsDevice.SetRenderTarget(0, null);
            base.Game.GraphicsDevice.DepthStencilBuffer = oldDepth;

            depthMap = new Byte[screen.Width,screen.Height];
            Color[] depthCols = new Color[screen.Width * screen.Height];
            mask.GetTexture().GetData(depthCols);
            mask.Dispose();
            newDepth.Dispose();

            // Copies the row-major colour data (index y * Width + x) into the [x, y] map, keeping
            // only the red channel.
            for (int y = 0; y < screen.Height; y++)
                for (int x = 0; x < screen.Width; x++)
                    depthMap[x,y] = depthCols[y * screen.Width + x].R;

            screenEffect = base.Game.Content.Load<Effect>("effects/screenEffect");

            //Init floaties
            floaties = new Floaty[floatyCount];
            // Particle sizes are scaled against a 1920-pixel-wide reference, so at 1280 wide a
            // floaty is about 26.7 instead of 40.
            float floatyWidth = 40 * (game.Width / 1920.0f);
            for (int i = 0; i < floatyCount; i++)
            {
                floaties[i] = new Floaty(game,floatyWidth);
            }
            spriteArray = new VertexPositionColor[floatyCount];

            //Effects
            floatyEffect = base.Game.Content.Load<Effect>("effects/floatyEffect");

            //Init Flakes
            Flakes = new Flake[flakeCount];
            float flakeWidth = 150 * (game.Width / 1920.0f);
            for (int i = 0; i < flakeCount; i++)
            {
                Flakes[i] = new Flake(game,flakeWidth);
            }
            flakeArray = new VertexPositionColor[flakeCount];
            flakeTexture = game.Content.Load<Texture2D>("textures/flake1");

            //Init Bubbles
            bubbles = new Bubble[bubbleCount];
            float bubbleDiameter = 320 * (game.Width / 1920.0f);
            for (int i = 0; i < bubbleCount; i++)
            {
                bubbles[i] = new Bubble(game,bubbleDiameter);
            }
            bubbleArray = new VertexPositionColor[bubbleCount];
            bubbleTexture = game.Content.Load<Texture2D>("textures/bubble2");

            vertexDeclaration = new VertexDeclaration(game.GraphicsDevice, VertexPositionColor.VertexElements);

            plants = new List<Plant>();
            scanLength = 5 * (1920.0f / game.TankWidth);
            // Distance to a projection plane, in mask pixels, at which half the field of view
            // spans half the image height. CalcMapPos multiplies by this to turn view angles into
            // pixel offsets.
            mapProjDist = (scenery.Height / 2) /
                (float)Math.Tan(MathHelper.ToRadians(game.FieldOfView / 2.0f));
        }

        public override void Initialize()
        {
            
        }

        /// <summary>
        /// Projects a tank point onto the depth map. X and Y become pixel coordinates, clamped into
        /// the map, and Z becomes 0 to 255 on the same scale as the mask bytes. A point at the tank
        /// centre maps to the middle pixel with Z 127.5.
        /// </summary>
        Vector3 CalcMapPos(Vector3 position)
        {
            float tWidth = game.TankWidth / 2;
            float tHeight = game.TankHeight / 2;
            float tDepth = game.TankDepth / 2;

            Vector3 pos = Vector3.Zero;

            // Distance from the camera, which sits CamDist in front of the front glass. It equals
            // CamDist at the front wall and CamDist + TankDepth at the back.
            float camDepth = -position.Z + tDepth + game.CamDist;

            // Corrects X for any difference between the window's aspect ratio and the image's
            // aspect ratio.
            float maskProp = (float)game.Height / (float)scenery.Height / ((float)game.Width / (float)scenery.Width);

            float r = position.X * maskProp / camDepth;
            pos.X = mapProjDist * r + scenery.Width/2;

            // Y is negated because image rows grow downward while world Y grows upward.
            r =  -position.Y/  camDepth;
            pos.Y = mapProjDist * r +  scenery.Height/2;

            // Back wall maps to 0 and front wall to 255.
            pos.Z = (position.Z + tDepth) * (255f / game.TankDepth);

            // Clamping keeps the array lookup in range even for points that project outside the
            // image.
            if(pos.X >= screen.Width)
                pos.X = screen.Width-1;
            if(pos.Y >= screen.Height)
                pos.Y = screen.Height-1;

            if(pos.X < 0)
                pos.X = 0;
            if(pos.Y < 0)
                pos.Y = 0;

            return pos;
        }

        /// <summary>
        /// Tests the centre and the points a quarter of the length above and below it, so a fish
        /// counts as hitting when any of the three does.
        /// </summary>
        public bool Collision(Vector3 position, float length)
        {   
            // Collision checking for the fish and other fish.

            if(Collision(position))
                return true;

            if(Collision(position+Vector3.Down*length*0.25f))
                return true;

            if(Collision(position+Vector3.Up*length*0.25f))
                return true;

            return false;
        }
        public bool Collision(Vector3 position)
        {
            // Check box boundaries
            float tWidth = game.TankWidth / 2;
            float tHeight = game.TankHeight / 2;
            float tDepth = game.TankDepth / 2;

            if (position.X < -tWidth) //left side
                return true;
            if (position.X > tWidth) // right side
                return true;
            if (position.Y < -tHeight) // bottom side
                return true;
            if (position.Y > tHeight) // top
                return true;
            if (position.Z < -tDepth) // back side
                return true;
            if (position.Z > tDepth) // front side
                return true;

            // Only reached for points inside the box, which keeps the projected Z within 0 to 255.
            if (ObjectCollision(position))
                return true;

            return false;
        }

        /// <summary>
        /// Collides when the mask surface lies just in front of the point, within objectThickness
        /// depth units. With b = 200 and thickness 40, mapped Z values strictly between 160 and 200
        /// hit. A zero byte never hits inside the tank.
        /// </summary>
        public bool ObjectCollision(Vector3 position)
        {
            Vector3 mapPos = CalcMapPos(position);
            Byte b = depthMap[(int)mapPos.X, (int)mapPos.Y];
            if (b < mapPos.Z + objectThickness && b > mapPos.Z)
                return true;
            return false;
        }

        /// <summary>
        /// Fails if another active fish is near the spot 10 units ahead, within a quarter of the
        /// two fish lengths summed. The fish passed in is skipped.
        /// </summary>
        public bool ScanLine(Vector3 position, Vector3 direction,float length, Fish fish)
        {
            foreach (Fish f in game.ActiveFish)
            {
                if (f == fish)
                    continue;
                if (Vector3.Distance(position + direction * 10, f.Position)
                    < (fish.Length + f.Length) / 4)
                {
                    return false;
                }
            }

            // Samples 20 points 0.55 apart, covering about 10.45 units along the direction, and
            // fails at the first collision.
            for (int i = 0; i < 20; i++)
            {
                if(Collision(position,length))
                    return false;
                position += direction * 0.55f;
            }

            return true;
        }

        /// <summary>
        /// Keeps the current heading when the path from the nose is clear, and reverses it when the
        /// body already collides. Otherwise it tries random headings, scanning from the body
        /// position rather than the nose.
        /// </summary>
        public Vector3 FindClearDirection(Vector3 position,Vector3 nosePos, Vector3 direction,float length, Fish fish)
        {
            if (ScanLine(nosePos, direction, length, fish))
                return direction;

            if(Collision(position,length))
                return -direction;

            // The post-increment test lets the outer loop run 31 times before giving up.
            int loopsavoid = 0;
            Vector3 change;
            Matrix rot;
            do
            {
                do
                {
                    change = Vector3.Zero;
                    // A random yaw around Y and a small random tilt around Z are applied to
                    // Vector3.Left to build a candidate heading.
                    change.Y += game.Random(628) / 100f;
                    change.Z = game.Random(12) / 10f - .6f;

                    rot = Matrix.CreateRotationZ(change.Z) * Matrix.CreateRotationY(change.Y);
                    direction = Vector3.Transform(Vector3.Left, rot);
                } while (direction == Vector3.Zero);
                direction = Vector3.Normalize(direction);

                if (ScanLine(position, direction, length, fish))
                    return direction;
            } while (loopsavoid++ < 30);

            // After every try fails, the reverse of the last random candidate is returned.
            return -direction;
        }

        /// <summary>
        /// Walks the flake ring starting after the last cursor position and revives dead flakes, up
        /// to 100 per call. The cursor stays where it stopped, so the next Feed continues from
        /// there.
        /// </summary>
        public void Feed()
        {
            int fed = 0;
            int startFeed = flakeUpto;
            while (true)
            {
                flakeUpto++;
                if (flakeUpto >= flakeCount)
                    flakeUpto = 0;

                if (Flakes[flakeUpto].Dead)
                {
                    Flakes[flakeUpto].Initialize();
                    fed++;
                }

                // Stops after 100 revivals or after a full lap back to the start slot, which is
                // examined last. When every flake is alive, all 1000 slots are checked and none
                // are changed.
                if (fed >= 100 || flakeUpto == startFeed)
                    break;
            }
        }

        /// <summary>
        /// Reuses slots in strict ring order, overwriting whichever bubble holds the next slot,
        /// alive or not.
        /// </summary>
        public void AddBubble(Vector3 position, float diameter)
        {
            bubbles[bubbleUpto++].Initialize(position, diameter);
            if (bubbleUpto >= bubbleCount)
                bubbleUpto = 0;
        }

        /// <summary>
        /// Floaties are all updated from the GameTime, while flakes and bubbles take elapsed
        /// milliseconds and are skipped when dead. Each live particle's position and colour are
        /// copied into the vertex array that FinalDraw sends to the device.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float playTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            foreach(Plant plant in plants)
                plant.Update(gameTime);

            for (int i = 0; i < floatyCount; i++)
            {
                floaties[i].Update(gameTime);
                spriteArray[i].Position = floaties[i].Position;
                spriteArray[i].Color = floaties[i].Color;
            }

            
            //Update and recreate the surface of the bubbles and flakes
            
            for (int i = 0; i < flakeCount; i++)
            {
                if (Flakes[i].Dead)
                    continue;

                Flakes[i].Update(playTime);

                flakeArray[i].Position = Flakes[i].Position;
                flakeArray[i].Color = Flakes[i].Color;
            }
            for (int i = 0; i < bubbleCount; i++)
            {
                if (bubbles[i].Dead)
                    continue;

                bubbles[i].Update(playTime);

                bubbleArray[i].Position = bubbles[i].Position;
                bubbleArray[i].Color = bubbles[i].Color;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the backdrop through screenEffect, then the plants.
        /// </summary>
        public void Draw()
        {
            #region scenery
            // Immediate sort mode applies the sprite states at Begin, so the effect pass begun
            // afterwards governs the backdrop draw.
            game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
            
            screenEffect.Parameters["ScreenTexture"].SetValue(screen);
            screenEffect.Parameters["SetDepth"].SetValue(0);
            screenEffect.Parameters["TankDepth"].SetValue(game.TankDepth);
            screenEffect.Parameters["CamDist"].SetValue(game.CamDist);
            screenEffect.Parameters["SwayPhase"].SetValue(0);
            screenEffect.Parameters["NearClipPlane"].SetValue(game.NearClipPlane);
            screenEffect.Parameters["FarClipPlane"].SetValue(game.FarClipPlane);
            screenEffect.Begin();
            screenEffect.CurrentTechnique.Passes[0].Begin();
            // Depth writes are on, so the backdrop fills the depth buffer for anything drawn after
            // it.
            base.Game.GraphicsDevice.RenderState.DepthBufferEnable = true;
            base.Game.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            game.SpriteBatch.Draw(scenery, new Rectangle(0,0,game.Width,game.Height), Color.White);
            game.SpriteBatch.End();//render
                
            screenEffect.CurrentTechnique.Passes[0].End();
            screenEffect.End();
            foreach (Plant plant in plants)
                plant.Draw();
            #endregion  
        }

        /// <summary>
        /// Draws the three particle pools as point sprites with one effect. Textured, Texture and
        /// FloatyAlpha are reset before each Begin so every pool gets its own look.
        /// </summary>
        public void FinalDraw()
        {
            #region particles
            game.GraphicsDevice.RenderState.PointSpriteEnable = true;
            game.GraphicsDevice.VertexDeclaration = vertexDeclaration;

            // The particle positions are already in world space, so the identity world leaves view
            // times projection.
            Matrix worldffs = Matrix.Identity * game.CameraView * game.CameraProjection;
            floatyEffect.Parameters["WVPMatrix"].SetValue(worldffs);
            floatyEffect.Parameters["TankDepth"].SetValue(game.TankDepth);
            floatyEffect.Parameters["LightColor"].SetValue(light);
            floatyEffect.Parameters["FogColor"].SetValue(FogColor);
            floatyEffect.Parameters["FogAmount"].SetValue(FogAmount);
            floatyEffect.Parameters["FloatyAlpha"].SetValue(floatyAlpha);
            floatyEffect.Parameters["Textured"].SetValue(false);

            //Floaties
            game.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            game.GraphicsDevice.RenderState.AlphaBlendOperation = BlendFunction.Add;
            floatyEffect.Begin();
            floatyEffect.CurrentTechnique.Passes[0].Begin();
            base.Game.GraphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, spriteArray, 0, floaties.Length);
            floatyEffect.CurrentTechnique.Passes[0].End();
            floatyEffect.End();

            //Flakes
            floatyEffect.Parameters["Textured"].SetValue(true);
            // Flakes use their texture at alpha 0.5, then bubbles use theirs at 0.4, replacing
            // floatyAlpha for these two pools.
            floatyEffect.Parameters["Texture"].SetValue(flakeTexture);
            floatyEffect.Parameters["FloatyAlpha"].SetValue(0.5f);
            floatyEffect.Begin();
            floatyEffect.CurrentTechnique.Passes[0].Begin();
            base.Game.GraphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, flakeArray, 0, Flakes.Length);
            floatyEffect.CurrentTechnique.Passes[0].End();
            floatyEffect.End();

            //Bubbles
            floatyEffect.Parameters["Textured"].SetValue(true);
            floatyEffect.Parameters["Texture"].SetValue(bubbleTexture);
            floatyEffect.Parameters["FloatyAlpha"].SetValue(0.4f);
            floatyEffect.Begin();
            floatyEffect.CurrentTechnique.Passes[0].Begin();
            base.Game.GraphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, bubbleArray, 0, bubbles.Length);
            floatyEffect.CurrentTechnique.Passes[0].End();
            floatyEffect.End();

            #endregion
        }
    }

    /// <summary>
    /// Coral scene: loads its images, builds the shared data through GeneralSetup, adds two plants
    /// and sets darker blue fog with bottom shading.
    /// </summary>
    class Coral : SceneModule
    {
        public Coral(Game game):base(game)
        {
            
        }

        public override void Initialize()
        {
            // Both images must be loaded before GeneralSetup, which sizes the depth map from
            // screen and the projection from scenery.
            scenery = base.Game.Content.Load<Texture2D>("images/5_2");
            screen = base.Game.Content.Load<Texture2D>("images/5_2_screen");

            GeneralSetup();

            // plants[0] and plants[1] refer to the plants in the order they were added.
            AddPlant(new Vector2(90, 898), "5_2_plant1", 0.48f);
            plants[0].SwaySpeed = 4000;
            plants[0].SwayAmount = 2;

            AddPlant(new Vector2(95, 14), "5_2_plant2", 0.5f);
            plants[1].SwaySpeed = 40000;
            plants[1].SwayAmount = 0.3f;

            objectThickness = 40;
            floatyAlpha = 0.5f;
        }

        public override void Start()
        {
            base.Start();
            FogColor = new Vector3(0.2f, 0.2f, 0.7f);
            FogAmount = 0.6f;
            ShadowBottom = true;
        }
    }
    /// <summary>
    /// Fills in this fish kind's name, length and swimming and turning values, then runs the shared
    /// Fish Initialize.
    /// </summary>
    class Ragged : Fish
    {
        public Ragged(Game game):base(game)
        {
        }

        public override void Initialize()
        {
            name = "ragged";
            Length = 15;
            maxSwimPower = 0.01f;
            turnRate = 1000;
            turnSpeed = 0.2f;
            maxTurnAmount = 0.6f;
            flapTime = 3000;
            restTime = 0;
            glideFlapSpeed = 0.4f;
            schoolingTime = 0;
            school = false;

            base.Initialize();
        }
    }

}
