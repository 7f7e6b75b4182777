/*
 * Mutable data holder for a species: locomotion, facing, scale, speed, frame rate, schooling flag,
 * frame names and textures; string and array properties stay null until assigned.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ObraDex.Admin;

public class Species
{
    public string Name { get; set; }
    public Locomotion Locomotion { get; set; }
    public Facing Facing { get; set; }
    public float BaseScale { get; set; }
    public float SpeedFactor { get; set; }
    public float FramesPerSecond { get; set; }
    public bool Schools { get; set; }
    public string[] FrameNames { get; set; }
    public Texture2D[] Frames { get; set; }
}
