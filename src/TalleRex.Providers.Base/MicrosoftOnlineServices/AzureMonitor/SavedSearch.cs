namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// A saved log query of a Log Analytics workspace, as the savedSearches list returns it.
/// </summary>
public class SavedSearch
{
    public string? Id { get; set; }
    public string? Name { get; set; }
    public SavedSearchProperties? Properties { get; set; }
}
