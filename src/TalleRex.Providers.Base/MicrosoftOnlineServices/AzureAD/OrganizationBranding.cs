namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The tenant's default sign-in branding; IsSettingsExist is false (and the rest empty) when the tenant
/// has no default branding.
/// </summary>
public class OrganizationBranding
{
    public bool IsSettingsExist { get; set; }
    public string? BackgroundColor { get; set; }
    public string? BackgroundImageRelativeUrl { get; set; }
    public string? BannerLogoRelativeUrl { get; set; }
    public string? SignInPageText { get; set; }
    public string? SquareLogoRelativeUrl { get; set; }
    public string? SquareLogoDarkRelativeUrl { get; set; }
    public string? UsernameHintText { get; set; }
}
