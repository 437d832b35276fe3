using System.Text.RegularExpressions;

namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// The query parameters whose values are secrets (the WOPI access token, the RD Web feed login
/// token), and their masking in URLs before they are sent to Application Insights.
/// </summary>
public static class AiSecretNames
{
    public const string AccessToken = "access_token";
    public const string Token = "token";

    /// <summary>What a secret's value is replaced with.</summary>
    public const string Mask = "***";

    public static readonly string[] Names = [AccessToken, Token];

    // name=value in a query string, the name in any case; the value runs up to the next
    // parameter, fragment, whitespace or quote, so several URLs in one text are each masked.
    private static readonly Regex SecretParameter = new(
        @"(?<=[?&](?:" + string.Join("|", Names.Select(Regex.Escape)) + @")=)[^&#\s""']+",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    /// <summary>
    /// The URL with the value of each secret query parameter masked; null stays null.
    /// </summary>
    public static Uri? MaskUri(Uri? uri)
    {
        if (uri is null)
            return null;
        var text = uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString;
        var masked = MaskUrls(text)!;
        return ReferenceEquals(masked, text) ? uri : new Uri(masked, uri.IsAbsoluteUri ? UriKind.Absolute : UriKind.Relative);
    }

    /// <summary>
    /// The text with the value of each secret query parameter of the URLs in it masked; null stays null.
    /// </summary>
    public static string? MaskUrls(string? text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        return SecretParameter.IsMatch(text) ? SecretParameter.Replace(text, Mask) : text;
    }
}
