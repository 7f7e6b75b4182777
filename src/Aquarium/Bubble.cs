/*
 * Moves one bubble upward. Initialize places it at a random offset inside a cube around a point
 * and picks a random size that sets both its alpha and its speed. Update raises it each frame and
 * marks it Dead once it passes y 100, and because Dead starts true, a bubble stays inactive until
 * Initialize is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aquarium {
    class Bubble {
        public Vector3 Position;
        public Color Color;
        private float maxSize;
        private float maxSpeed = 30;
        private float speed;
        public bool Dead = true;
        private Aquarium game;

        public Bubble(Aquarium game, float maxSize) {
            this.game = game;
            this.maxSize = maxSize;
        }
        public void Initialize(Vector3 position, float diameter) {
            // Each axis gets Random(diameter) minus diameter/2, so diameter 10 gives offsets from
            // -5 to 4.
            Vector3 dif= new Vector3(game.Random((int)diameter) - diameter / 2,
                                          game.Random((int)diameter) - diameter / 2,
                                          game.Random((int)diameter) - diameter / 2);
            Position = position + dif;
            float size = (float)game.Random((int)maxSize);
            Color = new Color((byte)255,(byte) 255, (byte)255,(byte)size);
            // Speed is proportional to size: with maxSize 100, size 50 moves at 15 units per
            // second.
            speed = size/ maxSize*maxSpeed;
            Dead = false;
        }
        public void Update(float dt) {
            // dt is in milliseconds, so it is divided by 1000.
            Position += Vector3.Up*speed*(dt/1000);
            if (Position.Y > 100)
                Dead = true;
        }


    }
}
