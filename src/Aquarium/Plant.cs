/*
 * Draws one background plant as a sprite through a sway effect, with its position given in 1920 by
 * 1080 coordinates and scaled to the current screen. Initialize sets the texture, depth, effect
 * and batch and must run before Draw. Update advances the sway phase that Draw passes to the
 * effect.
 */
using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Aquarium
{
	public class Plant : GameComponent
	{
		Aquarium game;
		Texture2D texture;
		Vector2 position;
		float depth;
		float sway;
		Effect effect;
		SpriteBatch spriteBatch;

		public float SwaySpeed = 20000f;
		public float SwayAmount = 0.5f;

		public Plant(Game game)
			: base(game)
		{
			this.game = (Aquarium)game;
		}

		public void Initialize(Vector2 position, string texture, float depth, Effect plantEffect, SpriteBatch spriteBatch)
		{
			this.position = position;
			this.texture = Game.Content.Load<Texture2D>("images/"+texture);
			this.depth = depth;
			// A random starting phase keeps plants from swaying in step.
			this.sway = game.Random(100) / 100f;
			this.effect = plantEffect;
			this.spriteBatch = spriteBatch;

			base.Initialize();
		}
		public override void Update(GameTime gameTime)
		{
			float deltaTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
			// A larger SwaySpeed sways more slowly: at 20000, one second adds 0.05 to the phase.
			sway += deltaTime / SwaySpeed;

			base.Update(gameTime);
		}
		public void Draw()
		{
			// For example, on a 1280-wide screen the ratio is about 0.667, so x 960 becomes 640
			// and a 300-wide texture becomes 200 wide.
			Vector2 ratio = new Vector2((float)game.Width / 1920f, (float)game.Height / 1080f);
			Rectangle drawRect = new Rectangle((int)((float)position.X*ratio.X), (int)((float)position.Y*ratio.Y), (int)((float)texture.Width*ratio.X), (int)((float)texture.Height*ratio.Y));

			// Render sprite in Immediate mode, so the sway effect's shader stays set; the sprite is
			// flushed at End, which must come before the pass ends.
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
			// These parameter names must exist in the plant effect.
			effect.Parameters["SetDepth"].SetValue(depth);
			effect.Parameters["SwayPhase"].SetValue(sway);
			effect.Parameters["SwayAmount"].SetValue(SwayAmount);
			effect.Begin();
			effect.CurrentTechnique.Passes[0].Begin();
			// These are set after Begin, which applies SpriteBatch's own render states, so that
			// depth testing and writing stay on for this sprite.
			Game.GraphicsDevice.RenderState.DepthBufferEnable = true;
			Game.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
			spriteBatch.Draw(texture, drawRect, Color.White);
			spriteBatch.End();
			effect.CurrentTechnique.Passes[0].End();
			effect.End();
		}
	}
}
