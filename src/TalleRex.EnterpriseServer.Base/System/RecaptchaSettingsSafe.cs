namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// The reCAPTCHA settings an anonymous page may see: everything but the private key.
/// </summary>
public class RecaptchaSettingsSafe
{
    public bool Enable { get; set; }
    public string? PublicKey { get; set; }
    /// <summary>The wrong passwords after which the sign-in asks for the captcha (the settings page's name).</summary>
    public int AttempsCount { get; set; }
    public int RememberMinutes { get; set; }
}
