namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Whether a device can take cloud-managed updates (directly, or through Windows Update for Business) or not.
/// </summary>
public enum CloudUpdateReadiness
{
    Ready,
    ReadyWufb,
    NotReady,
}
