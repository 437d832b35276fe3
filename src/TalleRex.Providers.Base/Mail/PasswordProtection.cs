namespace TalleRex.Providers.Base.Mail
{
    /// <summary>How a password-protected mail list checks its posting password.</summary>
    public enum PasswordProtection
    {
        NoProtection = 0,
        ClientModerated = 1,
        ServerModerated = 2
    }
}
