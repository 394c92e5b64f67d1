/*
 * Lenient conversions: null and DBNull give "", and text that does not parse as a decimal gives 0.
 * The int form truncates toward zero, so "2.9" gives 2 and "-2.9" gives -2.
 */
using System;

namespace Regent.Common;

public static class ConvertService
{
    public static string ConvertToString(object value)
    {
        return value == null || value == DBNull.Value ? "" : value.ToString();
    }

    public static decimal ConvertToDecimal(object value)
    {
        decimal result;
        return decimal.TryParse(ConvertToString(value), out result) ? result : 0;
    }

    public static int ConvertToInt(object value)
    {
        return (int)ConvertToDecimal(value);
    }
}
