namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// An asset type row of the types table, with its category name and the number of assets of the type.
/// </summary>
public class AssetManagerAssetTypeForTable
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string CategoryName { get; set; }
    public int AssetsCount { get; set; }
}
