namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// Options of a multi-select list property.
/// </summary>
public class MultiSelectListMetaData
{
    public string[] Items { get; set; } = Array.Empty<string>();
}
