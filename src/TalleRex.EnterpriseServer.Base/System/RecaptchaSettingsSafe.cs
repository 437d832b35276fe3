namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// The reCAPTCHA settings an anonymous page may see: everything but the private key.
/// </summary>
public class RecaptchaSettingsSafe
{
    public bool EnableRecaptcha { get; set; }
    public string? PublicKey { get; set; }
    public int FailedAttempts { get; set; }
    public int RememberMinutes { get; set; }
}
