namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A new authenticator-app pairing: the shared secret and the otpauth URL shown as a QR code.
/// </summary>
public class AuthOtpSetup
{
    public string Secret { get; set; }
    public string Url { get; set; }
}
