using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObraDex.Admin;

namespace ObraDex.Entities;

/// <summary>
/// The aquarium's lighting: a vertical water gradient, one warm sunlight glow up
/// in the water and a shifting sheaf of light-shaft beams, all baked once into
/// grayscale textures and tinted by the theme.
/// </summary>
public class Backdrop
{
    private const int SHAFT_TEXTURE_WIDTH = 64;
    private const int SHAFT_TEXTURE_HEIGHT = 256;
    private const int GLOW_TEXTURE_SIZE = 256;
    private const int VIGNETTE_TEXTURE_SIZE = 256;

    private readonly OceanTheme _theme;
    private readonly Texture2D _gradient, _glow, _shaftTexture, _vignette;

    private readonly Shaft[] _shafts;
    private readonly Rectangle _waterArea, _glowArea;

    // The sunlight patch breathes - a soft intensity swell, not a hard on/off.
    private readonly float _glowBaseIntensity;
    private float _glowPhase;
    private readonly float _glowSpeed;

    public Backdrop(OceanTheme theme)
    {
        _theme = theme;
        int screenWidth = Graphics.Current.ScreenWidth, screenHeight = Graphics.Current.ScreenHeight;
        var device = Graphics.Current.Device;

        _waterArea = new Rectangle(0, 0, screenWidth, screenHeight);

        _gradient = ProcTexture.VerticalGradient(device, screenHeight,
            theme.SurfaceWater, theme.DeepWater, Ran.Current.Next(1.05f, 1.55f));

        _glow = ProcTexture.RadialGlow(device, GLOW_TEXTURE_SIZE, Ran.Current.Next(1.6f, 2.6f));
        _shaftTexture = ProcTexture.LightShaft(device, SHAFT_TEXTURE_WIDTH, SHAFT_TEXTURE_HEIGHT);
        _vignette = ProcTexture.Vignette(device, VIGNETTE_TEXTURE_SIZE, theme.DeepWater, Ran.Current.Next(0.45f, 0.72f));

        // The sunlight patch hangs above the top edge, somewhere across the
        // middle of the screen.
        int glowWidth = (int)(screenWidth * Ran.Current.Next(1.1f, 1.7f)),
            glowHeight = (int)(screenHeight * Ran.Current.Next(0.7f, 1.1f));
        int glowCenterX = (int)Ran.Current.Next(screenWidth * 0.2f, screenWidth * 0.8f);
        // The top sits 55% of the glow's height above the screen, so only the lower part of the
        // patch shows, with its centre off-screen.
        _glowArea = new Rectangle(glowCenterX - glowWidth / 2, -(int)(glowHeight * 0.55f), glowWidth, glowHeight);
        _glowBaseIntensity = Ran.Current.Next(0.09f, 0.2f);
        _glowSpeed = Ran.Current.Next(0.1f, 0.28f);
        _glowPhase = Ran.Current.Next(0f, MathF.PI * 2f);

        // Shafts are built last, from the screen size read at construction; a later resize does
        // not rebuild them.
        _shafts = BuildShafts(screenWidth, screenHeight);
    }

    public void Update(float elapsed)
    {
        _glowPhase += _glowSpeed * elapsed;
        foreach (var shaft in _shafts)
        {
            shaft.AnglePhase += shaft.AngleSpeed * elapsed;
            shaft.IntensityPhase += shaft.IntensitySpeed * elapsed;
        }
    }

    /// <summary>Lowest in the stack - the water column itself.</summary>
    public void DrawWater()
    {
        Graphics.Current.SpriteB.Draw(_gradient, _waterArea, Color.White);
    }

    /// <summary>The glow plus a sheaf of angle-varying rays.</summary>
    public void DrawLight()
    {
        // The factor swings between 0.5 and 1.0 of the base intensity, so the glow dims but never
        // vanishes.
        float glowIntensity = _glowBaseIntensity * (0.75f + 0.25f * MathF.Sin(_glowPhase));
        Graphics.Current.SpriteB.Draw(_glow, _glowArea, Scale(_theme.LightRay, glowIntensity));

        // Each ray is its own scaled, rotated draw: the modulated angle keeps the
        // sheaf swaying, and drawing from the texture's top-middle makes every
        // ray pour down from a point above the screen edge.
        var rayOrigin = new Vector2(SHAFT_TEXTURE_WIDTH / 2f, 0);

        foreach (var shaft in _shafts)
        {
            float angle = shaft.BaseAngle + MathF.Sin(shaft.AnglePhase) * shaft.AngleAmount;
            float intensity = shaft.BaseIntensity + MathF.Sin(shaft.IntensityPhase) * shaft.IntensityAmount;
            // A shaft whose intensity drops to zero or below is skipped for the frame instead of
            // being drawn dark.
            if (intensity <= 0) continue;

            Graphics.Current.SpriteB.Draw(_shaftTexture,
                new Vector2(shaft.X, -30), null, Scale(_theme.LightRay, intensity),
                angle, rayOrigin,
                new Vector2(shaft.Width / SHAFT_TEXTURE_WIDTH, shaft.Length / SHAFT_TEXTURE_HEIGHT),
                SpriteEffects.None, 0f);
        }
    }

    /// <summary>Darkens the rim, pulling the eye toward the centre of the tank.</summary>
    public void DrawVignette()
    {
        Graphics.Current.SpriteB.Draw(_vignette, _waterArea, Color.White);
    }

    /// <summary>Seven to twelve shafts scattered across a little more than the
    /// screen's width.</summary>
    private static Shaft[] BuildShafts(int width, int height)
    {
        // The upper bound is exclusive, giving 7 to 12 shafts.
        var shafts = new Shaft[Ran.Current.Next(7, 13)];
        for (int i = 0; i < shafts.Length; i++)
        {
            float restingIntensity = Ran.Current.Next(0.05f, 0.15f);
            shafts[i] = new Shaft
            {
                X = Ran.Current.Next(-width * 0.1f, width * 1.1f),
                Width = Ran.Current.Next(width * 0.03f, width * 0.13f),
                Length = Ran.Current.Next(height * 0.75f, height * 1.35f),
                BaseAngle = Ran.Current.Next(-0.34f, 0.34f),
                AngleAmount = Ran.Current.Next(0.01f, 0.045f),
                AnglePhase = Ran.Current.Next(0f, MathF.PI * 2f),
                AngleSpeed = Ran.Current.Next(0.06f, 0.22f),
                BaseIntensity = restingIntensity,
                IntensityAmount = restingIntensity * Ran.Current.Next(0.3f, 0.75f),
                IntensityPhase = Ran.Current.Next(0f, MathF.PI * 2f),
                IntensitySpeed = Ran.Current.Next(0.12f, 0.45f)
            };
        }
        return shafts;
    }

    /// <summary>Multiplies a colour's rgb by a (possibly above 1) factor,
    /// clamped into range, keeping it opaque.</summary>
    private static Color Scale(Color color, float factor)
    {
        // Each channel is scaled as a 0-1 float and clamped, so a factor above 1 saturates at full
        // brightness.
        return new Color(
            MathHelper.Clamp(color.R / 255f * factor, 0f, 1f),
            MathHelper.Clamp(color.G / 255f * factor, 0f, 1f),
            MathHelper.Clamp(color.B / 255f * factor, 0f, 1f));
    }

    private class Shaft
    {
        public float X { get; set; }
        public float Width { get; set; }
        public float Length { get; set; }
        public float BaseAngle { get; set; }
        public float AngleAmount { get; set; }
        public float AnglePhase { get; set; }
        public float AngleSpeed { get; set; }
        public float BaseIntensity { get; set; }
        public float IntensityAmount { get; set; }
        public float IntensityPhase { get; set; }
        public float IntensitySpeed { get; set; }
    }
}
