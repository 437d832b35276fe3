namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// A section row of the sections table, with the number of assets in it.
/// </summary>
public class AssetManagerSectionForTable
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int AssetsCount { get; set; }
}
