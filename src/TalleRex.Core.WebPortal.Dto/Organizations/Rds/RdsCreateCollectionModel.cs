namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// A new RDS collection of the organization OrgItemId on the chosen free servers (ServerIds), optionally
/// limited to the servers of one Azure service.
/// </summary>
public class RdsCreateCollectionModel
{
    public int OrgItemId { get; set; }
    public string CollectionName { get; set; }
    public int? AzureServiceId { get; set; }
    public int[] ServerIds { get; set; } = [];
}
