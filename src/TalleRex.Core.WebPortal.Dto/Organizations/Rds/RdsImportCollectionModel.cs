namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// An existing RDS collection, by name, imported into the organization OrgItemId from the chosen service.
/// </summary>
public class RdsImportCollectionModel
{
    public int OrgItemId { get; set; }
    public string CollectionName { get; set; }
    public int? ServiceId { get; set; }
}
