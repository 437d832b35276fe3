namespace TalleRex.Core.WebPortal.Dto.Auth;

/// <summary>
/// Starts at 1, so 0 is not a valid login type.
/// </summary>
public enum ExternalLoginTypeUi
{
    Microsoft = 1,
    /// <summary>The create-customer page's name for the Microsoft (Entra ID) sign-in.</summary>
    MicrosoftAzureOAuth = Microsoft
}
