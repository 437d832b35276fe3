namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune compliance devices profile.
/// </summary>
public class IntuneComplianceDevicesProfile : IntuneComplianceProfileBase
{
}
