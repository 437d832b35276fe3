namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The tenant's default sign-in page branding. IsSettingsExist is false when no default branding
/// is configured, and the other fields are then left empty.
/// </summary>
public class LoginTenantBrandings
{
    public bool IsSettingsExist { get; set; }
    public string? SignInPageBackgroundImage { get; set; }
    public string? BannerLogo { get; set; }
    public string? UsernameHint { get; set; }
    public string? SignInPageText { get; set; }
    public string? SignInPageBackgroundColor { get; set; }
    public string? SquareLogoImage { get; set; }
    public string? SquareLogoImageDarkTheme { get; set; }
    public bool ShowOptionToRemainSignedIn { get; set; }
}
