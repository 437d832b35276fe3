namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// The user's settings that a create or update request of the automation integration may carry (as the users pages
/// name them; the ids are those of the automation lookups); a value left out is left as it is.
/// </summary>
public class ActiveUserRequestFields
{
    public int OrganizationId { get; set; }
    public string DisplayName { get; set; }
    public string FirstName { get; set; }
    public string Initials { get; set; }
    public string LastName { get; set; }
    public string AlternateEmail { get; set; }
    public string ExternalEmail { get; set; }
    public string BusinessPhone { get; set; }
    public string Extension1 { get; set; }
    public string DirectPhone { get; set; }
    public string Extension2 { get; set; }
    public string MobilePhone { get; set; }
    public string HomePhone { get; set; }
    public string FaxPhone { get; set; }
    public string Pager { get; set; }
    public string WebPage { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public int? CountryId { get; set; }
    public string JobTitle { get; set; }
    public string Department { get; set; }
    public string Company { get; set; }
    public string Office { get; set; }
    public int? ManagerAccountId { get; set; }
    public int? OrganizationLocationId { get; set; }
    public int? LevelId { get; set; }
    public int? DeviceProfileOverride { get; set; }
    public DateTime? BirthDate { get; set; }
    public DateTime? HireDate { get; set; }
}
