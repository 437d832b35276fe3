namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// The saved log query an alert template runs, as stored with the template.
/// </summary>
public class SavedSearchObject
{
    public string Id { get; set; }
    public string QueryHash { get; set; }
    public string Query { get; set; }
}
