namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// Status of a background Let's Encrypt install, with the errors of a failed one.
/// </summary>
public class PortalLetsEncryptInstallStatus
{
    public PortalLetsEncryptInstallState State { get; set; }
    public string ErrorDescription { get; set; }
    public List<string> ErrorCodes { get; set; } = new();
}
