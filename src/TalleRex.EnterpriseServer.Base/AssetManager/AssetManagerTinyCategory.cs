namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// A category with only its name and id, holding its asset types, for pickers.
/// </summary>
public class AssetManagerTinyCategory
{
    public string Name { get; set; }
    public int Id { get; set; }
    public List<AssetManagerTinyType> Types { get; set; }
}
