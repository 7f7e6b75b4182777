using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using static System.Math;

namespace ObraDex.Admin;

/// <summary>Procedurally generated lookup textures (no bundled image files).</summary>
public static class ProcTexture
{
    public static Texture2D? Pixel { get; private set; }

    public static void Init(GraphicsDevice device)
    {
        // Init runs once; later calls keep the first texture, even if a different device is
        // passed.
        if (Pixel is not null) return;
        Pixel = new Texture2D(device, 1, 1);
        Pixel.SetData(new[] { Color.White });
    }

    /// <summary>Top-to-bottom gradient strip (1 x height). `bias` shifts the transition point
    ///  (higher = transition happens closer to the bottom).</summary>
    public static Texture2D VerticalGradient(GraphicsDevice device, int height, Color top, Color bottom, float bias)
    {
        var data = new Color[height];
        for (int i = 0; i < height; i++)
        {
            // A one-row strip would divide by zero, so it takes the top colour; otherwise rows
            // span 0 to 1 inclusive.
            float f = height <= 1 ? 0f : (float)i / (height - 1);
            // Bias 1 is linear; bias 2 at f = 0.5 gives 0.25, so the strip stays near the top
            // colour longer.
            float l = (float)Pow(f, bias);
            data[i] = Color.Lerp(top, bottom, l);
        }
        var tex = new Texture2D(device, 1, height);
        tex.SetData(data);
        return tex;
    }

    /// <summary>Radial glow, white at the centre fading to black at the edges.</summary>
    public static Texture2D RadialGlow(GraphicsDevice device, int size, float falloffPower)
    {
        var data = new Color[size * size];
        float c = size / 2f;
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
            {
                // Sample at pixel centres and normalise so the inscribed circle has radius 1;
                // corners fall outside and stay black.
                float dx = (x + 0.5f - c) / c;
                float dy = (y + 0.5f - c) / c;
                float d = (float)Sqrt(dx * dx + dy * dy);
                // Alpha stays 1, so brightness carries the glow and it suits additive blending.
                float v = (float)Pow(MathHelper.Clamp(1f - d, 0f, 1f), falloffPower);
                data[y * size + x] = new Color(v, v, v, 1f);
            }
        var tex = new Texture2D(device, size, size);
        tex.SetData(data);
        return tex;
    }

    /// <summary>God-ray strip: bright near the top, fading out downwards; a cos^2 profile
    ///  across the width gives the ray soft sides.</summary>
    public static Texture2D LightShaft(GraphicsDevice device, int width, int height)
    {
        var data = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            float fy = (y + 0.5f) / height;
            // Exponent 1.7 makes the fade drop faster than linear: halfway down the ray keeps
            // about 0.31.
            float fade = (float)Pow(1f - fy, 1.7f);
            for (int x = 0; x < width; x++)
            {
                float fx = ((x + 0.5f) / width) * 2f - 1f;
                // fx spans -1 to 1, so cos runs from 0 at the sides to 1 at the centre; squaring
                // softens the edges.
                float cx = (float)Cos(fx * (MathF.PI / 2f));
                float v = cx * cx * fade;
                data[y * width + x] = new Color(v, v, v, 1f);
            }
        }
        var tex = new Texture2D(device, width, height);
        tex.SetData(data);
        return tex;
    }

    /// <summary>Edge vignette tinted with `color`, transparent in the centre and rising towards
    ///  the corners, scaled by `strength`.</summary>
    public static Texture2D Vignette(GraphicsDevice device, int size, Color color, float strength)
    {
        var data = new Color[size * size];
        // Corner distance in the -1..1 square, so r reaches 1 only at the corners.
        float maxR = (float)Sqrt(2d);
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
            {
                float dx = ((x + 0.5f) / size) * 2f - 1f;
                float dy = ((y + 0.5f) / size) * 2f - 1f;
                float r = (float)Sqrt(dx * dx + dy * dy) / maxR;
                // Below r = 0.42 the vignette is fully clear.
                float t = MathHelper.Clamp(SmoothStep(0.42f, 1f, r), 0f, 1f) * strength;
                // Colour is premultiplied by t to match the alpha.
                data[y * size + x] = new Color(color.R / 255f * t, color.G / 255f * t, color.B / 255f * t, t);
            }
        var tex = new Texture2D(device, size, size);
        tex.SetData(data);
        return tex;
    }

    public static float SmoothStep(float edge0, float edge1, float value)
    {
        // Edge0 must differ from edge1, or the division yields infinity or NaN.
        float t = MathHelper.Clamp((value - edge0) / (edge1 - edge0), 0f, 1f);
        return t * t * (3f - 2f * t);
    }
}
