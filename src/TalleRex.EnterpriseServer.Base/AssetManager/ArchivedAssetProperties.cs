namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// A property definition of an archived asset with the value it held.
/// </summary>
public class ArchivedAssetProperties : AssetManagerAssetTypeProperty
{
    public string? Value { get; set; }
}
