using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObraDex.Admin;

namespace ObraDex.Entities;

/// <summary>
/// A living fish: animates through a species' frames, glides under a behaviour
/// model that owns its direction of travel, and sways a little so a body never
/// slides rigid through the water.
/// </summary>
public class Creature : Sprite
{
    /// <summary>Below this much horizontal speed the current facing is kept - a
    /// creature hovering or wheeling up and down must not twitch back and forth.</summary>
    private const float FLIP_THRESHOLD = 6f;

    private readonly Texture2D[] _frames;
    private int _frameIndex;
    private float _frameTimer;
    private readonly float _secondsPerFrame;

    // Every body sways: a small rock in the heading, so nothing ever slides
    // rigid through the water.
    private float _wigglePhase;
    private readonly float _wiggleSpeed;
    private readonly float _wiggleAmount;

    // And every body breathes - a slow squash and stretch, so nothing holds a
    // frozen shape. Drawn only; the art never changes.
    private float _beatPhase;
    private readonly float _beatSpeed;
    private readonly float _beatAmount;

    public Creature(Species species)
    {
        Species = species;
        _frames = species.Frames;
        // The random start is the body's opening frame, spreading a shoal across its cycle.
        _frameIndex = Ran.Current.Next(0, _frames.Length);

        // A touch of jitter each so a shoal's frames never tick over in unison.
        _secondsPerFrame = species.FramesPerSecond > 0
            ? 1f / (species.FramesPerSecond * Ran.Current.Next(0.85f, 1.2f)) : 0f;
        _frameTimer = Ran.Current.Next(0f, 0.4f); // staggered so frames do not tick in unison

        // Single-frame bodies have no animation to carry them, so their sway
        // runs wider; multi-frame swimmers keep a close, quick wriggle.
        bool multiFrame = _frames.Length > 1;
        _wigglePhase = Ran.Current.Next(0f, MathF.PI * 2f);
        _wiggleSpeed = Ran.Current.Next(2.2f, 4.6f);
        _wiggleAmount = multiFrame ? Ran.Current.Next(0.010f, 0.030f) : Ran.Current.Next(0.030f, 0.065f);

        _beatPhase = Ran.Current.Next(0f, MathF.PI * 2f);
        _beatSpeed = Ran.Current.Next(3.6f, 7.2f);
        _beatAmount = multiFrame ? Ran.Current.Next(0.006f, 0.018f) : Ran.Current.Next(0.020f, 0.045f);

        Tint = Color.White;
        Alpha = 1f;
        BankFactor = 0.7f;
        AllowFlip = true;

        LifeSpan = float.MaxValue;
    }

    /// <summary>The species' art and figures.</summary>
    public Species Species { get; private set; } = null;

    /// <summary>The mind in charge of the creature's travel.</summary>
    public Behaviors.Behavior Behavior { get; set; } = null;

    public float Depth { get; set; }
    public int Layer { get; set; } = 0;

    /// <summary>Pixels per second.</summary>
    public Vector2 Velocity { get; set; } = Vector2.Zero;
    public float Rotation { get; private set; } = 0f;

    /// <summary>A constant lean added to the body's rotation.</summary>
    public float Tilt { get; set; } = 0f;

    /// <summary>How far the body banks into its turns.</summary>
    public float BankFactor { get; set; } = 0.7f;

    /// <summary>Fish flip to face their way of travel; switching this off keeps
    /// the current facing.</summary>
    public bool AllowFlip { get; set; } = true;

    /// <summary>Multiplied over the whole body - non-white darkens or recolours.</summary>
    public Color Tint { get; set; } = Color.White;
    public float Alpha { get; set; } = 1f;

    /// <summary>The depth band a free wanderer may swim in.</summary>
    public float MinY { get; set; } = 0f;
    public float MaxY { get; set; } = 0f;
    public float SpeedScale { get; set; }

    public bool Schooling { get; set; } = false;

    public float Age { get; private set; } = 0f;

    public float LifeSpan { get; set; }

    /// <summary>Drop from the tank.</summary>
    public bool Finished { get; set; } = false;

    /// <summary>True while an animation owns the frames; the frame shown then
    /// follows AnimationPhase instead of the body's own clock.</summary>
    public bool AnimationDriven { get; set; } = false;

    /// <summary>The animation's clock: the fractional part picks the frame.</summary>
    public float AnimationPhase { get; set; } = 0f;

    /// <summary>Frames in the body's cycle - one for a still creature.</summary>
    public int FrameCount { get { return _frames.Length; } }

    public Texture2D CurrentFrame { get => _frames == null ? null : _frames[_frameIndex]; }
    public override float SpriteWidth { get => (CurrentFrame == null ? 0 : CurrentFrame.Width) * Scale; }
    public override float SpriteHeight { get => (CurrentFrame == null ? 0 : CurrentFrame.Height) * Scale; }
    public float HalfWidth { get => SpriteWidth / 2f; }
    public float HalfHeight { get => SpriteHeight / 2f; }

    public Vector2 Position { get => new(Xpos, Ypos); set { Xpos = value.X; Ypos = value.Y; } }
    public Vector2 Target { get => new(TargetXPos, TargetYPos); set { TargetXPos = value.X; TargetYPos = value.Y; } }

    // The body advances frame by frame on its own clock - even mid-glide, since
    // fins keep moving while the body moves.
    public void Update(float elapsed)
    {
        Age += elapsed;
        // The behaviour runs first, so facing and bank follow the velocity it has just set.
        if (Behavior != null) Behavior.Update(this, elapsed);
        AdvanceAnimation(elapsed);
        FaceTravel(Velocity.X);

        _wigglePhase += _wiggleSpeed * elapsed;
        _beatPhase += _beatSpeed * elapsed;

        // Bank into the climb or dive being made, held back so a steep swim
        // cannot capsize the fish; the wiggle adds a little roll.
        float bank = 0f;
        if (BankFactor > 0)
        {
            // The horizontal term is never below 40, so a near-vertical swim at 100 px/s gives
            // atan2(100, 40) ≈ 1.19, clamped to 0.6, and then times BankFactor.
            bank = MathHelper.Clamp((float)Math.Atan2(Velocity.Y, Math.Max(Math.Abs(Velocity.X), 40f)),
                -0.6f, 0.6f) * BankFactor;
        }

        float wiggle = MathF.Sin(_wigglePhase) * _wiggleAmount;
        // The bank and wiggle are mirrored for a nose-left body, so a climb tips its nose up
        // whichever way it faces.
        Rotation = Tilt + (NoseLeft ? -1 : 1) * (bank + wiggle);
    }

    /// <summary>True if the body is drawn nose-left - after any flip.</summary>
    public bool NoseLeft { get => Species.Facing == Facing.Right ? Flipped : !Flipped; }

    /// <summary>Pans the body to face its horizontal travel - nobody swims
    /// backwards - holding its way through any near-stationary moment.</summary>
    public void FaceTravel(float velocityX)
    {
        // At or below FLIP_THRESHOLD the facing is left as it is, including at zero velocity.
        if (Math.Abs(velocityX) <= FLIP_THRESHOLD) return;
        FaceDirection(velocityX > 0 ? 1 : -1);
    }

    /// <summary>Pans the body the given way. Does nothing with AllowFlip off,
    /// or on a body whose art faces both ways.</summary>
    public void FaceDirection(int direction)
    {
        if (!AllowFlip || Species.Facing == Facing.Symmetric) return;
        bool right = direction > 0;
        // Flipped means drawn opposite to the art's own facing, so the mapping inverts for art
        // that faces left.
        Flipped = Species.Facing == Facing.Left ? right : !right;
    }

    public void Draw()
    {
        var frame = CurrentFrame;
        if (frame == null) return;

        // The breathing beat: a slow squash that gives back what it takes - wide
        // and flat, then long and slim, around the resting size.
        float breathe = MathF.Sin(_beatPhase) * _beatAmount;
        // Width grows while height shrinks by the same fraction, keeping the silhouette near its
        // resting area.
        var drawScale = new Vector2(Scale * (1f + breathe), Scale * (1f - breathe));

        Graphics.Current.SpriteB.Draw(frame, new(Xpos, Ypos), null, Tint * Alpha, Rotation,
            new Vector2(frame.Width / 2f, frame.Height / 2f), drawScale,
            Flipped ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);
    }

    private void AdvanceAnimation(float elapsed)
    {
        if (_frames.Length < 2) return;

        // Driven: the frame follows the animation's own phase and advances no
        // clock.
        if (AnimationDriven)
        {
            // Only the fractional part matters, so phase 2.25 on a 4-frame body shows frame 1;
            // negative phases wrap too, since Floor rounds down.
            float t = AnimationPhase - MathF.Floor(AnimationPhase);
            // The Min guards against rounding pushing t × length up to the length itself.
            _frameIndex = Math.Min(_frames.Length - 1, (int)(t * _frames.Length));
            return;
        }

        if (_secondsPerFrame <= 0f) return;

        _frameTimer += elapsed;
        // A loop, not an if, so a long step still advances several frames and carries the
        // remainder over.
        while (_frameTimer >= _secondsPerFrame)
        {
            _frameTimer -= _secondsPerFrame;
            _frameIndex = (_frameIndex + 1) % _frames.Length;
        }
    }
}
