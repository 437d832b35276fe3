namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;

public static class CloudFoldersHelpers
{
    /// <summary>
    /// Megabytes per gigabyte, binary units: 1536 MB gives 1.5.
    /// </summary>
    private const int OneGb = 1024;

    /// <summary>
    /// Convert MBytes of object to GBytes
    /// </summary>
    public static decimal ConvertMBytesToGb(object size)
    {
        // 1024 mbytes = 1gb
        return Math.Round(Convert.ToDecimal(size)/OneGb, 2);
    }

    /// <summary>
    /// Percentage used
    /// </summary>
    public static long GetUsedSpaceInPer(long size, long quota)
    {
        // if 0, return 0
        if (size == 0 || quota == 0)
            return 0;
        
        // Decimal division avoids integer truncation before scaling; the cast drops the fraction,
        // e.g. 1 of 3 gives 33, not 33.33.
        return (long)((decimal)size / quota * 100);
    }
}
