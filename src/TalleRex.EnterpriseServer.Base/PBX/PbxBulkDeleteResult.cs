namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// Outcome of a bulk delete: how many extensions succeeded and each one that failed.
/// </summary>
public class PbxBulkDeleteResult
{
    public int SuccessCount { get; set; }
    public List<PbxBulkDeleteFailure> Failures { get; set; } = new();
}
