namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A user's OneDrive: its address, owner, storage quota and usage (in MB), when its content last
/// changed and, when asked for, how many items it holds.
/// </summary>
public class O365OneDriveInfo
{
    /// <summary>
    /// Items are counted up to this number; a drive holding more reports this number.
    /// </summary>
    public const int MaxCalculatedItemsNumber = 1000;

    public string Url { get; set; }
    public string UrlTitle { get; set; }
    public double StorageQuotaMB { get; set; }
    public double StorageUsageCurrentMB { get; set; }
    public string Owner { get; set; }
    public DateTime? LastContentModifiedDate { get; set; }
    public int ItemsNumber { get; set; }
}
