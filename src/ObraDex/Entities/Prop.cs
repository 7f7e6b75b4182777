using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObraDex.Admin;

namespace ObraDex.Entities;

/// <summary>
/// A piece of tank furniture: a rock, or a thread of seaweed or grass - animated
/// frames and a slow background sway.
/// </summary>
public class Prop : Sprite
{
    private readonly Texture2D[] _frames;
    private readonly float _secondsPerFrame;
    private readonly float _swaySpeed, _swayAmount;

    private int _frameIndex;
    private float _frameTimer;
    private float _swayPhase;

    public Prop(Texture2D[] frames, float framesPerSecond, float swayAmount)
    {
        _frames = frames;
        // The opening frame may be any of them, the last included.
        _frameIndex = Ran.Current.Next(0, frames.Length);

        // A non-positive rate turns animation off; the 0.8 to 1.25 jitter keeps props out of step
        // with each other.
        _secondsPerFrame = framesPerSecond > 0
            ? 1f / (framesPerSecond * Ran.Current.Next(0.8f, 1.25f)) : 0f;
        _frameTimer = Ran.Current.Next(0f, 0.6f);

        _swayAmount = swayAmount;
        _swaySpeed = Ran.Current.Next(0.35f, 0.95f);
        _swayPhase = Ran.Current.Next(0f, MathF.PI * 2f);

        Tint = Color.White;
        Alpha = 1f;
    }

    public Color Tint { get; set; }
    public float Alpha { get; set; }

    public override float SpriteWidth { get => (_frames == null ? 0 : _frames[_frameIndex].Width) * Scale; }
    public override float SpriteHeight { get => (_frames == null ? 0 : _frames[_frameIndex].Height) * Scale; }

    public void Update(float elapsed)
    {
        // The sway advances even on single-frame props, so static weed still waves.
        _swayPhase += _swaySpeed * elapsed;

        if (_frames.Length > 1 && _secondsPerFrame > 0)
        {
            _frameTimer += elapsed;
            while (_frameTimer >= _secondsPerFrame)
            {
                _frameTimer -= _secondsPerFrame;
                _frameIndex = (_frameIndex + 1) % _frames.Length;
            }
        }
    }

    public void Draw()
    {
        // The sway pivots at the base - waving weed, never lifting it.
        var frame = _frames[_frameIndex];
        Graphics.Current.SpriteB.Draw(frame, new(Xpos, Ypos), null, Tint * Alpha,
            MathF.Sin(_swayPhase) * _swayAmount,
            new Vector2(frame.Width / 2f, frame.Height), Scale,
            Flipped ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);
    }
}
