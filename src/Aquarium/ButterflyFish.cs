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
    /// Slow, solitary fish with a one-second flap interval and no glide pause; one in four gets a
    /// different texture.
    /// </summary>
    class ButterflyFish : Fish
    {
        public ButterflyFish(Game game) : base(game) { }

        public override void Initialize()
        {
            name = "butterfly";
            Length = 15;
            maxSwimPower = 0.04f;
            turnRate = 500.0f; // How quickly the fish can change its turn rate
            turnSpeed = 1.0f; // How quickly the fish is capable of turning
            maxTurnAmount = 1.0f; // How tightly the fish can turn

            flapTime = 1000; // Milliseconds between flaps
            restTime = 0; // Maximum glide time between flaps
            schoolingTime = 0; // How often the fish changes its schooling behavior (0 = fish is alone).
            school = false; // Do you want your fish to school together?

            // The texture is replaced after base.Initialize so the default set there does not
            // overwrite it.
            base.Initialize();

            // Giving a texture here overrides the default
            if (game.Random(4) == 1) texture = game.Content.Load<Texture2D>("models/textures/butterfly02");
        }
    }
}
