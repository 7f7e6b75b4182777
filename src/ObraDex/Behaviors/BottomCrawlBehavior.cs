/*
 * Walks a creature along the seabed. Attach puts it at a random x resting on the surface, and
 * Update moves it sideways while easing its height toward the ground plus a sine step bob and
 * tilting it to the local slope. A decision timer randomly picks between pausing, a faster scuttle
 * and turning around. Screen edges bounce it back until it retires; after that it keeps walking
 * until it is well past an edge, and the shared exit helper is not used.
 */
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;
using System;

namespace ObraDex.Behaviors;

/// <summary>
/// Keeps the creature on the seabed: a slow scuttle along the floor with a
/// rhythmic footfall, occasional pauses, bursts and turns.
/// </summary>
public class BottomCrawlBehavior : Behavior
{
	private readonly Seabed _seabed;

	private int _direction;
	private float _speed;
	private float _pauseTimer;
	private float _scuttleTimer;
	private float _decisionTimer;
	private float _stepPhase;
	private float _stepSpeed;
	private float _stepAmount;

	public BottomCrawlBehavior( Seabed seabed )
	{
		_seabed = seabed;
	}

	public override void Attach( Creature creature )
	{
		_direction = Ran.Current.Sign();
		_speed = Ran.Current.Next( 14f, 46f ) * creature.SpeedScale;
		_decisionTimer = Ran.Current.Next( 1.5f, 5f );
		_stepPhase = Ran.Current.Next( 0f, MathF.PI * 2f );
		_stepSpeed = Ran.Current.Next( 7f, 13f );
		_stepAmount = Ran.Current.Next( 0.6f, 2.2f );
		creature.BankFactor = 0f;

		var startX = Ran.Current.Next( creature.HalfWidth, Graphics.Current.ScreenWidth - creature.HalfWidth );
		creature.SetAbsolutePosition( startX, GroundY( creature, startX ) );
		creature.FaceDirection( _direction );
	}

	public override void Update( Creature creature, float elapsed )
	{
		// Checked first each frame. Once leaving, the crawl keeps its own direction and random
		// decisions, and only the edge bounce is dropped.
		var leaving = ShouldRetire( creature );

		if ( _pauseTimer > 0f )
		{
			_pauseTimer -= elapsed;
			creature.Velocity = Global.Ease( creature.Velocity, Vector2.Zero, MathHelper.Clamp( 6f * elapsed, 0f, 1f ) );
		}
		else
		{
			if ( _scuttleTimer > 0f ) _scuttleTimer -= elapsed;

			// A scuttle multiplies speed by 2.8, so 20 units per second becomes 56.
			var speed = _speed * (_scuttleTimer > 0f ? 2.8f : 1f);

			creature.Xpos += _direction * speed * elapsed;
			creature.Velocity = new Vector2( _direction * speed, 0f );
			_stepPhase += _stepSpeed * elapsed;

			_decisionTimer -= elapsed;

			if ( _decisionTimer <= 0f )
			{
				_decisionTimer = Ran.Current.Next( 1.5f, 6f );

				// Decision odds are a 45% pause, then 35% of the rest (about 19% overall) for a
				// scuttle, and the remaining about 36% for a turn.
				if ( Ran.Current.Chance( 0.45f ) )
				{
					_pauseTimer = Ran.Current.Next( 0.8f, 4f );
				}
				else if ( Ran.Current.Chance( 0.35f ) )
				{
					_scuttleTimer = Ran.Current.Next( 0.5f, 1.6f );
				}
				else
				{
					_direction = -_direction;
				}
			}
		}

		var halfWidth = creature.HalfWidth;

		if ( leaving )
		{
			// The creature counts as finished only once it is a full 60 units beyond an edge.
			if ( creature.Xpos < -halfWidth - 60f || creature.Xpos > Graphics.Current.ScreenWidth + halfWidth + 60f )
			{
				creature.Finished = true;
				return;
			}
		}
		else if ( creature.Xpos < halfWidth || creature.Xpos > Graphics.Current.ScreenWidth - halfWidth )
		{
			// Clamping before reversing keeps the creature from staying outside and flipping again
			// on the next frame.
			creature.Xpos = MathHelper.Clamp( creature.Xpos, halfWidth, Graphics.Current.ScreenWidth - halfWidth );
			_direction = -_direction;
		}

		// The target is the ground height plus a sine footfall of up to _stepAmount. Easing at
		// rate 9 per second smooths changes in the surface.
		var target = GroundY( creature, creature.Xpos ) + (float)Math.Sin( _stepPhase ) * _stepAmount;
		creature.Ypos = Global.Ease( creature.Ypos, target, MathHelper.Clamp( 9f * elapsed, 0f, 1f ) );
		creature.Tilt = _seabed.SlopeAt( creature.Xpos );
	}

	/// <summary>
	/// Where the creature's center rests on this ground: just above the surface,
	/// raised by a share of the body's half height.
	/// </summary>
	private float GroundY( Creature creature, float x )
	{
		// Clamping x keeps the seabed lookup inside the screen while the creature walks off it.
		// With HalfHeight 20, the center sits 16.4 units from the surface value.
		var clamped = MathHelper.Clamp( x, 0f, Graphics.Current.ScreenWidth - 1f );
		return _seabed.SurfaceYAt( clamped ) - creature.HalfHeight * 0.82f;
	}
}
