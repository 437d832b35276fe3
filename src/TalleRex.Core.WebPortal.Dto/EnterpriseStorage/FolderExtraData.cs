/*
 * Extra folder data: size as a long and an optional drive letter.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class FolderExtraData
{
    public long Size { get; set; }
    public string? DriveLetter { get; set; }
}
