namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A user's registered authentication methods and MFA readiness, from Graph's
/// userRegistrationDetails.
/// </summary>
public class UserStrongAuthentication
{
    public string UserPrincipalName { get; set; }
    public string[] StrongAuthenticationMethods { get; set; }
    public string DefaultMfaMethod { get; set; }
    public string UserPreferredMethodForSecondaryAuthentication { get; set; }
    public bool IsMfaCapable { get; set; }
    public bool IsMfaRegistered { get; set; }
}
