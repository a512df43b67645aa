/*
 * Formats integer counts as whole numbers with Turkish digit grouping, so 1234567 becomes
 * 1.234.567 and a null count prints as 0.
 */
using System.Collections.Generic;
using System.Globalization;

namespace OBRETIX.Framework.Helpers;

public static class NumberHelpers
{
    private static readonly CultureInfo _trCulture = CultureInfo.GetCultureInfo("tr-TR");

    public static string ToFormatCount(this int value)
    {
        return value.ToString("N0", _trCulture);
    }

    public static string ToFormatCount(this int? value)
    {
        return value.GetValueOrDefault().ToString("N0", _trCulture);
    }
}
