using System;

namespace TalleRex.Base.Extensions
{
    /// <summary>
    /// Case-insensitive comparisons and lenient number parsing for strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// True when <paramref name="value"/> occurs in the text, ignoring case. A null text
        /// contains nothing; a null value is never found.
        /// </summary>
        public static bool ContainsCI(this string text, string value)
        {
            return text != null && value != null && text.Contains(value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Equality ignoring case; two nulls are equal.
        /// </summary>
        public static bool EqualsCI(this string text, string other)
        {
            return string.Equals(text, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// <see cref="string.IsNullOrEmpty(string)"/> as a call on the text.
        /// </summary>
        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// <see cref="string.IsNullOrWhiteSpace(string)"/> as a call on the text.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        /// <summary>
        /// The text, or <paramref name="fallback"/> when the text is null or empty.
        /// </summary>
        public static string IsNullOrEmptyThen(this string text, string fallback)
        {
            return string.IsNullOrEmpty(text) ? fallback : text;
        }

        /// <summary>
        /// Null for a null or empty text, otherwise the text itself.
        /// </summary>
        public static string ToNullIfEmpty(this string text)
        {
            return string.IsNullOrEmpty(text) ? null : text;
        }

        /// <summary>
        /// The text as an integer, or null when it is empty or not a number.
        /// </summary>
        public static int? ToInt(this string text)
        {
            return int.TryParse(text?.Trim(), out int value) ? value : null;
        }

        /// <summary>
        /// Up to <paramref name="length"/> characters from <paramref name="startIndex"/>, cut where the text ends;
        /// null for a null text, empty when the text ends before <paramref name="startIndex"/>.
        /// </summary>
        public static string SafeSubstring(this string text, int startIndex, int length)
        {
            if (text == null) return null;
            if (startIndex >= text.Length) return string.Empty;
            return text.Substring(startIndex, Math.Min(length, text.Length - startIndex));
        }
    }
}
