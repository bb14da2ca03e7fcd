/*
 * Direction enums: a two-way Axis, eight Location points running clockwise from TOP_LEFT, and
 * LocationFlags bits that combine with bitwise OR.
 */
using System;

public enum Axis
{
    NONE,
    HORIZONTAL,
    VERTICAL
}

public enum Location
{
    TOP_LEFT,
    TOP,
    TOP_RIGHT,
    RIGHT,
    BOTTOM_RIGHT,
    BOTTOM,
    BOTTOM_LEFT,
    LEFT,

    /// <summary>
    /// COUNT is 8, the number of points before it, so it can bound loops or size arrays; NONE comes
    /// after it at 9.
    /// </summary>
    COUNT,
    NONE,
}

/// <summary>
/// Sides take bits 1–8 and corners 16–128, so all eight together make 255; this order differs from
/// Location's.
/// </summary>
[Flags]
public enum LocationFlags
{
    NONE = 0,
    TOP = 1,
    RIGHT = 2,
    BOTTOM = 4,
    LEFT = 8,
    TOP_LEFT = 16,
    TOP_RIGHT = 32,
    BOTTOM_RIGHT = 64,
    BOTTOM_LEFT = 128
}
