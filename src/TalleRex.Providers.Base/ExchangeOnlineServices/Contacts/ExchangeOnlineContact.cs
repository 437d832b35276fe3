using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Enums;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

public class ExchangeOnlineContact : ExchangeOnlineAccount
{
    public string City { get; set; }
    public string Company { get; set; }
    public string CountryOrRegion { get; set; }
    public string Department { get; set; }
    public string Fax { get; set; }
    public string FirstName { get; set; }
    public bool HiddenFromAddressLists { get; set; }
    public string HomePhone { get; set; }
    public string Initials { get; set; }
    public string LastName { get; set; }
    public ExchangeOnlineAccount Manager { get; set; }
    public string MobilePhone { get; set; }
    public string Notes { get; set; }
    public string Office { get; set; }
    public string Pager { get; set; }
    public string Phone { get; set; }
    public string PostalCode { get; set; }
    public string StateOrProvince { get; set; }
    public string StreetAddress { get; set; }
    public string Title { get; set; }
    public UseMapiRichTextFormats UseMapiRichTextFormat { get; set; }
    public string WebPage { get; set; }
}
