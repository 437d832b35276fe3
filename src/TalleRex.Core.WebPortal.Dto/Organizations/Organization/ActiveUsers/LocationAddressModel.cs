using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

/// <summary>
/// Written from its callers: the address and phone numbers of an organization user, as the server's
/// mapper fills them from the user (Address, Zip, BusinessPhone, DirectPhone, MobilePhone, ...) or
/// from the user's location.
/// </summary>
public class LocationAddressModel
{
    public string? Address1 { get; set; }
    /// <summary>The second address line (the address form shows it where asked to).</summary>
    public string? Address2 { get; set; }
    public string? City { get; set; }
    public string? State { get; set; }
    public string? PostalCode { get; set; }
    public CountryUi? Country { get; set; }

    /// <summary>The business phone.</summary>
    public string? PhoneNumber { get; set; }
    public string? ExtensionPhone { get; set; }

    /// <summary>The direct phone.</summary>
    public string? PhoneNumber2 { get; set; }
    public string? ExtensionPhone2 { get; set; }

    /// <summary>The mobile phone.</summary>
    public string? SecondaryPhone { get; set; }
    public string? Fax { get; set; }
}
