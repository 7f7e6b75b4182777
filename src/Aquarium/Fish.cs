/*
 * Simulates one animated fish in the tank. Initialize loads the skinned model named by the name
 * field, so subclasses set name and their tuning fields first, and DropIn then places the fish
 * near the surface. Each Update runs the behaviour for the current mode string (roaming, eating,
 * snapping or scare), which sets wantedRotation, swimPower and velocity. Rotate then eases
 * Rotation toward wantedRotation one axis at a time, velocity is integrated with drag, the move is
 * undone on collision, and the animation is advanced. Draw builds the world matrix from scale, the
 * COO offset, Rotation and Position, and feeds the shared effect with camera, bone, light and fog
 * values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using XNAnimation;
using XNAnimation.Controllers;
using XNAnimation.Effects;

namespace Aquarium
{
    /// <summary>
    /// Angles in Rotation and wantedRotation are radians: Y is heading and Z is pitch, with a
    /// positive Z pointing the nose down.
    /// </summary>
    public class Fish : GameComponent
    {
        private SkinnedModel skinnedModel;
        private Matrix[] finalBoneTransform;
        private AnimationController animationController;
        private Effect fishEffect;
        protected Texture2D texture;
        protected Aquarium game;
        /// <summary>
        /// Body length in world units. It sets the head offset used for collision tests, the
        /// collision size, the drop height below the surface, and the eating and schooling
        /// distances.
        /// </summary>
        public float Length = 15;
        protected string name;
        public Vector3 Position;
        public Vector3 Rotation;
        private Vector3 blockedDirections;
        private int blockedDirectionCount;
        /// <summary>
        /// Heading and pitch the fish is turning toward. Rotate snaps it onto Rotation once it is
        /// within reach, which is what lets the exact equality tests in Update detect a finished
        /// turn.
        /// </summary>
        protected Vector3 wantedRotation;
        /// <summary>
        /// Distance moved along the facing direction per Update call, not per second, so speed and
        /// drag depend on frame rate.
        /// </summary>
        protected float velocity;
        protected float scale;
        /// <summary>
        /// Per-axis turn state, with index 0 for heading (Y) and 1 for pitch (Z): the size of the
        /// current turn in radians, how much of it is done, and the wait in milliseconds before
        /// stepping.
        /// </summary>
        private float[] currentTurnAmount;
        private float[] currentTurnProgress;
        private float[] turnTimer;
        private bool flapping;
        /// <summary>
        /// Thrust added to velocity per second of game time while swimming.
        /// </summary>
        protected float maxSwimPower = 0.04f;
        /// <summary>
        /// Milliseconds that turnTimer must exceed before a turn starts stepping.
        /// </summary>
        protected float turnRate = 500;
        /// <summary>
        /// Peak turn speed in radians per second for a turn of maxTurnAmount; smaller turns peak
        /// lower.
        /// </summary>
        protected float turnSpeed = 2;
        /// <summary>
        /// Largest single turn in radians. A bigger change of heading is covered by several turns
        /// with pauses between them.
        /// </summary>
        protected float maxTurnAmount = 1;
        /// <summary>
        /// Flap and rest phase lengths in milliseconds. A restTime of 0 disables the cycle and
        /// keeps full thrust.
        /// </summary>
        protected int flapTime = 1000;
        protected int restTime = 0;
        /// <summary>
        /// Milliseconds between schooling checks, used only when school is true.
        /// </summary>
        protected int schoolingTime = 0;
        protected bool school = false;
        /// <summary>
        /// Model-space offset applied after scaling and before rotation in Draw, so the model turns
        /// about a point other than its own origin.
        /// </summary>
        protected Vector3 COO = Vector3.Zero;
        protected int hoverTime = 0;
        /// <summary>
        /// Animation speed while resting between flaps. When it is 0, the clip is also restarted or
        /// cross-faded at each phase change.
        /// </summary>
        protected float glideFlapSpeed = 0;
        protected bool  animateTurn = false;
        /// <summary>
        /// Behaviour state read by Update: roaming, eating, snapping or scare.
        /// </summary>
        protected string mode;
        /// <summary>
        /// Milliseconds since the last DropIn; bubbles are released only while it is under 1000.
        /// </summary>
        private float dropTimer;
        private float bubbleCount;
        /// <summary>
        /// Index into game.Scene.Flakes of the flake being chased in eating mode.
        /// </summary>
        private int targetFlake;
        protected float swimPower = 0;
        private float flapTimer = 0;
        private float schoolingTimer = 0;
        /// <summary>
        /// Milliseconds into the current eating attempt. It gates biting, thrust, and when the fish
        /// may pick a new nearest flake.
        /// </summary>
        private float eatWaitTimer = 0;
        private float snapTimer = 0;
        private float scareTimer = 0;
        private Vector3 scareDir;
        public Fish(Game game)
            : base(game)
        {
            // The game must be the Aquarium game, since tank size, the scene and the random source
            // are read from it.
            this.game = (Aquarium)game;
            // Two entries each, one per rotation axis index passed to Rotate.
            currentTurnAmount = new float[2];
            currentTurnProgress = new float[2];
            turnTimer = new float[2];
        }
        public override void Initialize()
        {
            // name must already be set, because the asset path is built from it.
            skinnedModel = Game.Content.Load<SkinnedModel>("Models/"+name);
            finalBoneTransform = new Matrix[skinnedModel.SkeletonBones.Count];
            animationController = new AnimationController(skinnedModel.SkeletonBones);
            animationController.TranslationInterpolation = InterpolationMode.Cubic;
            animationController.OrientationInterpolation = InterpolationMode.Linear;
            animationController.ScaleInterpolation = InterpolationMode.Cubic;
            animationController.StartClip(skinnedModel.AnimationClips["Take 001"]);
            // Advances the clip by game.Random(1000) milliseconds so that fish of the same kind do
            // not flap in step.
            animationController.Update(new TimeSpan(0,0,0,0,game.Random(1000)), Matrix.Identity);

            // The content manager hands every fish of a kind the same SkinnedModel, so only the
            // first one replaces its mesh effects, and EffectsLoaded records that this was done.
            if (!skinnedModel.EffectsLoaded)
            {
                fishEffect = Game.Content.Load<Effect>("effects/fishSkin");
                Texture2D temp = null;
                foreach (ModelMesh mesh in skinnedModel.Model.Meshes)
                {
                    foreach (ModelMeshPart part in mesh.MeshParts)
                    {
                        // The cast assumes each part still carries the effect the model was built
                        // with.
                        SkinnedModelBasicEffect seffect = (SkinnedModelBasicEffect)part.Effect;

                        temp = seffect.DiffuseMap;
                        if (temp != null)
                        {
                            fishEffect.Parameters["DiffuseMapEnabled"].SetValue(true);
                            fishEffect.Parameters["DiffuseMap"].SetValue(temp);
                            // The diffuse map is kept in texture because Draw sets DiffuseMap
                            // again on every call.
                            texture = temp;
                        }
                        else
                            fishEffect.Parameters["DiffuseMapEnabled"].SetValue(false);

                        temp = ((SkinnedModelBasicEffect)part.Effect).SpecularMap;
                        if (temp != null)
                        {
                            fishEffect.Parameters["SpecularMap"].SetValue(temp);
                            fishEffect.Parameters["SpecularMapEnabled"].SetValue(true);
                        }
                        else
                            fishEffect.Parameters["SpecularMapEnabled"].SetValue(false);

                        fishEffect.Parameters["EmissiveColor"].SetValue(Vector3.Zero);
                        fishEffect.Parameters["SpecularColor"].SetValue(Vector3.One);
                        fishEffect.Parameters["DiffuseColor"].SetValue(Vector3.One);
                        fishEffect.Parameters["SpecularPower"].SetValue(100f);

                        // Every part of the model ends up with the one fishEffect instance.
                        part.Effect = fishEffect;
                    }
                }
                skinnedModel.EffectsLoaded = true;
            }
            else
                texture = (Texture2D)skinnedModel.Model.Meshes[0].MeshParts[0].Effect.Parameters["DiffuseMap"].GetValueTexture2D();

            mode = "roaming";
            DropIn();
        }
        public virtual void DropIn()
        {
            do
            {
                // X and Z are random within the middle 90% of the tank, which is centred on the
                // origin, and Y sits 0.6 lengths below the top. The position is redrawn until the
                // scene's downward ScanLine check from that spot succeeds.
                Position = new Vector3(game.Random((int)(game.TankWidth * 0.9f)) - (game.TankWidth * 0.45f), 
                                        (game.TankHeight / 2) - (Length * 0.6f), 
                                        game.Random((int)(game.TankDepth * 0.9f)) - (game.TankDepth * 0.45f));
            } while (!game.Scene.ScanLine(Position, Vector3.Down, 0, this));
            velocity = 0.7f;
            wantedRotation = RandomRotation();
            Rotation = wantedRotation;
            // A pitch of 1.6 radians points the nose almost straight down, so the fish enters
            // diving and Rotate levels it out toward wantedRotation.
            Rotation.Z = 1.6f;
            swimPower = maxSwimPower;
            // Adds game.Random(30) hundredths to 0.8; for example, 15 gives a scale of 0.95.
            scale = (float)(game.Random(30) / 100f) + 0.8f;
            // Resetting dropTimer restarts the bubble burst that Update emits during the first
            // second.
            dropTimer = 0;
            bubbleCount = 0;
        }
        public void Scare()
        {
            // The flee direction is the current facing, so a scared fish bolts forward. Update
            // ends the fast animation after 1000 ms and returns to roaming after 3500 ms.
            scareDir = CalcDirection();
            velocity = 0.5f;
            animationController.Speed = 3;
            scareTimer = 0;
            swimPower = maxSwimPower;
            mode = "scare";
        }
        protected Vector3 RandomRotation()
        {
            Vector3 temp = Vector3.Zero;
            // Heading is picked in hundredths of a radian up to about 6.28, a full circle. Pitch
            // is picked in tenths from -0.6; for example, Random(12) returning 9 gives 0.3.
            temp.Y += (float)(game.Random(628) / 100f);
            temp.Z = (float)(game.Random(12) / 10f) - 0.6f;
            return temp;
        }
        private void AddBlockedDirection(Vector3 direction)
        {
            blockedDirections += Vector3.Normalize(direction);
            blockedDirectionCount++;
        }
        private void TurnTowards(Vector3 direction)
        {
            // Heading uses atan2(Z, -X) because the fish faces Vector3.Left at zero rotation. For
            // direction (0,0,1) this gives π/2, which CalcDirection maps back to (0,0,1).
            wantedRotation.Y = (float)Math.Atan2(direction.Z, -direction.X);

            Vector2 directionXZ = new Vector2(direction.X, direction.Z);
            // Pitch is minus the elevation angle, because a positive Z rotation points the nose
            // down, and it is clamped to ±0.8 radians. Straight up gives -π/2, which is clamped to
            // -0.8.
            float newZ = -(float)Math.Atan2(direction.Y, directionXZ.Length());
            if (Math.Abs(newZ) < 0.8f)
                wantedRotation.Z = newZ;
            else
                wantedRotation.Z = (Math.Sign(newZ) * 0.8f);
        }
        private void Stop(Vector3 oldPos, char axis)
        {
            // Restores a single coordinate so the fish can keep sliding along the others; any char
            // other than 'x' or 'y' means Z.
            if (axis == 'x')
                Position.X = oldPos.X;
            else if (axis == 'y')
                Position.Y = oldPos.Y;
            else
                Position.Z = oldPos.Z;
        }
        /// <summary>
        /// Undoes the whole move and kills the speed, for when no sliding is possible.
        /// </summary>
        private void Stop(Vector3 oldPos)
        {
            Position = oldPos;
            velocity = 0;
        }
        /// <summary>
        /// Same conversion as TurnTowards, but returns the angles, with X left at zero, instead of
        /// writing wantedRotation.
        /// </summary>
        private Vector3 CalcRotation(Vector3 direction)
        {
            Vector3 wanted = Vector3.Zero;
            wanted.Y = (float)Math.Atan2(direction.Z, -direction.X);

            Vector2 directionXZ = new Vector2(direction.X, direction.Z);
            float newZ = -(float)Math.Atan2(direction.Y, directionXZ.Length());
            if (Math.Abs(newZ) < 0.8f)
                wanted.Z = newZ;
            else
                wanted.Z = (Math.Sign(newZ) * 0.8f);

            return wanted;
        }
        private void DoFlapping(float dt)
        {
            // Alternates thrust and glide phases using flapTimer. A phase ends when the timer
            // passes that phase's length, and each phase starts the timer at a random value below
            // that length, so phases vary in duration.
            if (restTime > 0)
            {
                flapTimer += dt;
                if (!flapping)
                {
                    if (flapTimer > restTime)
                    {
                        swimPower = maxSwimPower;
                        animationController.Speed = 1;
                        if (glideFlapSpeed == 0)
                            animationController.PlayClip(skinnedModel.AnimationClips["Take 001"]);
                        flapping = true;
                        // Example with flapTime 3000: if Random returns 1000, the flap phase lasts
                        // about 2000 ms.
                        flapTimer = game.Random(flapTime);
                    }
                }
                else
                {
                    if (flapTimer > flapTime)
                    {
                        // Gliding drops thrust entirely, so velocity then only decays through drag
                        // in Update.
                        swimPower = 0;
                        animationController.Speed = glideFlapSpeed;
                        if (glideFlapSpeed == 0)
                            animationController.CrossFade(skinnedModel.AnimationClips["Take 001"], TimeSpan.FromSeconds(0.5));
                        flapping = false;
                        flapTimer = game.Random(restTime);
                    }
                }
            }
            else
                swimPower = maxSwimPower;
        }
        private void DoSchooling(float dt)
        {
            if (school)
            {
                schoolingTimer += dt;
                if (schoolingTimer > schoolingTime)
                {
                    // The first active fish with the same name acts as leader and the others head
                    // toward it. The leader meets its own entry first and breaks without turning.
                    foreach (Fish fish in game.ActiveFish)
                    {
                        if (fish.name == name)
                        {
                            // Found one, now move towards him
                            if (fish != this)
                            {
                                Vector2 dir = new Vector2(fish.Position.X - Position.X, fish.Position.Z - Position.Z);
                                // Only turns when the fish are more than two lengths apart on the
                                // horizontal plane, and only if the scene's ScanLine check one
                                // length along that direction passes.
                                if (dir.Length() > Length * 2)
                                {
                                    Vector3 direction = Vector3.Normalize(fish.Position - Position);
                                    if (game.Scene.ScanLine(Position, direction, Length, this))
                                        TurnTowards(direction);
                                }
                            }
                            break;
                        }
                    }
                    // As in DoFlapping, a random start makes the next check come after
                    // schoolingTime minus that value.
                    schoolingTimer = game.Random(schoolingTime);
                }
            }
        }
        public override void Update(GameTime gameTime)
        {
            // dt is in milliseconds. The tank spans plus or minus half its width, height and depth
            // around the origin.
            float dt = (float) gameTime.ElapsedGameTime.TotalMilliseconds;
            float width = game.TankWidth / 2;
            float height = game.TankHeight / 2;
            float depth = game.TankDepth / 2;

            blockedDirections = Vector3.Zero;
            blockedDirectionCount = 0;

            // Head position is taken before the move and is also the point tested for collision
            // below.
            Vector3 headPos = Position + (CalcDirection() * (Length / 2));

            switch (mode)
            {
                case "roaming":
                    // Every time we reach our goal direction, find a new goal direction
                    if (wantedRotation == Rotation)
                    {
                        // A new goal is only chosen once the previous turn has fully landed, and
                        // FindClearDirection is given the current facing.
                        Vector3 goalRotation = game.Scene.FindClearDirection(Position, headPos, CalcDirection(Rotation), Length, this);
                        wantedRotation = CalcRotation(goalRotation);
                    }

                    DoFlapping(dt);
                    DoSchooling(dt);
                    break;
                case "eating":
                    eatWaitTimer += dt;
                    // targetFlake was set by the flake search at the end of Update when eating
                    // began.
                    Flake closestFlake = game.Scene.Flakes[targetFlake];
                    if (wantedRotation == Rotation)
                    {
                        // Same goal search as roaming, but given the direction to the flake.
                        Vector3 goalRotation = game.Scene.FindClearDirection(Position, headPos, Vector3.Normalize(closestFlake.Position - Position), Length, this);
                        wantedRotation = CalcRotation(goalRotation);
                    }
                    float closestDistance = Vector3.Distance(Position, closestFlake.Position);
                    // A bite needs the flake within half a length and at least 1500 ms into the
                    // attempt. After it, the fish lunges into snapping with a faster, looping
                    // animation and no thrust.
                    if (closestDistance < Length/2 && eatWaitTimer > 1500)
                    {
                        closestFlake.Die();
                        mode = "snapping";
                        snapTimer = 0;
                        velocity += 0.2f;
                        animationController.Speed = 8;
                        animationController.LoopEnabled = true;
                        swimPower = 0;
                        eatWaitTimer = game.Random(1400);
                    }
                    else
                    {
                        // Another fish may have eaten the flake or it may have expired, so the
                        // chase is dropped.
                        if (closestFlake.Dead)
                            mode = "roaming";
                    }
                    // For the first second swimPower is left as it was. After that, the flap cycle
                    // sets it and it is halved while the fish is faster than a limit that grows
                    // with distance: 0.04 at the flake and 0.44 a full tank width away.
                    if (eatWaitTimer > 1000)
                    {
                        DoFlapping(dt);
                        float slowdown = ((closestDistance / game.TankWidth) + 0.1f) * 0.4f;
                        if (velocity > slowdown)
                            swimPower *= 0.5f;
                    }
                    break;
                case "snapping":
                    // Velocity loses 10% per update for about 100 ms, so the lunge ends in a quick
                    // stop.
                    velocity -= velocity * 0.1f;
                    snapTimer += dt;
                    if (snapTimer > 100)
                    {
                        mode = "roaming";
                        animationController.Speed = 1;
                    }
                    break;
                case "scare":
                    // The goal search uses the flee direction fixed when Scare was called.
                    if (wantedRotation == Rotation)
                    {
                        Vector3 goalRotation = game.Scene.FindClearDirection(Position, headPos, scareDir, Length, this);
                        wantedRotation = CalcRotation(goalRotation);
                    }
                    scareTimer += dt;
                    if (scareTimer > 1000)
                    {
                        animationController.Speed = 1;
                    }
                    if (scareTimer > 3500)
                    {
                        mode = "roaming";
                    }
                    break;
            }
            
            // Heading uses axis index 0 and pitch uses axis index 1 in the per-axis turn arrays.
            // Rotate may also rewrite wantedRotation when it snaps or wraps.
            if (Rotation.Y != wantedRotation.Y)
                Rotate(ref wantedRotation.Y, ref Rotation.Y, dt, 0);
            if (Rotation.Z != wantedRotation.Z)
                Rotate(ref wantedRotation.Z, ref Rotation.Z, dt, 1);

            // Thrust is scaled by seconds, but drag is a flat 2% per update, so steady speed is 49
            // times the per-update thrust. With 0.04 at 16.7 ms that is about 0.033 units per
            // update.
            velocity += swimPower * (dt / 1000);
            velocity -= velocity * 0.02f;

            Vector3 oldpos = Position;
            Position += CalcDirection() * velocity;

            // The collision test uses the head position from before the move. If the head is past
            // the front (+Z) wall, only the Z step is undone and the head is rechecked clamped to
            // that wall, letting the fish slide along it. Any other hit, or a repeat hit, undoes
            // the whole move and zeroes velocity.
            if (game.Scene.Collision(headPos, Length))
            {
                if (headPos.Z > depth)
                {
                    Stop(oldpos, 'z');

                    headPos = Position + (CalcDirection() * (Length / 2));
                    headPos.Z = depth;

                    if (game.Scene.Collision(headPos, Length))
                        Stop(oldpos);
                }
                else
                    Stop(oldpos);
            }

            animationController.Update(gameTime.ElapsedGameTime, Matrix.Identity);
            if (animationController.Time.TotalMilliseconds < 17)
            {
                animationController.Time = new TimeSpan(0, 0, 0, 0, 17);
                animationController.Update(gameTime.ElapsedGameTime, Matrix.Identity);
            }

            dropTimer += dt;
            // During the first second after DropIn, bubbleCount grows by 1500 minus the elapsed
            // time on each update, and one bubble is released per 900, so the stream thins out. A
            // first 16 ms frame adds 1484, giving one bubble and leaving 584.
            if (dropTimer < 1000)
            {
                bubbleCount += 1500 - dropTimer;
                while (bubbleCount > 900)
                {
                    game.Scene.AddBubble(Position, Length / 2);
                    bubbleCount -= 900;
                }
            }

            // Any mode other than eating, snapping or scare looks for food on every update, and in
            // any mode the search also runs while eatWaitTimer is above 2000, so an eating fish
            // re-targets the nearest flake.
            if ((mode != "eating" && mode != "snapping" && mode != "scare") || eatWaitTimer > 2000)
            {
                // Flakes 10000 units or more away are ignored. With no live flake, closestIndex
                // stays -1 and the mode is left unchanged.
                float closestDistance = 10000;
                int closestIndex = -1;
                for (int i = 0; i < game.Scene.Flakes.Length; i++)
                {
                    Flake flake = game.Scene.Flakes[i];
                    if (flake.Dead)
                        continue;       // Don't eat dead flakes

                    float distance = Vector3.Distance(Position, flake.Position);
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestIndex = i;
                    }
                }

                if (closestIndex != -1)
                {
                    mode = "eating";
                    targetFlake = closestIndex;
                    // A random head start below 1000 ms staggers when fish reach the bite and
                    // slowdown thresholds.
                    eatWaitTimer = game.Random(1000);
                }
            }
        }
        protected Vector3 CalcDirection()
        {
            return CalcDirection(Rotation);
        }
        protected Vector3 CalcDirection(Vector3 rot)
        {
            // Pitches Vector3.Left about Z, then turns it about Y. Zero rotation faces (-1,0,0), a
            // heading of π/2 faces (0,0,1), and a positive pitch tilts the nose down.
            Matrix rotation = Matrix.CreateRotationZ(rot.Z) * Matrix.CreateRotationY(rot.Y);
            Vector3 direction = Vector3.Transform(Vector3.Left, rotation);
            return direction;
        }
        private void Rotate(ref float wanted, ref float actual, float dt, int axis)
        {
            // Moves actual toward wanted for one axis. Both are passed by reference, so the
            // caller's Rotation and wantedRotation fields change, and wanted may be set to actual
            // to mark the turn done.
            float pi = (float) Math.PI;

            // We want to keep rotations between 0 and 2 PI
            if (wanted > pi * 2)
                wanted = wanted - (pi * 2);
            // Each check wraps by one full turn only, which is enough for the small steps taken
            // per frame.
            if (wanted < 0)
                wanted = wanted + (pi * 2);
            if (actual > pi * 2)
                actual = actual - (pi * 2);
            if (actual < 0)
                actual = actual + (pi * 2);

            // If we are within 3 get right there ... I know it's far but for some reason it fixes
            // a lot of jitter problems. LIke 2+ fish turning at high speeds
            if (Math.Abs(actual - wanted) < 0.03 || Math.Abs(actual - wanted) > (pi * 2) - 0.03)
                wanted = actual;

            // Reaching the target mid-turn still runs FinishRotate, so the pause timer and turn
            // clip are reset.
            if (actual == wanted)
            {
                if (currentTurnProgress[axis] != 0)
                    FinishRotate(axis);
            }
            else
            {
                // The wait only counts while the target differs. Once it is over turnRate it stays
                // over, so stepping continues every frame until FinishRotate pushes it negative
                // again.
                turnTimer[axis] += dt;
                if (turnTimer[axis] > turnRate)
                {
                    float direction = 0;

                    // Picks the shorter way round. An actual of 0.2 and a wanted of 6.0 differ by
                    // 5.8, more than π, so the fish turns down through 0 and the next call wraps
                    // actual back above 0.
                    if (wanted - actual > pi)
                        direction = -1;
                    else if (wanted - actual < -pi)
                        direction = 1;
                    else if (wanted > actual)
                        direction = 1;
                    else
                        direction = -1;

                    // A turn's size is fixed when it starts. Capping it at maxTurnAmount means a
                    // large change is made as several turns.
                    if (currentTurnProgress[axis] == 0)
                    {
                        currentTurnAmount[axis] = Math.Abs(wanted - actual);

                        // No turns > 180 degrees
                        if (currentTurnAmount[axis] > 3.141f)
                            currentTurnAmount[axis] = 6.282f - currentTurnAmount[axis];

                        // No turns > maxTurnAmount
                        if (currentTurnAmount[axis] > maxTurnAmount)
                            currentTurnAmount[axis] = maxTurnAmount;

                        animationController.Speed = 1;
                        // Turn clips only play for turns above 0.8 radians and do not loop;
                        // FinishRotate cross-fades back to the swim clip.
                        if (animateTurn && currentTurnAmount[axis] > 0.8f)
                        {
                            if (direction == 1)
                                animationController.CrossFade(skinnedModel.AnimationClips["TurnLeft"], TimeSpan.FromSeconds(0.15));
                            else
                                animationController.CrossFade(skinnedModel.AnimationClips["TurnRight"], TimeSpan.FromSeconds(0.15));
                            animationController.LoopEnabled = false;
                        }
                    }

                    // This looks weird, we are took the SIN of a percentage between 0 and 180. 0 when we just started to turn,
                    // 1 at the center of the turn and 0 again at the end of the turn. Because SIN is not a linear formula
                    // changing turn speed is harder.

                    // Example 1, large turn:
                    // turnAmount = 50, progress = 0, then progress = 25, then 50

                    // Example 2, small turn:
                    // turnAmount = 10, progress = 0, then progress = 5, then 10

                    // Example 3, reverse direction
                    // turnAmount = 50, progress = 0, then progress = 4, then 8, then 12

                    float amount = (currentTurnAmount[axis] - currentTurnProgress[axis]) / currentTurnAmount[axis];
                    // The remaining fraction, going from 1 to 0, is mapped to 0.95 down to 0.05,
                    // and the sine of that times π gives about 0.16 at both ends and 1 mid-turn.
                    amount = (amount * 0.9f) + 0.05f;
                    amount = (float)Math.Sin(amount * 3.141f);
                    // Peak speed runs from turnSpeed/10 for a tiny turn up to turnSpeed at
                    // maxTurnAmount. With turnSpeed 3, maxTurnAmount 1 and a 0.5 turn, the peak is
                    // 1.65 rad/s.
                    float speed = amount * MathHelper.Lerp(turnSpeed / 10, turnSpeed, currentTurnAmount[axis] / maxTurnAmount);

                    // dt is in milliseconds, while speed is per second.
                    float step = direction * speed * (dt / 1000);

                    actual = actual + step;
                    currentTurnProgress[axis] += Math.Abs(step);

                    // When the remaining gap, direct or across the 2π wrap, is smaller than the
                    // last step, the target is moved onto actual so the turn ends instead of
                    // overshooting back and forth.
                    if (Math.Abs(actual - wanted) < Math.Abs(step))
                        wanted = actual;
                    if (Math.Abs(actual - wanted)  > (pi * 2) - Math.Abs(step))
                        wanted = actual;
                    
                    // A turn also ends once it has covered its fixed amount, even if wanted is
                    // still further away; the next turn is measured after the pause.
                    if (currentTurnProgress[axis] > currentTurnAmount[axis] || wanted == actual)
                    {
                        FinishRotate(axis);
                    }
                }
            }
        }
        private void FinishRotate(int axis)
        {
            // Sets the wait negative, so the next turn starts after 1.5 times turnRate minus a
            // random part below turnRate/4. With turnRate 500 that is between about 625 and 750
            // ms.
            turnTimer[axis] = game.Random((int)(turnRate / 4)) - (turnRate / 2);
            currentTurnProgress[axis] = 0;
            if (animateTurn)
            {
                animationController.CrossFade(skinnedModel.AnimationClips["Take 001"], TimeSpan.FromSeconds(0.15));
                animationController.Speed = 1;
                animationController.LoopEnabled = true;
            }
        }
        public virtual void Draw()
        {
            game.GraphicsDevice.RenderState.DepthBufferEnable = true;
            game.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            game.GraphicsDevice.RenderState.AlphaBlendEnable = true;

            foreach (ModelMesh mesh in skinnedModel.Model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    Effect effect = part.Effect;

                    // The order is scale, shift by COO in model space, pitch, heading, then move
                    // to Position, matching CalcDirection's Z-then-Y order.
                    Matrix world = Matrix.CreateScale(scale) *
                                    Matrix.CreateTranslation(COO) *
                                    Matrix.CreateRotationZ(Rotation.Z) *
                                    Matrix.CreateRotationY(Rotation.Y) *
                                    Matrix.CreateTranslation(Position);

                    effect.Parameters["World"].SetValue(world);
                    effect.Parameters["ViewInverse"].SetValue(Matrix.Invert(game.CameraView));
                    effect.Parameters["ViewProjection"].SetValue(game.CameraView * game.CameraProjection);
                    effect.Parameters["Bones"].SetValue(animationController.SkinnedBoneTransforms);
                    // DiffuseMap is set on every draw because the effect is shared by every fish
                    // of a kind and subclasses may swap texture.
                    effect.Parameters["DiffuseMap"].SetValue(texture);
                    effect.Parameters["LightDirection"].SetValue(new Vector3(0,-1,0));

                    // Direct and ambient light come from the scene according to the fish's height.
                    Vector3 light = game.Scene.GetLight(Position.Y);
                    effect.Parameters["LightColor"].SetValue(light);
                    light = game.Scene.GetAmbientLight(Position.Y);
                    effect.Parameters["AmbientLightColor"].SetValue(light);

                    effect.Parameters["FogColor"].SetValue(game.Scene.FogColor);
                    // Fog fades linearly from FogAmount at the back wall (Z = -depth/2) to none at
                    // the front; at Z = 0 it is half.
                    float f = MathHelper.Lerp(game.Scene.FogAmount, 0, ((Position.Z + (game.TankDepth / 2)) / (game.TankDepth)));
                    effect.Parameters["Fog"].SetValue(f);
                }
                // Parameters are set for every part before the mesh is drawn.
                mesh.Draw();
            }
        }
    }
}
