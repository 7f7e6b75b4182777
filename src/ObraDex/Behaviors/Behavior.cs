/*
 * Base for movement routines that drive a Creature each frame: subclasses place it in Attach and
 * move it in Update, and share helpers for retiring. ShouldRetire latches Leaving once Age reaches
 * LifeSpan, and through BeginExit it picks the nearer screen side to leave by. UpdateExit then
 * eases the velocity toward that side and reports when the creature is off screen. Prime replays
 * Update in fixed steps before the creature is shown.
 */
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;
using System;

namespace ObraDex.Behaviors;

public abstract class Behavior
{
	private const float PrimeStep = 1f / 30f;

	private int _exitDirection;

	protected bool Leaving { get; private set; }

	public abstract void Attach( Creature creature );

	public abstract void Update( Creature creature, float elapsed );

	/// <summary>
	/// Advances the behavior in fixed steps so a creature shows up mid-routine instead
	/// of at its starting point. Behaviors that can place the creature directly
	/// override this.
	/// </summary>
	public virtual void Prime( Creature creature, float seconds )
	{
		for ( float elapsed = 0f; elapsed < seconds; elapsed += PrimeStep )
		{
			Update( creature, PrimeStep );

			// If Update marks the creature finished while priming, the flag is reset and the loop
			// stops early, so priming never leaves the creature finished.
			if ( creature.Finished )
			{
				creature.Finished = false;
				break;
			}
		}
	}

	protected void BeginExit( Creature creature )
	{
		Leaving = true;
		// A creature left of the midpoint exits left (-1), otherwise right (+1); one exactly at
		// the midpoint goes right.
		_exitDirection = creature.Xpos < Graphics.Current.ScreenMidX ? -1 : 1;
	}

	protected bool UpdateExit( Creature creature, float elapsed, float speed )
	{
		var exitVelocity = new Vector2(
			_exitDirection * speed,
			(float)Math.Sin( creature.Age * 0.7f ) * speed * 0.12f );

		creature.Velocity = Global.Ease( creature.Velocity, exitVelocity, MathHelper.Clamp( 1.2f * elapsed, 0f, 1f ) );
		creature.Xpos += creature.Velocity.X * elapsed;
		creature.Ypos += creature.Velocity.Y * elapsed;

		var buffer = creature.HalfWidth + 90f;
		// With HalfWidth 40, off screen means Xpos below -130 or above ScreenWidth + 130.
		return creature.Xpos < -buffer || creature.Xpos > Graphics.Current.ScreenWidth + buffer;
	}

	protected bool ShouldRetire( Creature creature )
	{
		if ( Leaving ) return true;
		if ( creature.Age < creature.LifeSpan ) return false;

		BeginExit( creature );
		return true;
	}

	protected static float RandomDepthY( Creature creature )
	{
		return Ran.Current.Next( creature.MinY, creature.MaxY );
	}

	protected static void KeepInBand( Creature creature )
	{
		if ( creature.Ypos < creature.MinY ) creature.Ypos = creature.MinY;
		if ( creature.Ypos > creature.MaxY ) creature.Ypos = creature.MaxY;
	}
}
