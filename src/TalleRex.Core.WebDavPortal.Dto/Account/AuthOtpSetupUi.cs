namespace TalleRex.Core.WebDavPortal.Dto.Account
{
    /// <summary>
    /// An authenticator app set-up: the shared secret and the otpauth URL shown as a QR code.
    /// </summary>
    public class AuthOtpSetupUi
    {
        public string Secret { get; set; } = "";
        public string Url { get; set; } = "";
    }
}
