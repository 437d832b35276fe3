namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// An Azure activity log operation of a resource type (a provider operation); Description may be null.
/// </summary>
public class ActivityLogOperation
{
    public string Name { get; set; }
    public string? Description { get; set; }
}
