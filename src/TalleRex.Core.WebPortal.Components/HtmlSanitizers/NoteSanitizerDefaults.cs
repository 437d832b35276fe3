using Ganss.Xss;

namespace TalleRex.Core.WebPortal.Components.HtmlSanitizers;

/// <summary>
/// Lists of the note sanitizer: the library's defaults, plus the class attribute that the note
/// editor writes.
/// </summary>
public static class NoteSanitizerDefaults
{
    public static ISet<string> AllowedAttributes { get; } = new HashSet<string>(HtmlSanitizerDefaults.AllowedAttributes, StringComparer.OrdinalIgnoreCase) { "class" };

    public static ISet<string> AllowedCssProperties { get; } = new HashSet<string>(HtmlSanitizerDefaults.AllowedCssProperties, StringComparer.OrdinalIgnoreCase);
}
