/*
 * Moves a creature in pulses. A timer periodically kicks its vertical speed toward negative y by a
 * thrust, gravity pulls it back between kicks, and a steady sideways drift bounces off the screen
 * sides. Vertical speed is clamped, and it is damped when the creature hits the top or bottom of
 * its depth band. For multi-frame drifters Attach turns on AnimationDriven, and the phase follows
 * the pulse timer; retiring turns it off and uses the shared exit.
 */
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;
using System;

namespace ObraDex.Behaviors;

/// <summary>
/// Pushes upward with a thrust pulse at random intervals and sinks under gravity in
/// between, while drifting sideways. The animation phase follows the pulse cycle.
/// </summary>
public class RiseSinkBehavior : Behavior
{
	/// <summary>
	/// These cap vertical speed at 260 toward smaller y and 210 toward larger y.
	/// </summary>
	private const float MAX_RISE = 260f;
	private const float MAX_SINK = 210f;

	private float _gravity;
	private float _thrust;
	private float _interval;
	private float _pulseTimer;
	private float _lateralSpeed;
	private float _verticalSpeed;

	public override void Attach( Creature creature )
	{
		_gravity = Ran.Current.Next( 45f, 130f );
		_thrust = Ran.Current.Next( 80f, 200f );
		_interval = Ran.Current.Next( 0.9f, 2.8f );
		// The first pulse lands anywhere within the first interval instead of at a fixed delay.
		_pulseTimer = Ran.Current.Next( 0f, _interval );
		_lateralSpeed = Ran.Current.Next( 10f, 34f ) * Ran.Current.Sign() * creature.SpeedScale;

		creature.SetAbsolutePosition(
			Ran.Current.Next( creature.HalfWidth, Graphics.Current.ScreenWidth - creature.HalfWidth ),
			RandomDepthY( creature ) );

		// Only multi-frame drifters have their animation driven by the pulse cycle.
		creature.AnimationDriven = creature.FrameCount > 1 && creature.Species.Locomotion == Locomotion.Drifter;
	}

	public override void Update( Creature creature, float elapsed )
	{
		if ( ShouldRetire( creature ) )
		{
			creature.AnimationDriven = false;

			if ( UpdateExit( creature, elapsed, Math.Abs( _lateralSpeed ) + 40f ) )
			{
				creature.Finished = true;
			}

			return;
		}

		_pulseTimer -= elapsed;

		if ( _pulseTimer <= 0f )
		{
			// Thrust subtracts from the current speed rather than replacing it. A kick while
			// sinking at 100 with thrust 150 leaves -50.
			_verticalSpeed -= _thrust;
			_interval = Ran.Current.Next( 0.9f, 2.8f );
			_pulseTimer = _interval;
		}

		_verticalSpeed = MathHelper.Clamp( _verticalSpeed + _gravity * elapsed, -MAX_RISE, MAX_SINK );

		creature.Xpos += _lateralSpeed * elapsed;
		creature.Ypos += _verticalSpeed * elapsed;

		var margin = creature.HalfWidth + 8f;

		if ( creature.Xpos < margin || creature.Xpos > Graphics.Current.ScreenWidth - margin )
		{
			creature.Xpos = MathHelper.Clamp( creature.Xpos, margin, Graphics.Current.ScreenWidth - margin );
			_lateralSpeed = -_lateralSpeed;
		}

		if ( creature.Ypos < creature.MinY )
		{
			creature.Ypos = creature.MinY;
			// At the top the speed turns positive at 35% of its size. At the bottom it reflects at
			// 80% toward smaller y, so floor bounces are livelier.
			_verticalSpeed = Math.Abs( _verticalSpeed ) * 0.35f;
		}
		else if ( creature.Ypos > creature.MaxY )
		{
			creature.Ypos = creature.MaxY;
			_verticalSpeed = -Math.Abs( _verticalSpeed ) * 0.8f;
		}

		creature.Velocity = new Vector2( _lateralSpeed, _verticalSpeed );

		// The phase runs from 0 to 1 over each interval: it is 0 right after a pulse and 0.5
		// halfway through. The Max guard avoids dividing by zero.
		creature.AnimationPhase = 1f - MathHelper.Clamp( _pulseTimer / Math.Max( _interval, 0.0001f ), 0f, 1f );
	}
}
