namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// An extension the bulk link could not handle, and why.
/// </summary>
public class PbxBulkLinkFailure
{
    public int RenvedorExtensionId { get; set; }
    public string Reason { get; set; } = string.Empty;
}
