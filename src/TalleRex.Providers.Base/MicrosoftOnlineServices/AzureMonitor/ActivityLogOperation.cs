namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// An Azure Resource Manager operation of a resource type that an activity log alert can watch:
/// its name and display text.
/// </summary>
public class ActivityLogOperation
{
    public string Name { get; set; }
    public string Description { get; set; }
}
