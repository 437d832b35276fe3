namespace TalleRex.Core.WebPortal.Client.Shared.Address;

/// <summary>
/// The fields that AddressEditor shows (a set of flags); the phone fields show only for an
/// AddressWithPhonesUi model. The names after ALL are the other names the page parts give these fields.
/// </summary>
[Flags]
public enum AddressFields
{
    None = 0,
    Address = 1,
    Address2 = 2,
    City = 4,
    Country = 8,
    State = 16,
    ZipCode = 32,
    PhoneNumber = 64,
    PhoneNumber2 = 128,
    SecondaryPhone = 256,
    Fax = 512,
    ALL = Address | Address2 | City | Country | State | ZipCode | PhoneNumber | PhoneNumber2 | SecondaryPhone | Fax,
    All = ALL,
    Full = ALL,
    Street = Address,
    Address1 = Address,
    Apt = Address2,
    Zip = ZipCode,
    PostalCode = ZipCode,
    Phone = PhoneNumber,
    Mobile = SecondaryPhone
}
