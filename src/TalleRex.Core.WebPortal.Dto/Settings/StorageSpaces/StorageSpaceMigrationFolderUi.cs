/*
 * Describes a folder for storage space migration: its ids, name, domain, UNC path and storage
 * space, with a steps-done count and its text.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageSpaceMigrationFolderUi
{
    public int Id { get; set; }
    public int PackageId { get; set; }

    public string Name { get; set; }
    public string Domain { get; set; }
    public string UncPath { get; set; }

    public int StorageSpaceId { get; set; }
    public string StorageSpaceName { get; set; }

    public int StepsDone { get; set; }
    public string StepsDoneText { get; set; }
}
