namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// One change entry of an archived asset.
/// </summary>
public class ArchivedAssetLogs
{
    public int Id { get; set; }
    public string? Comment { get; set; }
    public string? Username { get; set; }
    public DateTime ModifiedDate { get; set; }
}
