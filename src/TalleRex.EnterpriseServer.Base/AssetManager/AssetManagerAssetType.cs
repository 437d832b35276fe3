namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// A kind of asset within a category, with the property definitions its assets fill in.
/// </summary>
public class AssetManagerAssetType
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int CategoryId { get; set; }
    public bool RequireDocumentationUpload { get; set; }
    public AssetManagerCategory Category { get; set; }
    public List<AssetManagerAssetTypeProperty> Properties { get; set; }
}
