namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

/// <summary>
/// A GDAP relationship between the partner and a customer tenant, as Microsoft Graph returns it
/// (Status is the Graph status text, e.g. "active"; Duration a number of days).
/// </summary>
public class DelegatedAdminRelationship
{
    public string Id { get; set; }
    public GdapCustomer Customer { get; set; }
    public AccessDetails AccessDetails { get; set; }
    public DateTime? ActivatedDateTime { get; set; }
    public DateTime? CreatedDateTime { get; set; }
    public DateTime? EndDateTime { get; set; }
    public DateTime? LastModifiedDateTime { get; set; }
    public string DisplayName { get; set; }
    public string Duration { get; set; }
    public string Status { get; set; }
    public string DataEtag { get; set; }
    public bool? ComplianceStatus { get; set; }
}
