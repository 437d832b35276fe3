/*
 * Models for remote AD users: an edit model with profile and business contact fields, where
 * display, first and last names carry LocRequired, and a list row that ties a user to a device and
 * a mapped account.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd;

public class RemoteAdUserEditModelUi
{
    public int AccountId { get; set; }

    [LocRequired]
    public string DisplayName { get; set; }

    [LocRequired]
    public string FirstName { get; set; }

    /// <summary>
    /// Initials and every field below it have no LocRequired attribute, so they may be left empty.
    /// </summary>
    public string Initials { get; set; }

    [LocRequired]
    public string LastName { get; set; }

    public string JobTitle { get; set; }

    public string Department { get; set; }

    // Business
    public string Office { get; set; }

    public string BusinessPhone { get; set; }

    public string Fax { get; set; }

    public string Address { get; set; }

    public string City { get; set; }

    public string State { get; set; }

    public string Zip { get; set; }

    public string CountryCode { get; set; }
}

public class RemoteAdUserUi
{
    public int Id { get; set; }

    public int DeviceId { get; set; }

    public string DisplayName { get; set; }

    public string UserPrincipalName { get; set; }

    public string MappedAccount { get; set; }

    /// <summary>
    /// A non-nullable int, so a row with no mapped account still carries a number, 0 by default,
    /// next to the MappedAccount text.
    /// </summary>
    public int MappedAccountId { get; set; }

    /// <summary>
    /// Typed as int rather than bool, and this class does not limit it to 0 or 1.
    /// </summary>
    public int IsImported { get; set; }

    public string Info { get; set; }
}
