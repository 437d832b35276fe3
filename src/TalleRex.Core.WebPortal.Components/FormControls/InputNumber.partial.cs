using System;

namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>
/// Overloads keep null inputs null instead of coercing them to zero, so an empty field stays empty
/// after rounding.
/// </summary>
public static class InputNumberMath
{
    #region Round(float, int)

    #region Round float?
    /// <summary>
    /// A simple extension that allows a value to be rounded while retaining nulls.
    /// </summary>
    public static float? Round(float? value, int digits)
    {
        // Null passes through untouched; MathF.Round is never called with a missing value.
        if (value == null) return value;

        // MathF.Round defaults to banker's rounding: 2.5f to 0 digits gives 2, and digits outside
        // 0-6 throws.
        return System.MathF.Round((float)value, digits);
    }
    #endregion Round float?

    #region Round float
    /// <summary>
    /// A simple extension that allows a value to be rounded.
    /// </summary>
    public static float Round(float x, int digits) => System.MathF.Round(x, digits);
    #endregion Round float

    #endregion Round(float, int)

    #region Round(decimal, int)

    #region Round decimal?
    /// <summary>
    /// A simple extension that allows a value to be rounded while retaining nulls.
    /// </summary>
    public static decimal? Round(decimal? value, int decimals)
    {
        if (value == null) return value;

        // Decimal rounding is also to-even, e.g. 1.005m to 2 places gives 1.00; decimals outside
        // 0-28 throws.
        return System.Math.Round(value.Value, decimals);
    }
    #endregion Round decimal?

    #region Round decimal
    /// <summary>
    /// A simple extension that allows a value to be rounded.
    /// </summary>
    public static decimal Round(decimal d, int decimals) => System.Math.Round(d, decimals);
    #endregion Round decimal

    #endregion Round(decimal, int)

    #region Round(double, int)

    #region Round double?
    /// <summary>
    /// A simple extension that allows a value to be rounded while retaining nulls.
    /// </summary>
    public static double? Round(double? value, int digits)
    {
        if (value == null) return value;

        // Digits outside 0-15 throws; binary doubles may round unexpectedly, e.g. 2.675 to 2
        // places gives 2.67.
        return System.Math.Round((double)value, digits);
    }
    #endregion Round double?

    #region Round double
    /// <summary>
    /// A simple extension that allows a value to be rounded.
    /// </summary>
    public static double Round(double value, int digits) => System.Math.Round(value, digits);
    #endregion Round double

    #endregion Round(double, int)
}
