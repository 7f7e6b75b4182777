/*
 * A food flake sinks at 1 to 2 units per second, stops wherever the scene reports an object
 * collision, and expires after 60 seconds. Flakes are reused: Initialize revives one at a random
 * spot near the top, and Die moves it out of the tank and sets dieing, so Dead only becomes true
 * on the following Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aquarium
{
    public class Flake
    {
        public Vector3 Position;

        public Color Color;

        float speed;

        Aquarium game;

        public bool Dead = true;

        bool dieing = false;

        float lifeSpan = 1000 * 60;
        float lifeTime = 0;

        float maxSize;

        public Flake(Aquarium game, float maxSize)
        {
            this.game = game;
            this.maxSize = maxSize;
        }

        public void Initialize()
        {
            Position.X = (float)game.Random(200) / 10f - 10;
            Position.Y = game.TankHeight * 0.6f;
            Position.Z = (float)game.Random(200) / 10f - 5;
            float size = (game.Random((int)(maxSize/2)) + (maxSize / 2));
            // The alpha channel carries the flake size, between half and all of maxSize.
            Color = new Color((byte)(game.Random(100) + 150), (byte)(game.Random(50) + 200), (byte)(game.Random(150) + 100), (byte)size);
            speed = (float)game.Random(10) / 10f + 1;
            Dead = false;
            dieing = false;
            lifeTime = 0;
        }

        public void Update(float dt)
        {
            Vector3 newPosition = Position + (Vector3.Down * speed * (dt/1000));

            if (!game.Scene.ObjectCollision(newPosition))
                Position = newPosition;

            if (dieing)
                Dead = true;

            lifeTime += dt;

            // In its last 3 seconds a flake also sinks 0.0006 per update, even when blocked.
            if (lifeSpan - lifeTime < 3000)
            {
                Position.Y -= 0.0006f;
            }

            if (lifeTime > lifeSpan)
                Die();
        }

        public void Die()
        {
            Position = new Vector3(-100, -100, 100);
            dieing = true;
        }
    }
}
