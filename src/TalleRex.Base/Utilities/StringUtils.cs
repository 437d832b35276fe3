using System.Text.RegularExpressions;

namespace TalleRex.Base.Utilities
{
    /// <summary>
    /// Text helpers for settings templates.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Replaces every "[variable]" placeholder in <paramref name="str"/> with <paramref name="value"/>,
        /// ignoring case. A null value empties the placeholder; a null template stays null.
        /// </summary>
        public static string ReplaceStringVariable(string str, string variable, string value)
        {
            if (str == null)
                return null;

            // Same match as the portal's own policy templates: "[name]" with any run of closing brackets.
            return Regex.Replace(str, "\\[" + Regex.Escape(variable) + "\\]+", (value ?? "").Replace("$", "$$"), RegexOptions.IgnoreCase);
        }
    }
}
