namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// A category row of the categories table, with its section name and the number of assets in it.
/// </summary>
public class AssetManagerCategoryForTable
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string SectionName { get; set; }
    public int AssetsCount { get; set; }
}
