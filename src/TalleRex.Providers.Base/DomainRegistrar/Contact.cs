namespace TalleRex.Providers.Base.DomainRegistrar;

/// <summary>A domain contact (registrant, administrative, technical or billing) with its mailing address.</summary>
public class Contact
{
    public string NameFirst { get; set; }
    public string NameMiddle { get; set; }
    public string NameLast { get; set; }
    public string Organization { get; set; }
    public string JobTitle { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Fax { get; set; }
    public string Address1 { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string PostalCode { get; set; }
    public string Country { get; set; }
}
