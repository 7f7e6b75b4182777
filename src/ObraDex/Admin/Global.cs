using System;
using Microsoft.Xna.Framework;

namespace ObraDex.Admin;

public static class Global
{
    /// <summary>Moves from `from` toward `to` by `amount`, 0 staying put and 1 arriving.</summary>
    public static float Ease(float from, float to, float amount) => MathHelper.Lerp(from, to, amount);

    public static Vector2 Ease(Vector2 from, Vector2 to, float amount) => Vector2.Lerp(from, to, amount);

    /// <summary>Octagonal estimate of the distance: the longer leg plus half the shorter. Exact
    ///  along an axis, so a one-pixel move gives 1; at most 12% long on a diagonal.</summary>
    public static float ApproxDist(Vector2 a, Vector2 b)
    {
        float dx = Math.Abs(a.X - b.X), dy = Math.Abs(a.Y - b.Y);
        return Math.Max(dx, dy) + Math.Min(dx, dy) / 2f;
    }
}
