namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// Postal address of a Microsoft 365 tenant (organization or billing profile); Region is the state.
/// </summary>
public class O365Address
{
    public string Type { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string AddressLine1 { get; set; }
    public string AddressLine2 { get; set; }
    public string City { get; set; }
    public string Region { get; set; }
    public string PostalCode { get; set; }
    public string Country { get; set; }
    public string PhoneNumber { get; set; }
}
