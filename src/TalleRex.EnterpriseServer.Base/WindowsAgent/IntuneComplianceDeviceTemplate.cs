namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune compliance device template.
/// </summary>
public class IntuneComplianceDeviceTemplate : IntuneComplianceProfileBase
{
    public bool IntuneComplianceAssignmentEnabled { get; set; }
    public bool IntuneComplianceProfileEnabled { get; set; }
}
