namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// The status of an RDS server; when it could not be read, FailureKind says which step failed and
/// FailureReason why.
/// </summary>
public class RdsServerStatusUi
{
    public string Status { get; set; }
    public RdsServerStatusFailureKindUi? FailureKind { get; set; }
    public string FailureReason { get; set; }
}
