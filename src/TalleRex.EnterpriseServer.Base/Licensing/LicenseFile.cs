namespace TalleRex.EnterpriseServer.Base.Licensing;

/// <summary>
/// A licence of the system: the licensee's details sent with a licence request, the template, the
/// dates and the quotas that it grants.
/// </summary>
public class LicenseFile
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string Address { get; set; }
    public string Country { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Phone { get; set; }
    public string Fax { get; set; }
    public string CompanyName { get; set; }
    public string Website { get; set; }
    public global::System.DateTime CreatedDate { get; set; }
    public global::System.DateTime? ExpirationDate { get; set; }
    public string LicenseTemplate { get; set; }
    public LicenseFileQuota[]? Quotas { get; set; }
}
