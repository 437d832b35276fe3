namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// An asset type with only its name and id, for pickers.
/// </summary>
public class AssetManagerTinyType
{
    public string Name { get; set; }
    public int Id { get; set; }
}
