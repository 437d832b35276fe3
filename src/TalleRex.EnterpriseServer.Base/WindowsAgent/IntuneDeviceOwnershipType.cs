namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune device ownership type.
/// </summary>
public enum IntuneDeviceOwnershipType
{
    Personal,
    Corporate,
    Both,
}
