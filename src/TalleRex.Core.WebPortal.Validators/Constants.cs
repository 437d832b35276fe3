namespace TalleRex.Core.WebPortal.Validators;

/// <summary>
/// Patterns shared by the validators.
/// </summary>
public static class Constants
{
    /// <summary>
    /// An absolute http or https link: the scheme, then a host and an optional path, with no spaces.
    /// </summary>
    public const string HttpLinkRegex = @"^https?://[^\s/?#]+([/?#]\S*)?$";
}
