namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// One asset that uses a property, category, section or type: whose asset it is and whether the user has access.
/// </summary>
public class AssetUsage
{
    public string CustomerName { get; set; }
    public string AssetName { get; set; }
    public int UserId { get; set; }
    public int AssetId { get; set; }
    public bool HasAccess { get; set; }
}
