namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// Options of a drop-down property, with a flag for a free-text "other" choice.
/// </summary>
public class DropDownMetaData
{
    public string[] Items { get; set; } = Array.Empty<string>();
    public bool IsOtherOptionAvailable { get; set; }
}
