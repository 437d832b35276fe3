namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

/// <summary>
/// An online mail contact: the account fields plus the contact's name, organisation, phones and address.
/// </summary>
public class EOContact : EOAccount
{
    public MapiRichTextFormat MapiRichTextFormat { get; set; }
    public bool HideAddressBook { get; set; }
    public string FirstName { get; set; }
    public string MiddleInitials { get; set; }
    public string LastName { get; set; }
    public string Notes { get; set; }
    public string JobTitle { get; set; }
    public string Company { get; set; }
    public string Department { get; set; }
    public string Office { get; set; }
    public EOAccount Manager { get; set; }
    public string BusinessPhone { get; set; }
    public string Fax { get; set; }
    public string HomePhone { get; set; }
    public string MobilePhone { get; set; }
    public string Pager { get; set; }
    public string WebPage { get; set; }
    public string StreetAddress { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string ZipCode { get; set; }
    public string Country { get; set; }
}
