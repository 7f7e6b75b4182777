/*
 * Moves a creature sideways along a shallow patrol row, bouncing off the screen edges, and now and
 * then sends it on a dive that arcs down and back up. Attach draws the random speeds and timings,
 * sets the patrol row and places the creature. Update switches between wobbling patrol and diving.
 * Once ShouldRetire is true, Update only calls UpdateExit until it returns true.
 */
using System;
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;

namespace ObraDex.Behaviors
{
    public class SurfaceDiveBehavior : Behavior
    {
        private int _direction;
        private float _patrolY;
        private float _cruiseSpeed;
        private float _diveDepth;
        private float _diveDuration;
        private float _patrolTimer;
        private float _diveProgress;
        private bool _diving;
        private float _wobblePhase;
        private float _wobbleSpeed;
        private float _wobbleAmount;

        public override void Attach(Creature creature)
        {
            _direction = Ran.Current.Sign();
            _cruiseSpeed = Ran.Current.Next(70f, 150f) * creature.SpeedScale;
            _diveDuration = Ran.Current.Next(2.2f, 5.5f);
            _patrolTimer = Ran.Current.Next(1.5f, 6.0f);
            _wobblePhase = Ran.Current.Next(0f, MathHelper.TwoPi);
            _wobbleSpeed = Ran.Current.Next(1.3f, 2.6f);
            _wobbleAmount = Ran.Current.Next(4f, 12f);
            _patrolY = creature.MinY + Ran.Current.Next(10f, 60f);
            // Dive depth is 45% to 95% of the room between the patrol row and MaxY, but never
            // under 30.
            _diveDepth = Math.Max(30f, (creature.MaxY - _patrolY) * Ran.Current.Next(0.45f, 0.95f));
            creature.SetAbsolutePosition(Ran.Current.Next(creature.HalfWidth, Graphics.Current.ScreenWidth - creature.HalfWidth), _patrolY);
            creature.FaceDirection(_direction);
        }

        public override void Update(Creature creature, float elapsed)
        {
            if (ShouldRetire(creature))
            {
                if (UpdateExit(creature, elapsed, _cruiseSpeed))
                {
                    creature.Finished = true;
                }
                return;
            }

            _wobblePhase += _wobbleSpeed * elapsed;
            float previousY = creature.Ypos;
            float speed = _cruiseSpeed;
            float newY;
            if (_diving)
            {
                _diveProgress += elapsed / _diveDuration;
                // sin(progress * pi) rises from 0 to 1 at the halfway point and falls back to 0,
                // so each dive starts and ends on the patrol row. At progress 0.5 the creature is
                // a full _diveDepth down and moves at 1.55 times cruise speed.
                float depth = (float)Math.Sin(MathHelper.Clamp(_diveProgress, 0f, 1f) * MathHelper.Pi);
                newY = _patrolY + depth * _diveDepth;
                speed = _cruiseSpeed * (1f + depth * 0.55f);
                if (_diveProgress >= 1f)
                {
                    _diving = false;
                    _patrolTimer = Ran.Current.Next(1.5f, 7.0f);
                }
            }
            else
            {
                newY = _patrolY + (float)Math.Sin(_wobblePhase) * _wobbleAmount;
                _patrolTimer -= elapsed;
                // The dive parameters are redrawn here, and the creature starts descending on the
                // next update.
                if (_patrolTimer <= 0f)
                {
                    _diving = true;
                    _diveProgress = 0f;
                    _diveDuration = Ran.Current.Next(2.2f, 5.5f);
                    _diveDepth = Math.Max(30f, (creature.MaxY - _patrolY) * Ran.Current.Next(0.45f, 0.95f));
                }
            }

            creature.Xpos += _direction * speed * elapsed;
            creature.Ypos = newY;
            // Y is set directly, so vertical velocity comes from this frame's change in Y. An
            // elapsed of 0 gives 0 instead of a division by zero.
            creature.Velocity = new Vector2(_direction * speed, elapsed > 0f ? (newY - previousY) / elapsed : 0f);

            float halfWidth = creature.HalfWidth;
            // If it passes either edge, the creature is put back inside and turns around.
            if (creature.Xpos < halfWidth || creature.Xpos > Graphics.Current.ScreenWidth - halfWidth)
            {
                creature.Xpos = MathHelper.Clamp(creature.Xpos, halfWidth, Graphics.Current.ScreenWidth - halfWidth);
                _direction = -_direction;
            }
        }
    }
}
