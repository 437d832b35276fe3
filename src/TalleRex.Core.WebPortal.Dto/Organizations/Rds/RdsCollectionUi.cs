namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// Written from its callers: an RDS collection of an organization (ItemId), with its state and the
/// session host servers in it.
/// </summary>
public class RdsCollectionUi
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public string? Name { get; set; }
    public string? DisplayName { get; set; }
    public RdsCollectionStatusUi CollectionStatus { get; set; }
    public List<RdsServerUi> Servers { get; set; } = [];
}
