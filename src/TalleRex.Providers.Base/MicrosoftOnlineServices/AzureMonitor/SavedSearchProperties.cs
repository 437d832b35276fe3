namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// Category, display name and query of a saved log search.
/// </summary>
public class SavedSearchProperties
{
    public string? Category { get; set; }
    public string? DisplayName { get; set; }
    public string? Query { get; set; }
}
