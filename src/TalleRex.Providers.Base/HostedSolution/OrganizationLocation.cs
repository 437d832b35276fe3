namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// An office location of a hosted organization: address, phone numbers and the manager in charge.
/// </summary>
public class OrganizationLocation
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public string ItemName { get; set; }
    public string LocationName { get; set; }
    public string LocationId { get; set; }
    public string LocationCode { get; set; }
    public string WebsiteUrl { get; set; }
    public string Address { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Country { get; set; }
    public string PhoneNumber { get; set; }
    public string PhoneNumber2 { get; set; }
    public string SecondaryPhone { get; set; }
    public string Fax { get; set; }
    public int ManagerAccountId { get; set; }
    public bool ExcludeFromManagerRequirement { get; set; }
    public bool UpdateAddressOfAllAssociatedLocationUsers { get; set; }
}
