/*
 * Plain mutable data holder: name, unit height, frame rate, sway amount, frame names and textures;
 * nothing checks the two arrays match in length.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ObraDex.Admin;

public class Plant
{
    public string Name { get; set; }
    public float UnitHeight { get; set; }
    public float FramesPerSecond { get; set; }
    public float SwayAmount { get; set; }
    public string[] FrameNames { get; set; }
    public Texture2D[] Frames { get; set; }
}
