namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// An Azure resource provider operation that an activity log alert can watch: its name and the
/// operation's display text.
/// </summary>
public class ActivityLogOperation
{
    public string Name { get; set; }
    public string Description { get; set; }
}
