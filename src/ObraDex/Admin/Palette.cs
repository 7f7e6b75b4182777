/*
 * Builds random colour sets for an underwater scene and random creature tints, all through one
 * HSV-to-RGB converter. NextTheme picks a preset and offsets its surface and deep water colours at
 * random. Every other theme colour is blended from those two, so it follows the water hue. Random
 * draws come from Ran.Current, so each call gives a different result.
 */
using System;
using Microsoft.Xna.Framework;

namespace ObraDex.Admin
{
    public class OceanTheme
    {
        public string Name { get; set; }
        public Color SurfaceWater { get; set; }
        public Color MidWater { get; set; }
        public Color DeepWater { get; set; }
        public Color LightRay { get; set; }
        public Color SandLight { get; set; }
        public Color SandDark { get; set; }
        public Color FoliageTint { get; set; }
    }

    public static class Palette
    {
        /// <summary>
        /// Twelve base themes. Hues are in degrees, and saturation and value are fractions from 0
        /// to 1. Sand has no value here because NextTheme draws its brightness at random.
        /// </summary>
        private static readonly Preset[] Presets = new Preset[]
        {
            new Preset { Name = "Aqua", SurfaceHue = 180f, SurfaceSat = 0.55f, SurfaceVal = 0.82f, DeepHue = 196f, DeepSat = 0.86f, DeepVal = 0.22f, SandHue = 42f, SandSat = 0.42f },
            new Preset { Name = "Teal", SurfaceHue = 174f, SurfaceSat = 0.62f, SurfaceVal = 0.72f, DeepHue = 187f, DeepSat = 0.88f, DeepVal = 0.21f, SandHue = 40f, SandSat = 0.45f },
            new Preset { Name = "Sapphire", SurfaceHue = 214f, SurfaceSat = 0.60f, SurfaceVal = 0.74f, DeepHue = 229f, DeepSat = 0.92f, DeepVal = 0.20f, SandHue = 38f, SandSat = 0.38f },
            new Preset { Name = "Turquoise", SurfaceHue = 168f, SurfaceSat = 0.58f, SurfaceVal = 0.86f, DeepHue = 189f, DeepSat = 0.82f, DeepVal = 0.26f, SandHue = 44f, SandSat = 0.44f },
            new Preset { Name = "Cerulean", SurfaceHue = 200f, SurfaceSat = 0.62f, SurfaceVal = 0.80f, DeepHue = 213f, DeepSat = 0.90f, DeepVal = 0.22f, SandHue = 41f, SandSat = 0.40f },
            new Preset { Name = "Cobalt", SurfaceHue = 221f, SurfaceSat = 0.68f, SurfaceVal = 0.71f, DeepHue = 233f, DeepSat = 0.93f, DeepVal = 0.19f, SandHue = 36f, SandSat = 0.36f },
            new Preset { Name = "Lagoon", SurfaceHue = 162f, SurfaceSat = 0.50f, SurfaceVal = 0.88f, DeepHue = 193f, DeepSat = 0.80f, DeepVal = 0.28f, SandHue = 46f, SandSat = 0.48f },
            new Preset { Name = "Abyss", SurfaceHue = 206f, SurfaceSat = 0.70f, SurfaceVal = 0.56f, DeepHue = 231f, DeepSat = 0.93f, DeepVal = 0.15f, SandHue = 34f, SandSat = 0.30f },
            new Preset { Name = "Emerald Sea", SurfaceHue = 156f, SurfaceSat = 0.55f, SurfaceVal = 0.74f, DeepHue = 177f, DeepSat = 0.86f, DeepVal = 0.20f, SandHue = 45f, SandSat = 0.46f },
            new Preset { Name = "Amethyst Sea", SurfaceHue = 232f, SurfaceSat = 0.52f, SurfaceVal = 0.70f, DeepHue = 252f, DeepSat = 0.80f, DeepVal = 0.22f, SandHue = 33f, SandSat = 0.34f },
            new Preset { Name = "Ice Shelf", SurfaceHue = 188f, SurfaceSat = 0.34f, SurfaceVal = 0.92f, DeepHue = 206f, DeepSat = 0.72f, DeepVal = 0.30f, SandHue = 48f, SandSat = 0.30f },
            new Preset { Name = "Reef Shallow", SurfaceHue = 184f, SurfaceSat = 0.48f, SurfaceVal = 0.90f, DeepHue = 202f, DeepSat = 0.78f, DeepVal = 0.34f, SandHue = 47f, SandSat = 0.50f }
        };

        public static OceanTheme NextTheme()
        {
            Preset preset = Presets[Ran.Current.Next(0, Presets.Length)];
            // One set of twists is shared by the surface and deep colours so they stay matched.
            // The deep colour takes only half the saturation twist and 0.4 of the value twist.
            float hueTwist = Ran.Current.Next(-9f, 9f);
            float satTwist = Ran.Current.Next(-0.07f, 0.07f);
            float valTwist = Ran.Current.Next(-0.06f, 0.06f);

            Color surface = FromHsv(preset.SurfaceHue + hueTwist, preset.SurfaceSat + satTwist, preset.SurfaceVal + valTwist);
            Color deep = FromHsv(preset.DeepHue + hueTwist, preset.DeepSat + satTwist * 0.5f, preset.DeepVal + valTwist * 0.4f);
            Color mid = Color.Lerp(surface, deep, 0.55f);

            float sandHue = preset.SandHue + Ran.Current.Next(-5f, 5f);
            float sandSat = preset.SandSat + Ran.Current.Next(-0.06f, 0.06f);
            Color sandLight = FromHsv(sandHue, sandSat, Ran.Current.Next(0.80f, 0.93f));
            // Dark sand is 5 degrees off the light sand hue, 0.14 more saturated and much darker.
            // FromHsv clamps the saturation if this takes it past 1.
            Color sandDark = FromHsv(sandHue - 5f, sandSat + 0.14f, Ran.Current.Next(0.34f, 0.46f));
            // Each sand shade is pulled toward a water colour, light sand 11% toward mid and dark
            // sand 26% toward deep, so the sand takes on the theme's water tint.
            sandLight = Color.Lerp(sandLight, mid, 0.11f);
            sandDark = Color.Lerp(sandDark, deep, 0.26f);

            // LightRay uses the surface hue moved 6 degrees lower at full value. Its saturation is
            // 40% of the preset surface saturation, never below 0.10, and it ignores the
            // saturation and value twists. FoliageTint is white moved 18% toward mid water.
            return new OceanTheme
            {
                Name = preset.Name,
                SurfaceWater = surface,
                MidWater = mid,
                DeepWater = deep,
                LightRay = FromHsv(preset.SurfaceHue + hueTwist - 6f, Math.Max(0.10f, preset.SurfaceSat * 0.4f), 1.0f),
                SandLight = sandLight,
                SandDark = sandDark,
                FoliageTint = Color.Lerp(Color.White, mid, 0.18f)
            };
        }

        /// <summary>
        /// Hue may be any number and is wrapped; saturation and value are clamped to 0 to 1. For
        /// hue 180, saturation 0.55 and value 0.82: chroma is 0.451, hh is 3, x is 0.451 and m is
        /// 0.369, so case 3 gives (0.369, 0.82, 0.82).
        /// </summary>
        public static Color FromHsv(float hue, float saturation, float value)
        {
            // The double modulo also maps negative hues into range, so -10 becomes 350.
            hue = (hue % 360f + 360f) % 360f;
            saturation = MathHelper.Clamp(saturation, 0f, 1f);
            value = MathHelper.Clamp(value, 0f, 1f);
            float chroma = value * saturation;
            float hh = hue / 60f;
            float x = chroma * (1f - Math.Abs(hh % 2f - 1f));
            float m = value - chroma;

            float red, green, blue;
            // The integer part of hh is the 60-degree sector, 0 to 5, which decides which channel
            // gets chroma and which gets x. Adding m afterwards makes the largest channel equal
            // value.
            switch ((int)hh % 6)
            {
                case 0: red = chroma; green = x; blue = 0f; break;
                case 1: red = x; green = chroma; blue = 0f; break;
                case 2: red = 0f; green = chroma; blue = x; break;
                case 3: red = 0f; green = x; blue = chroma; break;
                case 4: red = x; green = 0f; blue = chroma; break;
                default: red = chroma; green = 0f; blue = x; break;
            }
            return new Color(red + m, green + m, blue + m);
        }

        /// <summary>
        /// Multiplies two colours channel by channel. Dividing the byte product by 255 * 255 gives
        /// a float from 0 to 1, so 128 with 255 yields about 0.502. The inputs' alpha is not used.
        /// </summary>
        public static Color Modulate(Color first, Color second)
        {
            return new Color(first.R * second.R / 65025f, first.G * second.G / 65025f, first.B * second.B / 65025f);
        }

        /// <summary>
        /// The accent has a random hue, saturation 0.30 to 0.70 and full value. It is mixed into
        /// white by a random amount up to maxWash, then scaled by a random factor between
        /// minBrightness and maxBrightness.
        /// </summary>
        public static Color CreatureTint(float maxWash, float minBrightness, float maxBrightness)
        {
            Color accent = FromHsv(Ran.Current.Next(0f, 360f), Ran.Current.Next(0.30f, 0.70f), 1f);
            Color blended = Color.Lerp(Color.White, accent, Ran.Current.Next(0f, maxWash));
            float brightness = Ran.Current.Next(minBrightness, maxBrightness);
            // Clamping keeps a brightness factor above 1 from pushing a channel past full: white
            // at 1.2 is held at 1.
            return new Color(
                MathHelper.Clamp(blended.R / 255f * brightness, 0f, 1f),
                MathHelper.Clamp(blended.G / 255f * brightness, 0f, 1f),
                MathHelper.Clamp(blended.B / 255f * brightness, 0f, 1f));
        }

        private class Preset
        {
            public string Name { get; set; }
            public float SurfaceHue { get; set; }
            public float SurfaceSat { get; set; }
            public float SurfaceVal { get; set; }
            public float DeepHue { get; set; }
            public float DeepSat { get; set; }
            public float DeepVal { get; set; }
            public float SandHue { get; set; }
            public float SandSat { get; set; }
        }
    }
}
