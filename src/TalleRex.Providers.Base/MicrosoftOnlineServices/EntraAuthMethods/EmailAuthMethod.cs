namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// An email sign-in method.
/// </summary>
public class EmailAuthMethod : AuthMethod
{
    public string EmailAddress { get; set; }
}
