namespace TalleRex.Core.WebPortal.Components.HtmlSanitizers;

/// <summary>
/// Cleans HTML of what may run script; Try* also tell whether anything was removed.
/// </summary>
public interface IHtmlSanitizer
{
    string? Sanitize(string? html);
    string? SanitizeFragment(string? html);
    string? SanitizeDocument(string? html);
    bool TrySanitize(string? html, out string? cleanedUnwantedHtml);
    bool TrySanitizeFragment(string? html, out string? cleanedUnwantedHtml);
    bool TrySanitizeDocument(string? html, out string? cleanedUnwantedHtml);
}
