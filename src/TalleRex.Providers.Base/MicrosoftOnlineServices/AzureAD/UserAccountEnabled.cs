namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Whether the Entra ID user with this object id may sign in (blocked when AccountEnabled is false).
/// </summary>
public class UserAccountEnabled
{
    public string Id { get; set; }
    public bool AccountEnabled { get; set; }
    /// <summary>The user's name and sign-in name, which the risky users dashboard shows beside the state.</summary>
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
}
