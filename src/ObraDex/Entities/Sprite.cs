namespace ObraDex.Entities;

/// <summary>
/// Anything drawn in the tank: where it is, where it is heading, how large it is
/// drawn and whether its art is mirrored. Each kind measures its own size.
/// </summary>
public abstract class Sprite
{
    public float Xpos { get; set; }
    public float Ypos { get; set; }

    /// <summary>The spot a behaviour is steering towards.</summary>
    public float TargetXPos { get; set; }
    public float TargetYPos { get; set; }

    public float Scale { get; set; } = 1f;

    /// <summary>Drawn mirrored from the art's own facing.</summary>
    public bool Flipped { get; set; }

    /// <summary>Drawn size in pixels, after Scale.</summary>
    public abstract float SpriteWidth { get; }
    public abstract float SpriteHeight { get; }

    /// <summary>Puts the sprite straight at a spot, with nothing left to steer
    /// towards: the target moves there too.</summary>
    public void SetAbsolutePosition(float x, float y)
    {
        Xpos = TargetXPos = x;
        Ypos = TargetYPos = y;
    }
}
