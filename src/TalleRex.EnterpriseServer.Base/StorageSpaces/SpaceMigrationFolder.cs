namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// A cloud folder offered for migration to another storage space, with the migration steps done so far.
/// </summary>
public class SpaceMigrationFolder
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
