namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A time range (UTC) a protected blob storage can be restored to.
/// </summary>
public class StorageRestorableTimeRange
{
    public DateTime StartTimeUtc { get; set; }
    public DateTime EndTimeUtc { get; set; }
}
