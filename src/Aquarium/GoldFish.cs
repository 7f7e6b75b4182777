/*
 * Gold fish variant that sets tuning fields and the model name before base.Initialize, which loads
 * the model by that name and drops the fish in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aquarium
{
    class GoldFish : Fish
    {
        public GoldFish(Game game)
            : base(game)
        { }
        public override void Initialize()
        {
            name = "gold";
            Length = 15;
            maxSwimPower = 0.2f;
            turnRate = 400;
            turnSpeed = 3;
            maxTurnAmount = 1;
            flapTime = 3000;
            // Flap and glide phases last up to 3000 and 1000 ms.
            restTime = 1000;
            schoolingTime = 0;
            school = false;
            glideFlapSpeed = 0.1f;
            animateTurn = true;
            COO = Vector3.Right * 1.5f;// Correct for model being off center
            base.Initialize();
        }
 
    }
}
