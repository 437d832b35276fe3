namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

/// <summary>
/// A Microsoft 365 resource group an offer grants. ParentId names the group it is a sub-group of,
/// DependOfId the group it depends on; both are null when there is none. Written from its callers.
/// </summary>
public class O365ResourceGroupUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int? DependOfId { get; set; }
    public int? ParentId { get; set; }
}
