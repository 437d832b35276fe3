/*
 * Mapped drive as shown in the UI, with folder name, label and drive letter, all optional.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class MappedDriveUi
{
    public string? FolderName { get; set; }
    public string? LabelAs { get; set; }
    public string? DriveLetter { get; set; }
}
