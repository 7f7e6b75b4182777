using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;
using System;

namespace ObraDex.Behaviors;

/// <summary>
/// Rides a shared school instead of a personal route: the creature holds a station
/// next to the pilot (mirrored to match the pilot's facing, with a little individual
/// bob),
/// starts out facing the pilot's way, and mostly takes on the pilot's swim heading.
/// </summary>
public class SchoolBehavior : Behavior
{
	private readonly School _school;
	private readonly Vector2 _offset;

	private float _wobblePhase;
	private float _wobbleSpeed;
	private float _wobbleAmount;
	private float _responsiveness;

	public SchoolBehavior( School school, Vector2 offset )
	{
		_school = school;
		_offset = offset;
	}

	public override void Attach( Creature creature )
	{
		_wobblePhase = Ran.Current.Next( 0f, MathF.PI * 2f );
		_wobbleSpeed = Ran.Current.Next( 1.4f, 3.2f );
		_wobbleAmount = Ran.Current.Next( 4f, 15f );
		_responsiveness = Ran.Current.Next( 1.6f, 3.6f );

		var slot = SlotPosition();

		creature.SetAbsolutePosition( slot.X, slot.Y );
		// Facing is copied from the pilot at attach; later facing comes from the blended velocity.
		creature.Flipped = _school.Pilot.Flipped;
	}

	public override void Update( Creature creature, float elapsed )
	{
		// Once the school is finished, so is every member.
		if ( _school.Finished )
		{
			// Members finish together with the school, even before their own lifespan is reached.
			creature.Finished = true;

			return;
		}

		_wobblePhase += _wobbleSpeed * elapsed;

		var slot = SlotPosition();
		var next = Global.Ease( creature.Position, slot, MathHelper.Clamp( _responsiveness * elapsed, 0f, 1f ) );
		var reported = elapsed > 0f ? (next - creature.Position) / elapsed : Vector2.Zero;

		// Mostly the shared heading (so the whole school sweeps as one) blended toward
		// the actual slot travel.
		creature.Velocity = Vector2.Lerp( reported, _school.Pilot.Velocity, 0.75f );
		// Position eases toward the slot at a per-member rate, so members lag the pilot by
		// slightly different amounts.
		creature.Position = next;
	}

	public override void Prime( Creature creature, float seconds )
	{
		// Members simply take their station beside the pilot.
		var slot = SlotPosition();

		creature.SetAbsolutePosition( slot.X, slot.Y );
	}

	private Vector2 SlotPosition()
	{
		var pilot = _school.Pilot;

		// The lateral offset is mirrored to match the pilot's facing.
		var lateral = pilot.NoseLeft ? _offset.X : -_offset.X;

		return new Vector2(
			pilot.Xpos + lateral,
			pilot.Ypos + _offset.Y + (float)Math.Sin( _wobblePhase ) * _wobbleAmount );
	}
}
