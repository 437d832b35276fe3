/*
 * One personal folder table row keyed by account id, with quota in megabytes, URL, size as a long
 * and drive letter.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class PersonalFolderRow
{
    public int AccountId { get; set; }
    public string? Name { get; set; }
    public int FRSMQuotaMb { get; set; }
    public string? Url { get; set; }
    public long Size { get; set; }
    public string? DriveLetter { get; set; }
}
