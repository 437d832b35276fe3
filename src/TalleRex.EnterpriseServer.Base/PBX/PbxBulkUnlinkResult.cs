namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// Outcome of a bulk unlink: how many extensions succeeded and each one that failed.
/// </summary>
public class PbxBulkUnlinkResult
{
    public int SuccessCount { get; set; }
    public List<PbxBulkUnlinkFailure> Failures { get; set; } = new();
}
