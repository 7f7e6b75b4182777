using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Aquarium
{
    /// <summary>
    /// Small schooling fish that turns very sharply and is kept moving while it turns.
    /// </summary>
    class NeonTetra : Fish
    {
        public NeonTetra(Game game) : base(game) { }

        public override void Initialize()
        {
            name = "neon";
            Length = 4;
            maxSwimPower = 0.8f;
            // Zero here, so any turn-rate limiting in the base class has nothing to work with for
            // this fish.
            turnRate = 0.0f; // How quickly the fish can change its turn rate
            turnSpeed = 15f; // How quickly the fish is capable of turning
            maxTurnAmount = 3.1f; // How tightly the fish can turn
            flapTime = 400; // Milliseconds between flaps
            restTime = 1000; // Maximum glide time between flaps
            schoolingTime = 1000; // How often the fish changes its schooling behavior (0 = fish is alone).
            school = true; // Do you want your fish to school together?
            animateTurn = true;

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // Runs after the base update so the velocity floor below takes the last word for this
            // frame.
            base.Update(gameTime);

            // Angle still to turn about Y; past half a turn the shorter way round is used, e.g.
            // 5.0 becomes 6.282 - 5.0 = 1.282.
            float difference = Math.Abs(wantedRotation.Y - Rotation.Y);
            if (difference > 3.141f)
                difference = 6.282f - difference;

            // Capped at maxTurnAmount (3.1), so the check below sees at most that value.
            if (difference > maxTurnAmount) difference = maxTurnAmount;

            // Keep neon tetras moving when turning tightly
            if (difference > 0.8f && velocity < 0.2f) velocity = 0.2f;
        }
    }
}
