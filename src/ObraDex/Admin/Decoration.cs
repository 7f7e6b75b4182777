/*
 * Plain mutable data holder for a decoration: name, unit height, frame rate, frame names and
 * textures, with no validation.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ObraDex.Admin;

public class Decoration
{
    public string Name { get; set; }
    public float UnitHeight { get; set; }
    public float FramesPerSecond { get; set; }
    public string[] FrameNames { get; set; }
    public Texture2D[] Frames { get; set; }
}
