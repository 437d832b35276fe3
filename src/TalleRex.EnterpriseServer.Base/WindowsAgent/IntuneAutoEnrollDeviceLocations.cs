namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune auto enroll device locations.
/// </summary>
public enum IntuneAutoEnrollDeviceLocations
{
    All,
    Selected,
    None,
}
