namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// One entry of an asset's change log: who changed it, when, and the comment.
/// </summary>
public class AssetsLog
{
    public int Id { get; set; }
    public int AssetId { get; set; }
    public string UserName { get; set; }
    public DateTime ModifiedDate { get; set; }
    public string Comment { get; set; }
}
