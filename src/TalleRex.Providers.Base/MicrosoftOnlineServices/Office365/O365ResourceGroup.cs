namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A Microsoft 365 resource group an offer grants. ParentId names the group it is a sub-group of,
/// DependOfId the group it depends on; both are null when there is none.
/// </summary>
public class O365ResourceGroup
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int? DependOfId { get; set; }
    public int? ParentId { get; set; }
}
