/*
 * Licensee contact details plus license data: created and optional expiration dates, a template
 * string and two arrays of DataSetQuotaGroupUi quota groups. LocRequired marks most contact
 * fields, Email also carries LocEmail, and Website also carries LocRegex.
 */
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Validators.Attributes;
namespace TalleRex.Core.WebPortal.Dto.Shared;
public class LicenseFileUi
{
    public int Id { get; set; }

    [LocRequired]
    public string Name { get; set; }

    [LocRequired, LocEmail]
    public string Email { get; set; }

    [LocRequired]
    public string Address { get; set; }

    [LocRequired]
    public CountryUi Country { get; set; }

    [LocRequired]
    public string City { get; set; }

    [LocRequired]
    public string State { get; set; }

    [LocRequired]
    public string Phone { get; set; }

    /// <summary>
    /// Fax is the only contact field without LocRequired.
    /// </summary>
    public string Fax { get; set; }

    [LocRequired]
    public string CompanyName { get; set; }

    /// <summary>
    /// The pattern matches text that has a dot between non-empty parts, such as "a.b". Its whole
    /// group is optional, so the pattern by itself also matches an empty string.
    /// </summary>
    [LocRequired, LocRegex(@"(.+\..+)?")]
    public string Website { get; set; }

    public DateTime CreatedDate { get; set; }

    public DateTime? ExpirationDate { get; set; }

    public string LicenseTemplate { get; set; }

    public DataSetQuotaGroupUi[] Quotas { get; set; }
    public DataSetQuotaGroupUi[] AccountManagementQuotas { get; set; }
}
