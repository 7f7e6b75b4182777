/*
 * Carries a creature once across the screen, from beyond one edge to beyond the other. One phase
 * drives both a vertical sine loop and a cosine surge in forward speed. Update marks it finished
 * past the far edge and never checks retirement. Prime skips the replay and jumps the creature
 * straight to a random point along the crossing.
 */
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;
using System;

namespace ObraDex.Behaviors;

/// <summary>
/// Streaks across the screen while winding around its path in a corkscrew: the
/// forward speed surges and slackens in step with a vertical sine loop.
/// </summary>
public class CorkscrewBehavior : Behavior
{
	private int _direction;
	private float _forwardSpeed;
	private float _swirlSpeed;
	private float _loopSpeed;
	private float _amplitude;
	private float _baseY;
	private float _theta;

	public override void Attach( Creature creature )
	{
		_direction = Ran.Current.Sign();
		_forwardSpeed = Ran.Current.Next( 45f, 95f ) * creature.SpeedScale;
		_swirlSpeed = Ran.Current.Next( 30f, 75f ) * creature.SpeedScale;
		_loopSpeed = Ran.Current.Next( 1.1f, 2.5f );
		_theta = Ran.Current.Next( 0f, MathF.PI * 2f );

		var bandRadius = Math.Max( 12f, (creature.MaxY - creature.MinY) / 2f );

		// Amplitude is capped at 6 below half the band, and half the band counts as at least 12,
		// so the base line can sit inside the band.
		_amplitude = Math.Min( Ran.Current.Next( 45f, 120f ), bandRadius - 6f );
		_baseY = MathHelper.Clamp( RandomDepthY( creature ), creature.MinY + _amplitude, creature.MaxY - _amplitude );

		var buffer = creature.HalfWidth + 60f;

		creature.SetAbsolutePosition( _direction > 0 ? -buffer : Graphics.Current.ScreenWidth + buffer, _baseY );
		creature.FaceDirection( _direction );
	}

	public override void Update( Creature creature, float elapsed )
	{
		_theta += _loopSpeed * elapsed;

		var previousY = creature.Ypos;
		// The surge adds cosine times swirl speed in the travel direction. If swirl speed exceeds
		// forward speed, vx briefly points backward.
		var vx = _direction * _forwardSpeed + (float)Math.Cos( _theta ) * _swirlSpeed * _direction;

		var y = _baseY + (float)Math.Sin( _theta ) * _amplitude;

		creature.Xpos += vx * elapsed;
		creature.Ypos = y;
		creature.Velocity = new Vector2( vx, elapsed > 0f ? (y - previousY) / elapsed : 0f );

		var buffer = creature.HalfWidth + 90f;

		// Finishing 90 beyond the far edge, against a 60 start buffer, keeps both entry and exit
		// off screen.
		if ( (_direction > 0 && creature.Xpos > Graphics.Current.ScreenWidth + buffer)
			|| (_direction < 0 && creature.Xpos < -buffer) )
		{
			creature.Finished = true;
		}
	}

	public override void Prime( Creature creature, float seconds )
	{
		var travel = Graphics.Current.ScreenWidth + creature.HalfWidth * 2f + 120f;
		var progress = Ran.Current.Next( 0f, travel * 0.85f );

		creature.Xpos += _direction * progress;
		// The phase advances by the time this travel takes at base speed, times loop speed. With
		// progress 300, speed 60 and loop 2, that is 10 radians; Max with 1 avoids dividing by a
		// tiny speed.
		_theta += (progress / Math.Max( _forwardSpeed, 1f )) * _loopSpeed;
		creature.Ypos = _baseY + (float)Math.Sin( _theta ) * _amplitude;
	}
}
