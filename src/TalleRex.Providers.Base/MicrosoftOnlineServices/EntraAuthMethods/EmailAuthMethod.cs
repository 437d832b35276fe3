namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// An email authentication method (used for self-service password reset).
/// </summary>
public class EmailAuthMethod : AuthMethod
{
    public string EmailAddress { get; set; }
}
