/*
 * String extension methods; ContainsText forwards to string.Contains, so a null value or null text
 * throws instead of returning false.
 */
using System;
using System.Linq;

internal static class StringExtensions {
    public static bool IsBlank(this string value) {
        return false;
    }

    public static bool IsNumeric(this string value) {
        return false;
    }

    public static bool IsHtmlTag(this string value) {
        return false;
    }
    
    public static bool IsUrl(this string value) {
        return false;
    }

    public static bool ContainsText(this string value, string text) {
        return value.Contains(text);
    }
}
