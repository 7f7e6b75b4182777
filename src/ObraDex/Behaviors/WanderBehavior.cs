/*
 * Makes a creature swim between random points and idle at each one. While travelling, velocity
 * eases toward the target at cruise speed. While resting, it eases toward a small drift with a
 * vertical bob until a timer runs out and PickTarget chooses the next point. Once ShouldRetire is
 * true, the creature leaves through UpdateExit at 1.3 times cruise speed.
 */
using System;
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;

namespace ObraDex.Behaviors
{
    public class WanderBehavior : Behavior
    {
        /// <summary>
        /// Distance from Target at which travel ends and resting begins.
        /// </summary>
        private const float ARRIVE_RADIUS = 26f;

        private bool _resting;
        private float _restTimer;
        private float _cruiseSpeed;
        private float _turnRate;
        private float _minTripLength;
        private float _bobPhase;
        private float _bobSpeed;
        private float _bobAmount;
        private Vector2 _idleDrift;

        public override void Attach(Creature creature)
        {
            _cruiseSpeed = Ran.Current.Next(30f, 85f) * creature.SpeedScale;
            _turnRate = Ran.Current.Next(0.8f, 2.0f);
            // Each new target should lie 12% to 34% of the screen width away horizontally.
            _minTripLength = Graphics.Current.ScreenWidth * Ran.Current.Next(0.12f, 0.34f);
            _bobPhase = Ran.Current.Next(0f, MathHelper.TwoPi);
            _bobSpeed = Ran.Current.Next(1.1f, 2.4f);
            _bobAmount = Ran.Current.Next(5f, 16f);
            _idleDrift = new Vector2(Ran.Current.Next(-9f, 9f), 0f);

            creature.SetAbsolutePosition(Ran.Current.Next(creature.HalfWidth, Graphics.Current.ScreenWidth - creature.HalfWidth), RandomDepthY(creature));
            PickTarget(creature);
        }

        public override void Update(Creature creature, float elapsed)
        {
            if (ShouldRetire(creature))
            {
                if (UpdateExit(creature, elapsed, _cruiseSpeed * 1.3f))
                {
                    creature.Finished = true;
                }
                return;
            }

            _bobPhase += _bobSpeed * elapsed;
            if (_resting)
            {
                _restTimer -= elapsed;
                // The vertical term has the form of the rate of change of sin(_bobPhase) *
                // _bobAmount, cut to 35%.
                Vector2 drift = _idleDrift + new Vector2(0f, (float)Math.Cos(_bobPhase) * _bobAmount * _bobSpeed * 0.35f);
                // Clamping means a long frame never gives Ease a factor above 1.
                creature.Velocity = Global.Ease(creature.Velocity, drift, MathHelper.Clamp(2.2f * elapsed, 0f, 1f));
                if (_restTimer <= 0f)
                {
                    PickTarget(creature);
                }
            }
            else
            {
                Vector2 toTarget = creature.Target - creature.Position;
                // Velocity is not zeroed on arrival; from the next update the resting branch eases
                // it toward the drift.
                if (toTarget.Length() <= ARRIVE_RADIUS)
                {
                    _resting = true;
                    _restTimer = Ran.Current.Next(1.6f, 7.5f);
                    _idleDrift = new Vector2(Ran.Current.Next(-9f, 9f), 0f);
                }
                else
                {
                    // The vector is longer than ARRIVE_RADIUS here, so it is never zero length
                    // when normalized.
                    toTarget.Normalize();
                    Vector2 wished = toTarget * _cruiseSpeed;
                    creature.Velocity = Global.Ease(creature.Velocity, wished, MathHelper.Clamp(_turnRate * elapsed, 0f, 1f));
                }
            }

            creature.Xpos += creature.Velocity.X * elapsed;
            creature.Ypos += creature.Velocity.Y * elapsed;

            float halfWidth = creature.HalfWidth;
            creature.Xpos = MathHelper.Clamp(creature.Xpos, halfWidth, Graphics.Current.ScreenWidth - halfWidth);
            KeepInBand(creature);
        }

        /// <summary>
        /// Tries up to eight X values inside a margin of HalfWidth + 20. If none is at least
        /// _minTripLength away, the last one is used anyway. With width 1280 and trip length 256, a
        /// creature at 640 needs an X below 384 or above 896.
        /// </summary>
        private void PickTarget(Creature creature)
        {
            _resting = false;
            float margin = creature.HalfWidth + 20f;
            float targetX = creature.Xpos;
            for (int attempt = 0; attempt < 8; attempt++)
            {
                targetX = Ran.Current.Next(margin, Graphics.Current.ScreenWidth - margin);
                if (Math.Abs(targetX - creature.Xpos) >= _minTripLength)
                {
                    break;
                }
            }
            creature.Target = new Vector2(targetX, RandomDepthY(creature));
        }
    }
}
