namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// A phone sign-in method.
/// </summary>
public class PhoneAuthMethod : AuthMethod
{
    public string PhoneNumber { get; set; }
    public AuthPhoneType? PhoneType { get; set; }
    public string SmsSignInState { get; set; }
}
