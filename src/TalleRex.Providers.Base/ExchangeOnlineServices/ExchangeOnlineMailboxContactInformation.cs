namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxContactInformation
{
    public string City { get; set; }
    public string Country { get; set; }
    public string Fax { get; set; }
    public string HomePhone { get; set; }
    public string MobilePhone { get; set; }
    public string Notes { get; set; }
    public string Office { get; set; }
    public string PostalCode { get; set; }
    public string State { get; set; }
    public string Street { get; set; }
    public string WebPage { get; set; }
    public string WorkPhone { get; set; }
}
