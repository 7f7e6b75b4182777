/*
 * Builds two random dune height profiles across the screen width, paints them once into a texture
 * covering the bottom strip of the screen, then answers height and slope queries against the front
 * profile. The constructor must fill both surface arrays before calling Paint, because Paint and
 * ScatterPebbles read those fields. The back dune is painted first, so the front dune covers it
 * where they overlap, and pebbles are stamped last. Surface values are absolute screen Y, where
 * larger means lower, while the texture works in rows counted from the region top.
 */
using System;
using ObraDex.Admin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObraDex.Entities;

/// <summary>
/// The floor of the tank: two layers of rolling, sandy dunes. The back dune sits higher and is tinted towards
/// the deep water; the front dune fills the lower region and is where creatures rest. Both dunes are painted
/// once into a texture, so no per-pixel work happens per frame.
/// </summary>
public class Seabed
{
    /// <summary>
    /// Smallest front-surface Y, which is the highest sand point on screen, truncated to int.
    /// </summary>
    public int HighestPoint { get; private set; }
    /// <summary>
    /// Mean front-surface Y; Tank.ApplyBand builds its swim bands from it.
    /// </summary>
    public float AverageSurfaceY { get; private set; }
    /// <summary>
    /// The average dune line sits this fraction of screen height above the bottom: on a 1000 px
    /// screen the front averages at 850 and the back (0.225) at 775.
    /// </summary>
    private const float FRONT_DEPTH_FRACTION = 0.15f;
    private const float BACK_DEPTH_FRACTION = 0.225f;
    /// <summary>
    /// Share of the screen the texture covers: 1000 px gives a 380 px region starting at row 620.
    /// </summary>
    private const float REGION_FRACTION = 0.38f;
    private const int RIM_HEIGHT = 4;
    private const int SHADE_HEIGHT = 12;
    /// <summary>
    /// Rows above the surface that fade in; also half the sampling distance in SlopeAt.
    /// </summary>
    private const int SOFT_EDGE = 8;
    private readonly float[] _frontSurface;
    private readonly float[] _backSurface;
    private readonly Texture2D _texture;
    private readonly Rectangle _destination;

    public Seabed(OceanTheme theme)
    {
        int width = Graphics.Current.ScreenWidth;
        int screenHeight = Graphics.Current.ScreenHeight;
        int regionHeight = (int)(screenHeight * REGION_FRACTION);
        int regionTop = screenHeight - regionHeight;
        // The ceiling keeps each surface at least SOFT_EDGE rows below the region top, so the
        // faded band above it still starts inside the texture; the back dune gets 1.15 times the
        // wave amplitude.
        _backSurface = BuildSurface(width, screenHeight, BACK_DEPTH_FRACTION, 1.15f, regionTop + SOFT_EDGE);
        _frontSurface = BuildSurface(width, screenHeight, FRONT_DEPTH_FRACTION, 1.0f, regionTop + SOFT_EDGE);
        _destination = new Rectangle(0, regionTop, width, regionHeight);
        _texture = Paint(theme, width, regionHeight, regionTop);
        // Starts at the screen bottom so the minimum search below can only move it upward.
        HighestPoint = screenHeight;
        double total = 0;
        for (int i = 0; i < width; i++)
        {
            if (_frontSurface[i] < HighestPoint) HighestPoint = (int)_frontSurface[i];
            total += _frontSurface[i];
        }
        AverageSurfaceY = (float)(total / width);
    }

    /// <summary>
    /// Nearest-column lookup with no interpolation: x is clamped to the array, so off-screen
    /// positions return the edge column's height.
    /// </summary>
    public float SurfaceYAt(float x)
    {
        int index = (int)MathHelper.Clamp(x, 0, _frontSurface.Length - 1);
        return _frontSurface[index];
    }

    /// <summary>
    /// Central difference over 16 px returned as an angle in radians; behind 800 and ahead 808 give
    /// atan2(8, 16), about 0.46, positive where the sand drops to the right.
    /// </summary>
    public float SlopeAt(float x)
    {
        float behind = SurfaceYAt(x - SOFT_EDGE);
        float ahead = SurfaceYAt(x + SOFT_EDGE);
        return (float)Math.Atan2(ahead - behind, SOFT_EDGE * 2);
    }

    /// <summary>
    /// Needs a SpriteBatch that has already begun; Tank calls this inside its scene pass.
    /// </summary>
    public void Draw() => Graphics.Current.SpriteB.Draw(_texture, _destination, Color.White);

    /// <summary>Three summed sine waves over the screen width around an average line set by the depth fraction, clamped between the ceiling and a floor.</summary>
    private static float[] BuildSurface(int width, int height, float depthFraction, float amplitudeScale, float ceiling)
    {
        // On a 1000 px front dune: average 850, floor 1000 - 67.5 = 932.5, and a combined wave
        // reach of up to 105 px, so the deepest troughs are clamped.
        float average = height * (1f - depthFraction);
        float floor = height - height * depthFraction * 0.45f;
        float primary = height * 0.065f * amplitudeScale;
        float secondary = height * 0.03f * amplitudeScale;
        float fine = height * 0.01f * amplitudeScale;
        // Each frequency gives a random number of full waves across the width (0.7 to 1.7 here),
        // so the profile changes shape with every build.
        float frequency = MathHelper.TwoPi * Ran.Current.Next(0.7f, 1.7f) / width;
        float secondaryFrequency = MathHelper.TwoPi * Ran.Current.Next(2.4f, 4.6f) / width;
        float fineFrequency = MathHelper.TwoPi * Ran.Current.Next(6f, 11f) / width;
        float phase = Ran.Current.Next(0f, MathHelper.TwoPi);
        float secondaryPhase = Ran.Current.Next(0f, MathHelper.TwoPi);
        float finePhase = Ran.Current.Next(0f, MathHelper.TwoPi);
        float[] surface = new float[width];
        for (int x = 0; x < width; x++)
        {
            float relief = (float)Math.Sin(x * frequency + phase) * primary;
            relief += (float)Math.Sin(x * secondaryFrequency + secondaryPhase) * secondary;
            relief += (float)Math.Sin(x * fineFrequency + finePhase) * fine;
            // Relief is subtracted because screen Y grows downward, so a positive wave raises the
            // sand.
            surface[x] = MathHelper.Clamp(average - relief, ceiling, floor);
        }
        return surface;
    }

    private Texture2D Paint(OceanTheme theme, int width, int regionHeight, int regionTop)
    {
        Color[] pixels = new Color[width * regionHeight];
        // Mixing the back colours toward DeepWater (30% light, 42% dark) makes the farther dune
        // recede.
        Color backLight = Color.Lerp(theme.SandLight, theme.DeepWater, 0.30f);
        Color backDark = Color.Lerp(theme.SandDark, theme.DeepWater, 0.42f);
        Color backRim = Lighten(backLight, 1.06f);
        Color backShade = Color.Lerp(backLight, backDark, 0.5f);
        PaintDune(pixels, width, regionHeight, regionTop, _backSurface, backLight, backDark, backRim, backShade);
        PaintDune(pixels, width, regionHeight, regionTop, _frontSurface, theme.SandLight, theme.SandDark,
            Lighten(theme.SandLight, 1.10f), Color.Lerp(theme.SandLight, theme.SandDark, 0.45f));
        ScatterPebbles(pixels, width, regionHeight, regionTop, theme);
        Texture2D texture = new Texture2D(Graphics.Current.Device, width, regionHeight);
        texture.SetData(pixels);
        return texture;
    }

    private static void PaintDune(Color[] pixels, int width, int regionHeight, int regionTop, float[] surface, Color light, Color dark, Color rim, Color shade)
    {
        for (int x = 0; x < width; x++)
        {
            // Converts the absolute surface Y to a texture row; a column whose surface is at or
            // below the region bottom paints nothing.
            int surfaceLocal = (int)Math.Round(surface[x]) - regionTop;
            if (surfaceLocal >= regionHeight) continue;
            // At least 1 so the division below never divides by zero.
            float depthSpan = Math.Max(1, regionHeight - surfaceLocal);
            int firstY = Math.Max(0, surfaceLocal - SOFT_EDGE);
            for (int y = firstY; y < regionHeight; y++)
            {
                int depth = y - surfaceLocal;
                float depthT = MathHelper.Clamp(depth / depthSpan, 0f, 1f);
                // The 0.6 exponent darkens quickly near the top: depthT 0.25 gives about 0.435 of
                // the way to dark.
                Color color = Color.Lerp(light, dark, (float)Math.Pow(depthT, 0.6));
                // The top RIM_HEIGHT rows fade from the rim colour to the base colour, and the
                // next SHADE_HEIGHT rows fade from the shade colour back to it.
                if (depth >= 0 && depth < RIM_HEIGHT) color = Color.Lerp(rim, color, depth / (float)RIM_HEIGHT);
                else if (depth >= RIM_HEIGHT && depth < RIM_HEIGHT + SHADE_HEIGHT)
                {
                    float shadeT = (depth - RIM_HEIGHT) / (float)SHADE_HEIGHT;
                    color = Color.Lerp(shade, color, shadeT);
                }
                // About one pixel in ten gets a random brightness change as sand grain.
                if (Ran.Current.Chance(0.10f)) color = Lighten(color, Ran.Current.Next(0.88f, 1.14f));
                // Rows above the surface get partial coverage: depth -1 gives 1 - 1/9, about 0.89,
                // and depth -8 gives 1/9.
                float top = depth >= 0 ? 1f : 1f - (-depth / (float)(SOFT_EDGE + 1));
                int index = y * width + x;
                // Partial rows blend over what is already there: the array's default transparent
                // pixels for the back dune, and the back dune for the front one.
                pixels[index] = top >= 1f ? color : Color.Lerp(pixels[index], color, top);
            }
        }
    }

    private void ScatterPebbles(Color[] pixels, int width, int regionHeight, int regionTop, OceanTheme theme)
    {
        // One pebble per 9 px of width, placed only on the front dune.
        int pebbleCount = width / 9;
        for (int i = 0; i < pebbleCount; i++)
        {
            int x = Ran.Current.Next(2, width - 3);
            int surfaceLocal = (int)_frontSurface[x] - regionTop;
            // At least 6 rows below the front surface; pebbles that land on the texture's top or
            // bottom row or beyond are dropped.
            int y = surfaceLocal + Ran.Current.Next(6, (int)(regionHeight * 0.6f));
            if (y < 1 || y >= regionHeight - 1) continue;
            int radius = Ran.Current.Next(1, 3);
            Color pebble = Ran.Current.Chance(0.45f) ? Lighten(theme.SandDark, Ran.Current.Next(0.75f, 0.95f)) : Lighten(theme.SandLight, Ran.Current.Next(1.05f, 1.20f));
            for (int dx = -radius; dx <= radius; dx++)
                for (int dy = -radius; dy <= radius; dy++)
                {
                    // Keeps only the cells inside the circle dx² + dy² <= r², and those overwrite
                    // the pixels without blending.
                    if (dy * dy + dx * dx > radius * radius) continue;
                    int px = x + dx;
                    int py = y + dy;
                    if (px >= 0 && px < width && py >= 0 && py < regionHeight)
                        pixels[py * width + px] = pebble;
                }
        }
    }

    /// <summary>
    /// Scales RGB by the factor and clamps each channel to [0, 1], keeping alpha: R 200 times 1.1
    /// gives 220, times 1.4 saturates at 255.
    /// </summary>
    private static Color Lighten(Color color, float factor)
    {
        return new Color(
            MathHelper.Clamp(color.R / 255f * factor, 0f, 1f),
            MathHelper.Clamp(color.G / 255f * factor, 0f, 1f),
            MathHelper.Clamp(color.B / 255f * factor, 0f, 1f),
            color.A / 255f);
    }
}
