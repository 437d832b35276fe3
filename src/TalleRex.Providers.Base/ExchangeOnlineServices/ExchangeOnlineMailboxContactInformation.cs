namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The contact details of a mailbox's user (Get-User / Set-User): address, phones, office, web
/// page and notes. Country is CountryOrRegion, State is StateOrProvince, Street is StreetAddress
/// and WorkPhone is Phone there.
/// </summary>
public class ExchangeOnlineMailboxContactInformation
{
    public string Street { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string PostalCode { get; set; }
    public string Country { get; set; }
    public string Office { get; set; }
    public string WorkPhone { get; set; }
    public string HomePhone { get; set; }
    public string MobilePhone { get; set; }
    public string Fax { get; set; }
    public string WebPage { get; set; }
    public string Notes { get; set; }
}
