/*
 * Swims a creature around an ellipse whose center drifts slowly and bounces off the screen sides
 * and the creature's depth band. Attach picks the radii, the angular speed and a center that keeps
 * the whole ellipse inside those limits, then places the creature on it. Update advances the angle
 * and the center, and derives the velocity from the change in position. On retirement the orbit
 * stops and the shared exit takes over.
 */
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;
using System;

namespace ObraDex.Behaviors;

/// <summary>
/// An elliptical swim around a drifting center. The creature tracks its own angle and
/// reports the resulting travel as its velocity, so its facing follows the circling.
/// </summary>
public class CircleBehavior : Behavior
{
	private Vector2 _center;
	private Vector2 _centerDrift;
	private float _radiusX;
	private float _radiusY;
	private float _angle;
	private float _angularSpeed;

	public override void Attach( Creature creature )
	{
		var bandRadius = Math.Max( 30f, (creature.MaxY - creature.MinY) / 2f );

		// The vertical radius is capped at 8 below half the band, and half the band counts as at
		// least 30. A 100-unit band allows at most 42.
		_radiusY = Math.Min( Ran.Current.Next( 45f, 170f ), bandRadius - 8f );
		_radiusX = Ran.Current.Next( Graphics.Current.ScreenWidth * 0.1f, Graphics.Current.ScreenWidth * 0.3f );
		_angle = Ran.Current.NextAngleRadians( 0f, 360f );
		_angularSpeed = Ran.Current.Next( 0.14f, 0.42f ) * Ran.Current.Sign() * creature.SpeedScale;
		_centerDrift = new Vector2( Ran.Current.Next( -14f, 14f ), Ran.Current.Next( -6f, 6f ) );

		var margin = _radiusX + creature.HalfWidth;

		// The Max guard keeps the random range valid when the ellipse is too wide for the screen
		// margins.
		_center = new Vector2(
			Ran.Current.Next( margin, Math.Max( margin + 1f, Graphics.Current.ScreenWidth - margin ) ),
			MathHelper.Clamp( RandomDepthY( creature ), creature.MinY + _radiusY, creature.MaxY - _radiusY ) );

		creature.SetAbsolutePosition(
			_center.X + (float)Math.Cos( _angle ) * _radiusX,
			_center.Y + (float)Math.Sin( _angle ) * _radiusY );
	}

	public override void Update( Creature creature, float elapsed )
	{
		if ( ShouldRetire( creature ) )
		{
			// Exit speed roughly matches the orbit speed: 0.3 rad/s on a 200 radius gives 72 units
			// per second.
			if ( UpdateExit( creature, elapsed, Math.Abs( _angularSpeed ) * _radiusX * 1.2f ) )
			{
				creature.Finished = true;
			}

			return;
		}

		_angle += _angularSpeed * elapsed;
		_center += _centerDrift * elapsed;

		var marginX = _radiusX + creature.HalfWidth;

		if ( _center.X < marginX || _center.X > Graphics.Current.ScreenWidth - marginX )
		{
			_center.X = MathHelper.Clamp( _center.X, marginX, Math.Max( marginX, Graphics.Current.ScreenWidth - marginX ) );
			_centerDrift.X = -_centerDrift.X;
		}

		var topY = creature.MinY + _radiusY;
		var bottomY = creature.MaxY - _radiusY;

		if ( _center.Y < topY || _center.Y > bottomY )
		{
			// The Min/Max guards keep the clamp valid when the band is shorter than the ellipse,
			// which makes topY exceed bottomY.
			_center.Y = MathHelper.Clamp( _center.Y, Math.Min( topY, bottomY ), Math.Max( topY, bottomY ) );
			_centerDrift.Y = -_centerDrift.Y;
		}

		var next = _center + new Vector2( (float)Math.Cos( _angle ) * _radiusX, (float)Math.Sin( _angle ) * _radiusY );

		// Velocity is the actual displacement per second, so facing follows the orbit. Zero
		// elapsed reports zero to avoid dividing by zero.
		creature.Velocity = elapsed > 0f ? (next - creature.Position) / elapsed : Vector2.Zero;
		creature.Position = next;
	}
}
