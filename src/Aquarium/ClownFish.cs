using System;
using System.Linq;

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
    /// Solitary fish that starts hovering and, while hovering, drifts by buoyancy and takes only
    /// occasional short pushes.
    /// </summary>
    class ClownFish : Fish
    {
        int hoverMoveTime = 5000;
        float hoverMoveTimer = 0;

        public ClownFish(Game game) : base(game) {}

        public override void Initialize()
        {
            name = "clown";
            Length = 18;
            maxSwimPower = 0.3f;
            turnRate = 300.0f; // How quickly the fish can change its turn rate
            turnSpeed = 6.0f; // How quickly the fish is capable of turning
            maxTurnAmount = 2.5f; // How tightly the fish can turn
            
            flapTime = 500; // Milliseconds between flaps
            restTime = 0; // Maximum glide time between flaps
            glideFlapSpeed = 0.1f;
            schoolingTime = 0; // How often the fish changes its schooling behavior (0 = fish is alone).
            school = false; // Do you want your fish to school together?
            animateTurn = false;

            base.Initialize();

            // Set after base.Initialize so the base setup cannot replace the starting mode or swim
            // power.
            mode = "hovering";
            swimPower = 0.01f;
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Roaming is never kept; on the next update this fish falls back to hovering.
            if (mode == "roaming") mode = "hovering";

            else if (mode == "hovering")
            {
                // Swim power is reset every frame so hovering stays a slow drift.
                swimPower = 0.01f;

                hoverMoveTimer+= elapsed;
                if (hoverMoveTimer > hoverMoveTime)
                {
                    // Find a new direction to move in
                    if (wantedRotation.Y == Rotation.Y) wantedRotation.Y += (float)(game.Random(320) / 100.0f - 1.6f);
                    // A new pitch is picked only once the old one has been reached;
                    // Random(120)/100 - 0.6 gives about -0.6 to 0.6, clamped to that range.
                    if (wantedRotation.Z == Rotation.Z)
                    {
                        wantedRotation.Z = (float)(game.Random(120) / 100.0f - 0.6f);
                        if (wantedRotation.Z > 0.6f) wantedRotation.Z = 0.6f;
                        if (wantedRotation.Z < -0.6f) wantedRotation.Z = -0.6f;
                    }

                    Vector3 destination = CalcDirection(wantedRotation);
                    // If the way is clear, give the fish a little push
                    if (game.Scene.ScanLine(Position, destination, Length, this)) velocity = game.Random(8) / 100.0f + 0.1f;

                    // The timer restarts at a random point up to half the interval, so the next
                    // move comes 2.5 to 5 seconds later.
                    hoverMoveTimer = game.Random((hoverMoveTime / 2));
                }

                Vector3 lastPos = Position;

                // Find distance fish is from neutral buoyancy
                float distFromCenter = Rotation.Z;

                // Pitch above 3.1 is taken as a negative angle, so the drift is signed.
                if (distFromCenter > 3.1f)
                    distFromCenter -= (float)Math.PI * 2;

                // Sinks for positive pitch and rises for negative; at pitch 0.6, one second moves
                // 0.6 * 15 = 9 units.
                Position.Y -= (elapsed / 1000) * distFromCenter * 15;

                // Nose and tail points, each half a body length from the centre, used for bounds
                // and collision checks.
                Vector3 front = Position + CalcDirection(Rotation) * (Length * 0.5f);
                Vector3 back = Position - CalcDirection(Rotation) * (Length * 0.5f);

                // Check if the ends of the fish are out of bounds
                if (front.Z > game.TankDepth / 2) front = Position;
                if (front.Z < -game.TankDepth / 2) front = Position;

                if (front.X > game.TankWidth / 2) front = Position;
                if (front.X < -game.TankWidth / 2) front = Position;

                if (back.Z > game.TankDepth / 2) back = Position;
                if (back.Z < -game.TankDepth / 2) back = Position;

                if (back.X > game.TankWidth / 2) back = Position;
                if (back.X < -game.TankWidth / 2) back = Position;

                // If neutral buoyancy is being approached, see if the fish can glide back down
                if (distFromCenter < 0)
                {
                    // Checks 0.3 body lengths above the centre, nose and tail; a hit sets pitch to
                    // 0.6, which drifts the fish down.
                    if (game.Scene.Collision(Position + (Vector3.Up * Length * 0.3f))) wantedRotation.Z = 0.6f;
                    if (game.Scene.Collision(front + (Vector3.Up * Length * 0.3f))) wantedRotation.Z = 0.6f;
                    if (game.Scene.Collision(back + (Vector3.Up * Length * 0.3f))) wantedRotation.Z = 0.6f;
                }
                else
                {
                    // Same check below; a hit sets pitch to -0.6, which drifts the fish up.
                    if (game.Scene.Collision(Position + (Vector3.Down * Length * 0.3f))) wantedRotation.Z = -0.6f;
                    if (game.Scene.Collision(front + (Vector3.Down * Length * 0.3f))) wantedRotation.Z = -0.6f;
                    if (game.Scene.Collision(back + (Vector3.Down * Length * 0.3f))) wantedRotation.Z = -0.6f;
                }

                // Check the ends of the fish for collisions
                if(game.Scene.Collision(front)) Position = lastPos;
                // The Y drift is undone if either end would end up inside scenery.
                if(game.Scene.Collision(back)) Position = lastPos;
            }

            // Called last so the base update sees this frame's mode, pitch and velocity.
            base.Update(gameTime);
        }
    }
}
