namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The last sign-ins of an application (service principal), an item of Microsoft Graph's
/// reports/servicePrincipalSignInActivities: when the app last signed in at all, as a client
/// (delegated, for a user) and as itself (application).
/// </summary>
public class AppSignInActivityItem
{
    public string Id { get; set; }
    public string AppId { get; set; }
    public SignInActivity LastSignInActivity { get; set; }
    public SignInActivity DelegatedClientSignInActivity { get; set; }
    public SignInActivity ApplicationAuthenticationClientSignInActivity { get; set; }

    public class SignInActivity
    {
        public DateTime? LastSignInDateTime { get; set; }
        public string LastSignInRequestId { get; set; }
    }
}
