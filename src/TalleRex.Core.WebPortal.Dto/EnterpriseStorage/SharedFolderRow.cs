/*
 * A shared folder row: quota in megabytes, size, URL, drive letter, used space percentage and
 * users.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class SharedFolderRow
{
    public string Name { get; set; }
    public int FrsmQuotaMb { get; set; }
    public long Size { get; set; }

    public string Url { get; set; }
    public string DriveLetter { get; set; }
    public int UsedSpaceInPer { get; set; }
    public string[] Users { get; set; }
}
