/*
 * One mapped drive table row: path, label, drive letter and the optional folder it points at.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class MappedDriveRow
{
    public string? Path { get; set; }
    public string? LabelAs { get; set; }
    public string? DriveLetter { get; set; }
    public SystemFileUi? Folder { get; set; }
}
