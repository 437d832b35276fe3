namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// Outcome of a bulk link: how many extensions succeeded and each one that failed.
/// </summary>
public class PbxBulkLinkResult
{
    public int SuccessCount { get; set; }
    public List<PbxBulkLinkFailure> Failures { get; set; } = new();
}
