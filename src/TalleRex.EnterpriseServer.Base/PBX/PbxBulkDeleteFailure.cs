namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// An extension the bulk delete could not handle, and why.
/// </summary>
public class PbxBulkDeleteFailure
{
    public int RenvedorExtensionId { get; set; }
    public string Reason { get; set; } = string.Empty;
}
