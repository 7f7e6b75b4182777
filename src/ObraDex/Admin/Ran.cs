using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ObraDex.Admin;

/// <summary>The tank's one source of chance, shared by every part as Ran.Current.</summary>
public class Ran
{
    private readonly Random _random = new();

    public static Ran Current { get; } = new();

    /// <summary>A whole number from min up to, but not including, max; min itself when the two
    ///  meet.</summary>
    public int Next(int min, int max) => _random.Next(min, max);

    /// <summary>Anywhere from min to max.</summary>
    public float Next(float min, float max) => min + (float)_random.NextDouble() * (max - min);

    /// <summary>True with the given probability, 0 to 1.</summary>
    public bool Chance(float probability) => _random.NextDouble() < probability;

    public T Pick<T>(IReadOnlyList<T> items) => items[_random.Next(items.Count)];

    /// <summary>-1 or 1, even odds.</summary>
    public int Sign() => Chance(0.5f) ? 1 : -1;

    /// <summary>An angle drawn in degrees, handed back in radians.</summary>
    public float NextAngleRadians(float minDegrees, float maxDegrees) => MathHelper.ToRadians(Next(minDegrees, maxDegrees));
}
