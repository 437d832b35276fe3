using Ganss.Xss;

namespace TalleRex.Core.WebPortal.Components.HtmlSanitizers;

/// <summary>
/// Lists of the default and mail-template sanitizers: the library's defaults, plus comments (mail
/// templates keep their ad markers and placeholders in comments), class/id/target attributes and
/// mailto/tel links.
/// </summary>
public static class DefaultHtmlSanitizerDefaults
{
    public static ISet<string> AllowedTags { get; } = new HashSet<string>(HtmlSanitizerDefaults.AllowedTags, StringComparer.OrdinalIgnoreCase) { "#comment" };

    public static ISet<string> AllowedAttributes { get; } = new HashSet<string>(HtmlSanitizerDefaults.AllowedAttributes, StringComparer.OrdinalIgnoreCase) { "class", "id", "target" };

    public static ISet<string> AllowedSchemes { get; } = new HashSet<string>(HtmlSanitizerDefaults.AllowedSchemes, StringComparer.OrdinalIgnoreCase) { "mailto", "tel" };
}
