/*
 * A small fish whose texture shows the gamertag and picture of a randomly chosen signed-in gamer.
 * After each DropIn, Update retries every frame until a gamer is signed in, then renders the tag
 * once into a 512×128 render target and uses it as the fish texture in Draw.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Graphics;
using XNAnimation;
using XNAnimation.Controllers;
using XNAnimation.Effects;
using Microsoft.Xna.Framework.GamerServices;

namespace Aquarium
{
    class TagPole : Fish
    {
        string gamertag;

        SpriteFont font;

        bool noTag = true;
        RenderTarget2D tag;

        int textWidth = 512;
        int textHeight = 128;

        public TagPole(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            name = "tagpole";
            Length = 4.5f;
            COO = Vector3.Left * 0.5f;
            maxSwimPower = 0.2f;
            turnRate = 500;
            turnSpeed = 8;
            maxTurnAmount = 3.2f;
            animateTurn = true;
            flapTime = 1000;
            restTime = 0;
            glideFlapSpeed = 0.1f;
            schoolingTime = 2000;
            school = false;
            font = game.Content.Load<SpriteFont>("arial");
            base.Initialize();
            // Loaded after base.Initialize so it replaces the diffuse map the base class took from
            // the model.
            texture = game.Content.Load<Texture2D>("models/textures/tagpole");
        }

        public override void Update(GameTime gameTime)
        {
            if (noTag)
            {
                if (SignedInGamer.SignedInGamers.Count > 0)
                {
                    int i = game.Random(SignedInGamer.SignedInGamers.Count);
                    SignedInGamer gamer = SignedInGamer.SignedInGamers[i];
                    gamertag = gamer.Gamertag;
                    GamerProfile profile = gamer.GetProfile();
                    Texture2D picture = profile.GamerPicture;

                    noTag = false;
                    // 512, 128
                    if (tag != null) tag.Dispose();
                    tag = new RenderTarget2D(game.GraphicsDevice, textWidth, textHeight, 1, SurfaceFormat.Color);
                    // A depth buffer the size of the target is swapped in for the render, and the
                    // device's own buffer is restored afterwards.
                    DepthStencilBuffer newDepth = new DepthStencilBuffer(game.GraphicsDevice, tag.Width, tag.Height, game.GraphicsDevice.DepthStencilBuffer.Format);
                    DepthStencilBuffer depth = game.GraphicsDevice.DepthStencilBuffer;
                    Game.GraphicsDevice.DepthStencilBuffer = newDepth;

                    game.GraphicsDevice.SetRenderTarget(0, tag);
                    Vector2 size = font.MeasureString(gamertag);

                    // Cleared to transparent so only the text and picture show.
                    game.GraphicsDevice.Clear(new Color(0, 0, 0, 0));
                    game.SpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                    // Top half: text ending just left of the picture, which sits at the right
                    // edge. Bottom half, from y 64: picture at the left with the text after it.
                    Vector2 pos = new Vector2(textWidth - picture.Width - size.X, 0);
                    game.SpriteBatch.DrawString(font, gamertag, pos, Color.White);
                    pos = new Vector2(tag.Width - picture.Width, 0);
                    game.SpriteBatch.Draw(picture, pos, Color.White);

                    pos = new Vector2(picture.Width, textHeight/2);
                    game.SpriteBatch.DrawString(font, gamertag, pos, Color.White);
                    pos = new Vector2(0, textHeight/2);
                    game.SpriteBatch.Draw(picture, pos, Color.White);
                    game.SpriteBatch.End();
                    Game.GraphicsDevice.SetRenderTarget(0, null);
                    Game.GraphicsDevice.DepthStencilBuffer = depth;
                    newDepth.Dispose();
                    // Draw sets this as DiffuseMap on each call, so only this fish shows the tag.
                    texture = tag.GetTexture();
                }
            }
            base.Update(gameTime);
        }

        public override void DropIn()
        {
            // Forces a fresh tag, possibly for another gamer, on the next Update.
            noTag = true;
            base.DropIn();
        }
    }
}
