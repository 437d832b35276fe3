namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// One extension-to-account link of a bulk link.
/// </summary>
public class PbxExtensionLinkRequest
{
    public int RenvedorExtensionId { get; set; }
    public int AccountId { get; set; }
}
