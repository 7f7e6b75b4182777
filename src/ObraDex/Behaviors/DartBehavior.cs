/*
 * Moves a creature in quick bursts around a home point. Attach places it at random and makes that
 * spot home, and Update alternates rests with darts, with drag slowing each dart until a rest
 * begins. StartDart picks the heading: it turns back toward home when the creature has strayed
 * beyond its radius, and sometimes moves home first. Each frame the position is clamped to the
 * screen width and the depth band; once retiring, the shared exit takes over.
 */
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;
using System;

namespace ObraDex.Behaviors;

/// <summary>
/// Short darts away from a roaming spot, pausing between them. Intentionally simple:
/// no paths and no collision—just a quick, erratic bug.
/// </summary>
public class DartBehavior : Behavior
{
	private Vector2 _home;
	private float _homeRadius;
	private float _dartSpeed;
	private float _restTimer;
	private float _drag;

	public override void Attach( Creature creature )
	{
		_dartSpeed = Ran.Current.Next( 110f, 280f ) * creature.SpeedScale;
		_homeRadius = Ran.Current.Next( 70f, 230f );
		_drag = Ran.Current.Next( 2.6f, 4.6f );

		creature.SetAbsolutePosition(
			Ran.Current.Next( creature.HalfWidth, Graphics.Current.ScreenWidth - creature.HalfWidth ),
			RandomDepthY( creature ) );

		_home = creature.Position;
		_restTimer = Ran.Current.Next( 0f, 1f );
	}

	public override void Update( Creature creature, float elapsed )
	{
		if ( ShouldRetire( creature ) )
		{
			if ( UpdateExit( creature, elapsed, _dartSpeed * 0.5f ) )
			{
				creature.Finished = true;
			}

			return;
		}

		if ( _restTimer > 0f )
		{
			_restTimer -= elapsed;
			// Drag also applies during rests, so leftover motion dies out before the next dart.
			creature.Velocity = Global.Ease( creature.Velocity, Vector2.Zero, MathHelper.Clamp( _drag * elapsed, 0f, 1f ) );

			if ( _restTimer <= 0f ) StartDart( creature );
		}
		else
		{
			creature.Velocity = Global.Ease( creature.Velocity, Vector2.Zero, MathHelper.Clamp( _drag * elapsed, 0f, 1f ) );

			// Below 14 units per second a new rest of 0.25 to 1.6 seconds begins. Comparing
			// squared lengths avoids a square root.
			if ( creature.Velocity.LengthSquared() < 14f * 14f )
			{
				_restTimer = Ran.Current.Next( 0.25f, 1.6f );
			}
		}

		creature.Xpos += creature.Velocity.X * elapsed;
		creature.Ypos += creature.Velocity.Y * elapsed;

		var halfWidth = creature.HalfWidth;

		// This is a hard clamp, not a bounce: a dart into an edge stays pinned there until drag
		// slows it.
		creature.Xpos = MathHelper.Clamp( creature.Xpos, halfWidth, Graphics.Current.ScreenWidth - halfWidth );

		KeepInBand( creature );
	}

	private void StartDart( Creature creature )
	{
		// Mostly dart around the same spot, but occasionally roam to a new one.
		if ( Ran.Current.Chance( 0.1f ) )
		{
			_home = new Vector2(
				Ran.Current.Next( creature.HalfWidth + 40f, Graphics.Current.ScreenWidth - creature.HalfWidth - 40f ),
				RandomDepthY( creature ) );
		}

		var fromHome = creature.Position - _home;

		Vector2 direction;

		if ( fromHome.Length() > _homeRadius )
		{
			fromHome.Normalize();

			// The heading points back toward home, spread by up to 0.7 radians either way.
			var angle = (float)Math.Atan2( -fromHome.Y, -fromHome.X ) + Ran.Current.Next( -0.7f, 0.7f );
			direction = new Vector2( (float)Math.Cos( angle ), (float)Math.Sin( angle ) );
		}
		else
		{
			var angle = Ran.Current.NextAngleRadians( 0f, 360f );
			// The vertical part is squashed to 0.55 and renormalized, so free darts lean
			// horizontal but keep full length.
			direction = new Vector2( (float)Math.Cos( angle ), (float)Math.Sin( angle ) * 0.55f );
			direction.Normalize();
		}

		// Each dart's speed is 0.6 to 1.15 times the base dart speed.
		creature.Velocity = direction * _dartSpeed * Ran.Current.Next( 0.6f, 1.15f );
	}
}
