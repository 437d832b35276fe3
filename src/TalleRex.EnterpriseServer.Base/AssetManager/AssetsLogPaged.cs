namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// One page of an asset's change log, with the total count of entries that match.
/// </summary>
public class AssetsLogPaged
{
    public int Count { get; set; }
    public AssetsLog[] Items { get; set; } = [];
}
