/*
 * One drive's usage and ownership, for display.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class O365OneDriveInfoRow
{
    public string? Url { get; set; }
    public string? UrlTitle { get; set; }
    public double StorageQuotaMB { get; set; }
    public double StorageUsageCurrentMB { get; set; }

    /// <summary>
    /// Computed on each read. For example, a quota of 1024 and usage of 300 give 724; the result
    /// goes negative if usage exceeds quota.
    /// </summary>
    public double StorageAvailableMB => StorageQuotaMB - StorageUsageCurrentMB;

    public string? Owner { get; set; }
    public DateTime? LastContentModifiedDate { get; set; }

    /// <summary>
    /// Null passes through. Otherwise ToLocalTime applies the running machine's time zone.
    /// </summary>
    public DateTime? LastContentModifiedDateLocal =>
        LastContentModifiedDate?.ToLocalTime();

    public int ItemsNumber { get; set; }
}
