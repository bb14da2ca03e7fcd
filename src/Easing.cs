/*
 * Maps a progress value to an eased value. The sine curves clamp input to 0..1 and map 0 to 0 and
 * 1 to 1, while the power curves take input unclamped.
 */
using UnityEngine;

/// <summary>
/// Easing Function Implemenetations
/// </summary>
public static class Easing
{
    private static float HALF_PI = Mathf.PI / 2f;

    public static float EaseIn(float value)
    {
        value = Mathf.Max (0, Mathf.Min (value, 1));

        // Starting at the sine's minimum gives v=0 → sin(3π/2)+1 = 0 and v=1 → sin(2π)+1 = 1, so
        // the curve rises slowly at first.
        return Mathf.Sin (Mathf.PI + HALF_PI + HALF_PI * value) + 1;
    }

    public static float EaseOut(float value)
    {
        value = Mathf.Max (0, Mathf.Min (value, 1));

        return Mathf.Sin (HALF_PI * value);
    }

    public static float EaseInOut(float value)
    {
        value = Mathf.Max (0, Mathf.Min (value, 1));

        // Sine over half a period, rescaled from -1..1 to 0..1; v=0.5 gives (sin(2π)+1)/2 = 0.5.
        return (Mathf.Sin (Mathf.PI + HALF_PI + Mathf.PI * value) + 1) / 2;
    }

    public static float Quadratic(float value)
    {
        return Mathf.Pow (value, 2);
    }

    public static float QuadraticInverse(float value)
    {
        return Mathf.Sqrt (value);
    }

    public static float Cubic(float value)
    {
        return Mathf.Pow (value, 3);
    }

    public static float CubicInverse(float value)
    {
        return Mathf.Pow (value, 1f/3f);
    }
}
