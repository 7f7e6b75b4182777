/*
 * Moves a small coloured particle through the tank, a box centred on the origin that reaches half
 * the tank's width, height and depth on each side. The constructor picks a random position,
 * velocity, size and colour. Update moves the particle by its velocity times the elapsed seconds.
 * When it passes a face, Update pins it to that face and gives it a new random velocity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aquarium
{
	public class Floaty : GameComponent
	{
		public Vector3 Position;
		private Vector3 velocity;
		private float size;
		private float maxSize;
		public Color Color;

		private Aquarium game;

		private void RandomizeVelocity()
		{
			// Random direction, then speed 0 to 0.45 units per second in steps of 0.05; the
			// half-step offset keeps the vector off zero, which would give NaN on normalizing.
			velocity = Vector3.Normalize(new Vector3((float)(game.Random(100) - 49.5f), (float)(game.Random(100) - 49.5f), (float)(game.Random(100) - 49.5f)));
			velocity *= (float)game.Random(10) / 20f;
		}
		private void RandomizePosition()
		{
			float halfWidth = game.TankWidth / 2f;
			float halfHeight = game.TankHeight / 2f;
			float halfDepth = game.TankDepth / 2f;
			Position = new Vector3((float)game.Random((int)game.TankWidth) - halfWidth, (float)game.Random((int)game.TankHeight) - halfHeight, (float)game.Random((int)game.TankDepth) - halfDepth);
		}
		private void RandomizeColor()
		{
			// The alpha channel is the current size cast to a byte, so the colour depends on the
			// size set before this call.
			Color = new Color((byte)(game.Random(100) + 150), (byte)(game.Random(50) + 200), (byte)(game.Random(150) + 100), (byte)size);
		}

		public Floaty(Game game, float maxSize)
			: base(game)
		{
			this.game = (Aquarium)game;
			this.maxSize = maxSize;
			RandomizePosition();
			RandomizeVelocity();
			// The size must be set before RandomizeColor because the colour's alpha is read from
			// it; reversed, size would still be 0 and alpha would be 0.
			size = (float)this.game.Random((int)maxSize);
			RandomizeColor();
		}
		public override void Initialize()
		{
			base.Initialize();
		}
		public override void Update(GameTime gameTime)
		{
			float deltaTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

			// Elapsed time is in milliseconds, so dividing by 1000 gives seconds: at 0.3 units per
			// second, a 16 ms frame moves 0.0048 units.
			Position += velocity * (deltaTime / 1000f);

			float halfWidth = game.TankWidth / 2f;
			float halfHeight = game.TankHeight / 2f;
			float halfDepth = game.TankDepth / 2f;

			// Each face clamps and redraws the velocity separately. The new direction is random
			// and may point outward again, in which case the next frame clamps it again.
			if (Position.X < -halfWidth)
			{
				Position.X = -halfWidth;
				RandomizeVelocity();
			}
			if (Position.X > halfWidth)
			{
				Position.X = halfWidth;
				RandomizeVelocity();
			}
			if (Position.Y < -halfHeight)
			{
				Position.Y = -halfHeight;
				RandomizeVelocity();
			}
			if (Position.Y > halfHeight)
			{
				Position.Y = halfHeight;
				RandomizeVelocity();
			}
			if (Position.Z < -halfDepth)
			{
				Position.Z = -halfDepth;
				RandomizeVelocity();
			}
			if (Position.Z > halfDepth)
			{
				Position.Z = halfDepth;
				RandomizeVelocity();
			}
			base.Update(gameTime);
		}
	}
}
