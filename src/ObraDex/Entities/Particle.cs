using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObraDex.Admin;

namespace ObraDex.Entities;

/// <summary>
/// The aquarium's dust: bubbles rising from the seabed, and suspended motes
/// slowly sinking and drifting sideways. Each wobbles on its own frequency so
/// no two of them move as a pair.
/// </summary>
public class Particle : Sprite
{
    public enum ParticleKind { Bubble, Mote }

    private readonly Texture2D _texture;
    private readonly ParticleKind _kind;
    private readonly Seabed _seabed;

    private float _riseSpeed;
    private float _drift;
    private float _wobbleAmount;
    private float _wobbleFrequency;
    private float _wobblePhase;
    private float _anchorX;

    public Particle(ParticleKind kind, Texture2D texture, Seabed seabed)
    {
        _kind = kind;
        _texture = texture;
        _seabed = seabed;
        Tint = Color.White;

        // A fraction above 0 places the particle somewhere along its path, so the tank starts
        // already populated.
        Reset(Ran.Current.Next(0f, 1f)); // any height, so the first update of every screen is not a lull
    }

    public Color Tint { get; set; }
    public float Alpha { get; set; }
    public override float SpriteWidth { get => (_texture == null ? 0 : _texture.Width) * Scale; }
    public override float SpriteHeight { get => (_texture == null ? 0 : _texture.Height) * Scale; }

    public void Update(float elapsed)
    {
        _wobblePhase += _wobbleFrequency * elapsed;
        // A positive _riseSpeed moves up the screen; motes carry a negative one and sink.
        Ypos -= _riseSpeed * elapsed;
        _anchorX += _drift * elapsed;
        Xpos = _anchorX + MathF.Sin(_wobblePhase) * _wobbleAmount;

        // A bubble that clears the top starts again at the seabed; a mote that
        // leaves the screen starts again above the top edge.
        if (_kind == ParticleKind.Bubble)
        {
            // A bubble respawns only once fully above the top, never on the way down.
            if (Ypos < -SpriteHeight) Reset(0);
        }
        else if (Ypos > Graphics.Current.ScreenHeight + SpriteHeight || Ypos < -SpriteHeight)
        {
            Reset(0);
        }

        // Wrapping shifts the anchor, not Xpos, so the wobble continues unbroken; the 20 px
        // margins, doubled to 40, keep the jump off-screen.
        if (Xpos < -20) _anchorX += Graphics.Current.ScreenWidth + 40;
        else if (Xpos > Graphics.Current.ScreenWidth + 20) _anchorX -= Graphics.Current.ScreenWidth + 40;
    }

    public void Draw()
    {
        Graphics.Current.SpriteB.Draw(_texture, new(Xpos, Ypos), null, Tint * Alpha,
            0f, new Vector2(_texture.Width / 2f, _texture.Height / 2f), Scale, SpriteEffects.None, 0f);
    }

    private void Reset(float startHeightFraction)
    {
        int screenWidth = Graphics.Current.ScreenWidth, screenHeight = Graphics.Current.ScreenHeight;

        _anchorX = Ran.Current.Next(0f, screenWidth);
        _wobblePhase = Ran.Current.Next(0f, MathF.PI * 2f);

        if (_kind == ParticleKind.Bubble)
        {
            _riseSpeed = Ran.Current.Next(26f, 82f);
            _drift = Ran.Current.Next(-8f, 8f);
            _wobbleAmount = Ran.Current.Next(3f, 14f);
            _wobbleFrequency = Ran.Current.Next(1.2f, 3.4f);
            Scale = Ran.Current.Next(screenHeight / 900f, screenHeight / 320f);
            Alpha = Ran.Current.Next(0.2f, 0.55f);

            // Bubbles start just above the seabed's surface.
            float floor = _seabed.SurfaceYAt(_anchorX) - Ran.Current.Next(0f, 20f);
            // Lerping toward -SpriteHeight keeps even the highest start below the respawn line.
            Ypos = startHeightFraction > 0f ? MathHelper.Lerp(floor, -SpriteHeight, startHeightFraction) : floor;
        }
        else
        {
            _riseSpeed = -Ran.Current.Next(4f, 16f); // negative = sinking
            _drift = Ran.Current.Next(-11f, 11f);
            _wobbleAmount = Ran.Current.Next(2f, 9f);
            _wobbleFrequency = Ran.Current.Next(0.3f, 1.1f);
            Scale = Ran.Current.Next(screenHeight / 620f, screenHeight / 260f);
            Alpha = Ran.Current.Next(0.08f, 0.26f);
            // On respawn a mote enters just above the top edge; at start-up it may appear at any
            // height.
            Ypos = startHeightFraction > 0f ? Ran.Current.Next(0f, screenHeight) : -SpriteHeight;
        }

        Xpos = _anchorX;
    }
}
