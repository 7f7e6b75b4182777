/*
 * Keeps a creature hovering near an anchor point. The anchor creeps sideways, reverses on a timer,
 * and now and then jumps to a new depth and a nearby x. Each frame the creature eases toward the
 * anchor plus a vertical sine bob, reports that step as velocity, and gets a small sine sway as
 * tilt. Anchor x is clamped to HalfWidth + 20 from each screen edge; once retiring, banking is
 * turned off and the shared exit takes over.
 */
using ObraDex.Admin;
using ObraDex.Entities;
using Microsoft.Xna.Framework;
using System;

namespace ObraDex.Behaviors;

/// <summary>
/// Hovers around a slowly creeping anchor with a gentle bob and sway, and every now
/// and then moves the anchor to a new spot nearby.
/// </summary>
public class HoverBehavior : Behavior
{
	private Vector2 _anchor;
	private float _bobPhase;
	private float _bobSpeed;
	private float _bobAmount;
	private float _creepSpeed;
	private int _creepDirection;
	private float _creepTimer;
	private float _reAnchorTimer;
	private float _swayPhase;
	private float _swaySpeed;
	private float _swayAmount;

	public override void Attach( Creature creature )
	{
		_bobPhase = Ran.Current.Next( 0f, MathF.PI * 2f );
		_bobSpeed = Ran.Current.Next( 0.9f, 2.1f );
		_bobAmount = Ran.Current.Next( 8f, 24f );
		_creepSpeed = Ran.Current.Next( 6f, 22f ) * creature.SpeedScale;
		_creepDirection = Ran.Current.Sign();
		_creepTimer = Ran.Current.Next( 1.5f, 5f );
		_reAnchorTimer = Ran.Current.Next( 6f, 18f );
		_swayPhase = Ran.Current.Next( 0f, MathF.PI * 2f );
		_swaySpeed = Ran.Current.Next( 0.7f, 1.6f );
		_swayAmount = Ran.Current.Next( 0.04f, 0.11f );
		creature.BankFactor = 0f;
		creature.AllowFlip = true;

		var margin = creature.HalfWidth + 20f;

		_anchor = new Vector2(
			Ran.Current.Next( margin, Graphics.Current.ScreenWidth - margin ),
			MathHelper.Clamp( RandomDepthY( creature ), creature.MinY + _bobAmount, creature.MaxY - _bobAmount ) );

		creature.SetAbsolutePosition( _anchor.X, _anchor.Y );
	}

	public override void Update( Creature creature, float elapsed )
	{
		if ( ShouldRetire( creature ) )
		{
			creature.BankFactor = 0f;

			// Exit speed is the creep speed plus 45, so even a slow hoverer leaves briskly.
			if ( UpdateExit( creature, elapsed, _creepSpeed + 45f ) )
			{
				creature.Finished = true;
			}

			return;
		}

		_bobPhase += _bobSpeed * elapsed;
		_swayPhase += _swaySpeed * elapsed;
		_creepTimer -= elapsed;

		if ( _creepTimer <= 0f )
		{
			_creepTimer = Ran.Current.Next( 1.5f, 5f );
			_creepDirection = -_creepDirection;
		}

		_reAnchorTimer -= elapsed;

		if ( _reAnchorTimer <= 0f )
		{
			_reAnchorTimer = Ran.Current.Next( 6f, 20f );
			// Re-anchoring shifts x by up to 260 either way and picks a fresh depth, kept one bob
			// height inside the band.
			_anchor = new Vector2(
				MathHelper.Clamp( _anchor.X + Ran.Current.Next( -260f, 260f ), creature.HalfWidth + 20f, Graphics.Current.ScreenWidth - creature.HalfWidth - 20f ),
				MathHelper.Clamp( RandomDepthY( creature ), creature.MinY + _bobAmount, creature.MaxY - _bobAmount ) );
		}

		// Creep moves only the anchor; the creature follows it through the easing below.
		_anchor.X = MathHelper.Clamp( _anchor.X + _creepDirection * _creepSpeed * elapsed, creature.HalfWidth + 20f,
			Graphics.Current.ScreenWidth - creature.HalfWidth - 20f );

		var aim = new Vector2( _anchor.X, _anchor.Y + (float)Math.Sin( _bobPhase ) * _bobAmount );
		// Easing at rate 2.2 per second closes about 3.7% of the gap per frame at 60 frames per
		// second, so anchor jumps become a smooth glide.
		var next = Global.Ease( creature.Position, aim, MathHelper.Clamp( 2.2f * elapsed, 0f, 1f ) );

		// Velocity is the eased step per second. Zero elapsed reports zero to avoid dividing by
		// zero.
		creature.Velocity = elapsed > 0f ? (next - creature.Position) / elapsed : Vector2.Zero;
		creature.Position = next;
		// Tilt swings between plus and minus the sway amount of 0.04 to 0.11, independent of the
		// motion.
		creature.Tilt = (float)Math.Sin( _swayPhase ) * _swayAmount;
	}
}
