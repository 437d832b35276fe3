namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// How the partner sells Microsoft cloud services (Direct: billed by Microsoft straight to the partner).
/// </summary>
public enum CloudSolutionPartnerType
{
    Direct,
    InDirect,
}
