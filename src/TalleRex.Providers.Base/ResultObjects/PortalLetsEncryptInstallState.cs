namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// Progress of a background Let's Encrypt install for a named IIS site.
/// </summary>
public enum PortalLetsEncryptInstallState
{
    Unknown,
    Queued,
    Running,
    Success,
    Failed
}
