using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Number display, random picks by weight, angles and screen-ratio helpers.
/// </summary>
public static class Calculation
{
    /// <summary>
    /// Units of a thousand each: 1 234 567 shows as 1.23 M.
    /// </summary>
    static readonly string[] units = new string[] { "", "K", "M", "B", "T", "aa", "ab", "ac", "ad", "ae", "af", "ag", "ah", "ai", "aj" };

    /// <summary>
    /// Picks an id with a chance proportional to its probability; 0 when nothing can be picked.
    /// </summary>
    public static int GetRandomID(List<ProbabilitySet> list)
    {
        float total = 0;
        for (int i = 0; i < list.Count; i++)
            total += list[i].Probability;
        if (total <= 0)
        {
            Debug.Log("Calculation: no probability to pick from");
            return 0;
        }
        float pick = UnityEngine.Random.Range(0f, total);
        for (int i = 0; i < list.Count; i++)
        {
            if (pick < list[i].Probability)
                return list[i].Id;
            pick -= list[i].Probability;
        }
        // pick can reach total itself; the last id with a weight takes it.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].Probability > 0)
                return list[i].Id;
        }
        return 0;
    }

    /// <summary>
    /// The value in its unit with the given significant digits (cut, not rounded): 12345 with 3
    /// gives "12.3" and unit "K".
    /// </summary>
    public static string GetSignificantDisplay(double value, out string unit, int digits)
    {
        int unitIndex = GetUnitIndex(value);
        unit = units[unitIndex];
        double scaled = value / Math.Pow(1000, unitIndex);
        int integerDigits = Math.Abs(scaled) < 1 ? 1 : (int)Math.Floor(Math.Log10(Math.Abs(scaled))) + 1;
        int decimals = Mathf.Max(0, digits - integerDigits);
        double power = Math.Pow(10, decimals);
        scaled = Math.Floor(scaled * power) / power;
        return scaled.ToString("0." + new string('#', decimals));
    }

    public static string GetSignificantDisplay(double value, int digits)
    {
        string unit;
        string number = GetSignificantDisplay(value, out unit, digits);
        return string.IsNullOrEmpty(unit) ? number : number + " " + unit;
    }

    /// <summary>
    /// Below a thousand the whole number; above it, the value in its unit with the given decimals:
    /// 5000 with 2 gives "5.00 K".
    /// </summary>
    public static string GetDecimalDisplay(this double value, int decimals)
    {
        int unitIndex = GetUnitIndex(value);
        if (unitIndex == 0)
            return Math.Floor(value).ToString("0");
        return (value / Math.Pow(1000, unitIndex)).ToString("F" + decimals) + " " + units[unitIndex];
    }

    static int GetUnitIndex(double value)
    {
        int unitIndex = 0;
        double abs = Math.Abs(value);
        while (abs >= 1000 && unitIndex < units.Length - 1)
        {
            abs /= 1000;
            unitIndex++;
        }
        return unitIndex;
    }

    /// <summary>
    /// Between a (a 4:3 screen) and b (a 16:9 screen or taller), by the screen's height/width.
    /// </summary>
    public static float LerpByScreenRatio(float a, float b)
    {
        float ratio = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Max(1, Mathf.Min(Screen.width, Screen.height));
        return Mathf.Lerp(a, b, Mathf.InverseLerp(4f / 3f, 16f / 9f, ratio));
    }

    public static float RadiansToAngle(float radians)
    {
        return radians * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The same angle within 0 to 360: -90 gives 270.
    /// </summary>
    public static float ConvertToPositiveAngle(float angle)
    {
        angle = angle % 360;
        return angle < 0 ? angle + 360 : angle;
    }

    /// <summary>
    /// The point turned by angle degrees (counterclockwise) around the origin in the xy plane.
    /// </summary>
    public static Vector3 Rotation2D(Vector3 point, float angle)
    {
        float radians = angle * Mathf.Deg2Rad;
        float cos = Mathf.Cos(radians);
        float sin = Mathf.Sin(radians);
        return new Vector3(point.x * cos - point.y * sin, point.x * sin + point.y * cos, point.z);
    }
}
