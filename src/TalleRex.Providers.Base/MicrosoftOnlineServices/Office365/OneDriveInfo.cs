namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The storage quota and current usage (in MB) of a user's OneDrive.
/// </summary>
public class OneDriveInfo
{
    public double StorageQuotaMB { get; set; }
    public double StorageUsageCurrentMB { get; set; }
}
