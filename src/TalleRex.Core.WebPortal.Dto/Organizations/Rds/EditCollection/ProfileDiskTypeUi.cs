/*
 * Profile disk kind: Folder (0) or File (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;

public enum ProfileDiskTypeUi
{
    Folder = 0,
    File
}
