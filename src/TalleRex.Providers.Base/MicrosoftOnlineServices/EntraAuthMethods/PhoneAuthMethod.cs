namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// A phone authentication method; SmsSignInState is Graph's state name ("Ready", "NotEnabled", ...).
/// </summary>
public class PhoneAuthMethod : AuthMethod
{
    public string PhoneNumber { get; set; }
    public AuthPhoneType? PhoneType { get; set; }
    public string SmsSignInState { get; set; }
}
