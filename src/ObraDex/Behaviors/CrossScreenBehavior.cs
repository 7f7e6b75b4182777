/*
 * Sends a creature straight across the screen from just beyond one edge, at constant speed with a
 * small sine wave in height. It is marked finished beyond the far edge, and retirement by age is
 * not checked. Prime jumps the creature up to 85% of the full crossing and advances the wave phase
 * by the matching time.
 */
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;
using System;

namespace ObraDex.Behaviors;

/// <summary>
/// Streaks horizontally across the screen with a gentle vertical wave along the way.
/// </summary>
public class CrossScreenBehavior : Behavior
{
	private int _direction;
	private float _speed;
	private float _baseY;
	private float _waveAmplitude;
	private float _waveFrequency;
	private float _wavePhase;

	public override void Attach( Creature creature )
	{
		_direction = Ran.Current.Sign();
		_speed = Ran.Current.Next( 45f, 135f ) * creature.SpeedScale;
		_waveFrequency = Ran.Current.Next( 0.25f, 0.95f );
		_wavePhase = Ran.Current.Next( 0f, MathF.PI * 2f );

		var bandRadius = (creature.MaxY - creature.MinY) / 2f;

		// Amplitude is limited to half the band minus 4 and never goes negative, so a thin band
		// gives a flat line.
		_waveAmplitude = Math.Min( Ran.Current.Next( 4f, 36f ), Math.Max( 0f, bandRadius - 4f ) );
		_baseY = MathHelper.Clamp( RandomDepthY( creature ), creature.MinY + _waveAmplitude, creature.MaxY - _waveAmplitude );

		var buffer = creature.HalfWidth + 60f;

		// The creature starts 60 beyond the entry edge and finishes 90 beyond the far edge, so
		// both moments happen off screen.
		creature.SetAbsolutePosition( _direction > 0 ? -buffer : Graphics.Current.ScreenWidth + buffer, _baseY );
		creature.FaceDirection( _direction );
	}

	public override void Update( Creature creature, float elapsed )
	{
		_wavePhase += _waveFrequency * elapsed;

		var previousY = creature.Ypos;
		var y = _baseY + (float)Math.Sin( _wavePhase ) * _waveAmplitude;

		creature.Xpos += _direction * _speed * elapsed;
		creature.Ypos = y;
		// Vertical velocity comes from this frame's height change, not the sine derivative.
		creature.Velocity = new Vector2( _direction * _speed, elapsed > 0f ? (y - previousY) / elapsed : 0f );

		var buffer = creature.HalfWidth + 90f;

		if ( (_direction > 0 && creature.Xpos > Graphics.Current.ScreenWidth + buffer)
			|| (_direction < 0 && creature.Xpos < -buffer) )
		{
			creature.Finished = true;
		}
	}

	public override void Prime( Creature creature, float seconds )
	{
		var travel = Graphics.Current.ScreenWidth + creature.HalfWidth * 2f + 120f;
		// Travel spans buffer to buffer. A 1280-wide screen with HalfWidth 30 gives 1460, so
		// progress runs up to 1241.
		var progress = Ran.Current.Next( 0f, travel * 0.85f );

		creature.Xpos += _direction * progress;
		// The phase advances by the time the skipped distance takes at this speed, so the wave
		// lines up with the new x.
		_wavePhase += (progress / Math.Max( _speed, 1f )) * _waveFrequency;
		creature.Ypos = _baseY + (float)Math.Sin( _wavePhase ) * _waveAmplitude;
	}
}
