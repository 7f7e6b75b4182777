/*
 * Drifts a creature slowly sideways with a gentle bob around a center line. That center line
 * drifts vertically and bounces within the depth band. Before retirement, leaving either side
 * wraps the creature to the other. After ShouldRetire has fired, the next edge crossing finishes
 * it instead, in whatever direction it was already drifting.
 */
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;
using System;

namespace ObraDex.Behaviors;

/// <summary>
/// Slow, lazy cross-screen drift with a sine bob. Wraps around the edges rather than
/// vanishing, since this is for creatures that are more scenery than events.
/// </summary>
public class DriftBehavior : Behavior
{
	private Vector2 _current;
	private float _bobPhase;
	private float _bobSpeed;
	private float _bobAmount;
	private float _centerY;

	public override void Attach( Creature creature )
	{
		// Horizontal drift is 8 to 30 units per second in a random direction. The vertical part,
		// up to 7, only moves the center line.
		_current = new Vector2( Ran.Current.Next( 8f, 30f ) * Ran.Current.Sign() * creature.SpeedScale,
			Ran.Current.Next( -7f, 7f ) * creature.SpeedScale );
		_bobPhase = Ran.Current.Next( 0f, MathF.PI * 2f );
		_bobSpeed = Ran.Current.Next( 0.6f, 1.8f );
		_bobAmount = Ran.Current.Next( 6f, 26f );
		creature.BankFactor = 0.12f;

		_centerY = MathHelper.Clamp( RandomDepthY( creature ), creature.MinY + _bobAmount, creature.MaxY - _bobAmount );

		creature.SetAbsolutePosition( Ran.Current.Next( 0f, Graphics.Current.ScreenWidth ), _centerY );
	}

	public override void Update( Creature creature, float elapsed )
	{
		var leaving = ShouldRetire( creature );

		_bobPhase += _bobSpeed * elapsed;
		_centerY += _current.Y * elapsed;

		var topY = creature.MinY + _bobAmount;
		var bottomY = creature.MaxY - _bobAmount;

		if ( _centerY < topY || _centerY > bottomY )
		{
			// The Min/Max guards keep the clamp valid when the band is thinner than twice the bob.
			_centerY = MathHelper.Clamp( _centerY, Math.Min( topY, bottomY ), Math.Max( topY, bottomY ) );
			_current.Y = -_current.Y;
		}

		var previousY = creature.Ypos;
		var y = _centerY + (float)Math.Sin( _bobPhase ) * _bobAmount;

		creature.Xpos += _current.X * elapsed;
		creature.Ypos = y;
		// X velocity is the steady drift; Y comes from this frame's actual change, bob included.
		creature.Velocity = new Vector2( _current.X, elapsed > 0f ? (y - previousY) / elapsed : 0f );

		var wrap = creature.HalfWidth + 40f;

		if ( creature.Xpos < -wrap )
		{
			if ( leaving )
			{
				creature.Finished = true;
			}
			else
			{
				// Wrapping to just beyond the opposite side rather than onto it keeps the jump out
				// of view.
				creature.Xpos = Graphics.Current.ScreenWidth + wrap;
			}
		}
		else if ( creature.Xpos > Graphics.Current.ScreenWidth + wrap )
		{
			if ( leaving )
			{
				creature.Finished = true;
			}
			else
			{
				creature.Xpos = -wrap;
			}
		}
	}
}
