namespace TalleRex.Connectors.Keeper;

/// <summary>The Keeper connector's settings, read from the "Connectors:Keeper" section.</summary>
public class KeeperOptions
{
    /// <summary>Keeper's address (scheme and host) for every region; where none is given, https:// and the region's own host.</summary>
    public string? BaseUrl { get; set; }
}
