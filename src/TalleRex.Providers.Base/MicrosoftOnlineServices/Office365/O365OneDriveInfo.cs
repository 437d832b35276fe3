using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// Storage of a user's OneDrive (its personal SharePoint site): quota and usage in MB, owner, last change.
/// </summary>
public class O365OneDriveInfo
{
    public string Url { get; set; }
    public string UrlTitle { get; set; }
    public double StorageQuotaMB { get; set; }
    public double StorageUsageCurrentMB { get; set; }
    public string Owner { get; set; }
    public DateTime LastContentModifiedDate { get; set; }
    public int ItemsNumber { get; set; }
}
