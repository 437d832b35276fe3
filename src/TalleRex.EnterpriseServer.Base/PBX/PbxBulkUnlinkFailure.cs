namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// An extension the bulk unlink could not handle, and why.
/// </summary>
public class PbxBulkUnlinkFailure
{
    public int RenvedorExtensionId { get; set; }
    public string Reason { get; set; } = string.Empty;
}
