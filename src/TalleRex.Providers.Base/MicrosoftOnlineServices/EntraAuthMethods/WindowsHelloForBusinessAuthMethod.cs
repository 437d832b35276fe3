namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// A Windows Hello for Business registration.
/// </summary>
public class WindowsHelloForBusinessAuthMethod : AuthMethod
{
    public string DisplayName { get; set; }
}
