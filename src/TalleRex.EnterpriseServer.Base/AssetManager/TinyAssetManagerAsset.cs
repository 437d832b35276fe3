namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// An asset with only its id and name.
/// </summary>
public class TinyAssetManagerAsset
{
    public int Id { get; set; }
    public string Name { get; set; }
}
