namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// A section with only names and ids, holding its categories, for pickers.
/// </summary>
public class AssetManagerTinySection
{
    public string Name { get; set; }
    public int Id { get; set; }
    public List<AssetManagerTinyCategory> Categories { get; set; }
}
