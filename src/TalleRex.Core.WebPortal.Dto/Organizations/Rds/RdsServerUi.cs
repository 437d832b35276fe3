namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// One RDS server row, as the portal's server lists, add/edit pages and collection dialogs show it.
/// Written from its callers. ServerId and AzureServiceId are null when the server is not a managed
/// server or not in a cloud service; ItemId and RdsCollectionId are null while it is unassigned.
/// </summary>
public class RdsServerUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string FqdName { get; set; }
    public string Description { get; set; }
    public string Address { get; set; }
    public int? ItemId { get; set; }
    public string ItemName { get; set; }
    public int? RdsCollectionId { get; set; }
    public bool ConnectionEnabled { get; set; }
    public int? ServerId { get; set; }
    public int? AzureServiceId { get; set; }
    // Filled in by the collection's server list from the status request; not stored.
    public string Status { get; set; }
    public RdsServerStatusFailureKindUi? StatusFailureKind { get; set; }
    public string StatusFailureReason { get; set; }
}
