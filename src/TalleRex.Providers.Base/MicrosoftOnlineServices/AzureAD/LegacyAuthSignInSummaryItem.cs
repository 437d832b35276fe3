namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Sign-ins of one user through one legacy-authentication client app over the period read.
/// </summary>
public class LegacyAuthSignInSummaryItem
{
    public string UserPrincipalName { get; set; }
    public string ClientAppUsed { get; set; }
    public int SignInCount { get; set; }
    public DateTimeOffset? LastSignInDateTime { get; set; }
}
