/*
 * Drives one entry of a 3D menu: each item is a model that glides between a hidden spot below and
 * behind the tank and a slot in a menu column, easing toward its target on every Update. Call
 * Initialize first, because it loads the model, picks the colour and swaps every mesh part to the
 * shared menu effect. Come and Leave then set the target position, and Select and DeSelect push
 * the target forward and enlarge the item. Draw sets all effect parameters for each part before
 * drawing its mesh. For neutral items, Draw also renders a number model from the menu beside the
 * item.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aquarium
{
    public class MenuItem : GameComponent
    {
        Aquarium game;
        int order;
        Model model;
        /// <summary>
        /// position is where the item is drawn; neededPosition is the target that Update moves
        /// position toward a little each frame.
        /// </summary>
        Vector3 position, neededPosition, rotation;
        Texture2D texture;
        bool selected = false;
        /// <summary>
        /// Neutral items get a fixed colour and have a count model drawn next to them in Draw.
        /// </summary>
        bool neutral;
        bool heading;
        Vector3 color;
        public string Name;
        /// <summary>
        /// Used as an index into menu.Numbers when a neutral item is drawn, so it must stay within
        /// that array's bounds.
        /// </summary>
        public int Count = 0;
        MenuModule menu;

        Vector3 selectedColor = new Vector3(0.1f, 0.9f, 0.1f);
        Vector3 unselectedColor = new Vector3(0.2f, 1f, 0.2f);
        Vector3 maxColor = new Vector3(1, 0.2f, 0.2f);
        Vector3 neutralColor = new Vector3(1f, 0.8f, 0.1f);
        float scale = 1f;
           
        public MenuItem(Game game,MenuModule menu)
            : base(game)
        {
            this.game = (Aquarium)game;
            this.menu = menu;
        }
        /// <summary>
        /// Changes the current target by a relative amount, so a second Select without a DeSelect
        /// doubles the forward shift, and a later Come or Leave replaces the target and drops the
        /// shift.
        /// </summary>
        public void Select()
        {
            neededPosition.Z += game.TankDepth * 0.1f;
            scale = 1.1f;
            selected = true;
        }
        public void DeSelect()
        {
            neededPosition.Z -= game.TankDepth * 0.1f;
            scale = 1f;
            selected = false;
        }

        /// <summary>
        /// Places the item low in the tank, 80% of the way down from the centre, and a quarter of
        /// the depth back. Random jitter from game.Random is added so hidden items do not all share
        /// one point.
        /// </summary>
        Vector3 MakeHidePos()
        {
            Vector3 hidePos = new Vector3(0, -game.TankHeight * 0.8f, -game.TankDepth * 0.25f);
            Vector3 hideRnd = Vector3.Zero;
            hideRnd.X = game.Random(50) - 25;
            hideRnd.Y = game.Random(30) / 15.0f - 0.5f;
            hideRnd.Z = (float)game.Random(100) / 100.0f * -game.TankDepth * 0.25f;
            hidePos += hideRnd;
            return hidePos;
        }
        /// <summary>
        /// Lays items out as one centred row for order 0, then two columns for orders 1 to 6, then
        /// centred rows below. For order 3, xx becomes -1 and offset becomes 2, so x is -0.26 of
        /// the tank width and y is TankHeight/2 - 17.7.
        /// </summary>
        Vector3 MakeShowPos()
        {
            float xx = 0f,yy=0f, zz=0f;
            int offset = order;
            if (order == 0)
            {
                xx = 0;
            }
            else if (order >= 1 && order <= 6)
            {
                // Odd orders give -1 (left column) and even orders give 1, which is then pulled in
                // to 0.8. The row offset comes out as 1 for orders 1 and 2, 2 for orders 3 and 4,
                // and 3 for orders 5 and 6.
                xx = order % 2 * -2 + 1;
                if (xx == 1)
                    xx = 0.8f;
                offset = (order - 1) / 2 + 1;
            }
            else
                offset -= 3;
            // Each row sits 4.6 units lower, starting 8.5 below the top of the tank.
            yy = game.TankHeight / 2 - offset * 4.6f - 8.5f;
            zz = game.TankDepth * 0.3f;
            Vector3 pos = new Vector3(xx * game.TankWidth * 0.26f, yy, zz);
            // Heading items are shifted 3 units to the left of the slot computed for their order.
            if (heading)
                pos.X -= 3;
            return pos;
        }

        /// <summary>
        /// Starts the item at a hidden position with no pending movement. Non-neutral items take
        /// the green unselected colour, neutral headings white, and other neutral items the amber
        /// colour.
        /// </summary>
        public void Initialize(string name,int order,bool neutral,bool heading)
        {
            this.order = order;
            this.neutral = neutral;
            this.heading = heading;
            Name = name;

            position = MakeHidePos();
            neededPosition = position;
            rotation = new Vector3(0, 0, 0);

            if(!neutral)
                color = unselectedColor;
            else if (heading)
                color = Vector3.One;
            else
                color = neutralColor;

            selected = false;

            model = game.Content.Load<Model>("models/menu/" + name);

            Effect e = base.Game.Content.Load<Effect>("effects/menu");
            // Each part's texture is read from its BasicEffect before that effect is replaced. The
            // parts must carry a BasicEffect, or the cast throws, and only the last part's texture
            // is kept.
            foreach (ModelMesh m in model.Meshes)
            {
                foreach (ModelMeshPart mp in m.MeshParts)
                {
                    texture = ((BasicEffect)mp.Effect).Texture;
                    mp.Effect = e;
                }
            }
        }
        public void Come()
        {
            neededPosition = MakeShowPos();
        }
        public void Leave()
        {
            neededPosition = MakeHidePos();
        }
        /// <summary>
        /// Moves a fraction of the remaining gap equal to twice the frame time in seconds. For
        /// example, a 16 ms frame covers 3.2% of the gap, so motion slows as the item nears its
        /// target.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float playTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (position != neededPosition)
            {
                Vector3 deltP = neededPosition - position;
                position += deltP * (playTime / 1000f) * 2;
            }

            base.Update(gameTime);
        }

        public void Draw()
        {
            foreach (ModelMesh m in model.Meshes)
            {
                foreach (ModelMeshPart mp in m.MeshParts)
                {
                    Effect e = mp.Effect;

                    Matrix world = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateTranslation(position);
                    e.Parameters["World"].SetValue(world);
                    e.Parameters["ViewInverse"].SetValue(Matrix.Invert(game.CameraView));
                    e.Parameters["ViewProjection"].SetValue(game.CameraView * game.CameraProjection);
                    e.Parameters["LightDirection"].SetValue(new Vector3(0, -1, 0));
                    e.Parameters["LightColor"].SetValue(new Vector3(1, 1, 1));
                    e.Parameters["AmbientLightColor"].SetValue(new Vector3(0.7f, 0.7f, 0.7f));
                    e.Parameters["DiffuseMap"].SetValue(texture);


                    // Fog fades from 0.4 at the back wall (Z = -TankDepth/2) to 0 at the front
                    // glass (Z = +TankDepth/2).
                    float fog = MathHelper.Lerp(
                        0.4f,
                        0f,
                        (position.Z + game.TankDepth / 2) / game.TankDepth);
                    e.Parameters["Fog"].SetValue(fog);

                    bool glowness = false;
                    if (heading || selected)
                        glowness = true;
                    e.Parameters["Glow"].SetValue(glowness);
                    e.Parameters["Color"].SetValue(color);
                }
                m.Draw();
            }

            // Only neutral items go on to draw the count model.
            if (!neutral)
                return;
            Model model2 = menu.Numbers[Count];
            foreach (ModelMesh m in model2.Meshes)
            {
                foreach (ModelMeshPart mp in m.MeshParts)
                {
                    Effect e = mp.Effect;

                    // The count model is drawn 13 units to the right of the item, with the item's
                    // own texture.
                    Matrix world = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateTranslation(position + Vector3.Right * 13);
                    e.Parameters["World"].SetValue(world);
                    e.Parameters["ViewInverse"].SetValue(Matrix.Invert(game.CameraView));
                    e.Parameters["ViewProjection"].SetValue(game.CameraView * game.CameraProjection);
                    e.Parameters["LightDirection"].SetValue(new Vector3(0, -1, 0));
                    e.Parameters["LightColor"].SetValue(new Vector3(1, 1, 1));
                    e.Parameters["AmbientLightColor"].SetValue(new Vector3(0.7f, 0.7f, 0.7f));
                    e.Parameters["DiffuseMap"].SetValue(texture);


                    float fog = MathHelper.Lerp(
                        0.4f,
                        0f,
                        (position.Z + game.TankDepth / 2) / game.TankDepth);
                    e.Parameters["Fog"].SetValue(fog);

                    bool glowness = false;
                    if (heading || selected)
                        glowness = true;
                    e.Parameters["Glow"].SetValue(glowness);
                    // The count shows in the red maxColor when it reaches 9 or when the menu
                    // reports the fish limit.
                    Vector3 col = (Count == 9 || menu.MaxFish == true) ? (maxColor) : (color);
                    e.Parameters["Color"].SetValue(col);
                }
                m.Draw();
            }
        }
    }
}
