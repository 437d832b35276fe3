/*
 * Directory attributes a transport rule compares, numbered 0 to 40, with DisplayName as the
 * default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleAdComparisonAttribute
{
    DisplayName = 0,
    FirstName = 1,
    Initials = 2,
    LastName = 3,
    Office = 4,
    PhoneNumber = 5,
    /// <summary>
    /// The phone fields are spread out: PhoneNumber is 5, OtherPhoneNumber 6, HomePhoneNumber 15
    /// and MobileNumber 18.
    /// </summary>
    OtherPhoneNumber = 6,
    Email = 7,
    Street = 8,
    PoBox = 9,
    City = 10,
    State = 11,
    ZipCode = 12,
    Country = 13,
    UserLogonName = 14,
    HomePhoneNumber = 15,
    OtherHomePhoneNumber = 16,
    PagerNumber = 17,
    MobileNumber = 18,
    FaxNumber = 19,
    OtherFaxNumber = 20,
    Notes = 21,
    Title = 22,
    Department = 23,
    Company = 24,
    Manager = 25,
    /// <summary>
    /// CustomAttributeN has the value N + 25, so CustomAttribute1 is 26 and CustomAttribute15 is
    /// 40.
    /// </summary>
    CustomAttribute1 = 26,
    CustomAttribute2 = 27,
    CustomAttribute3 = 28,
    CustomAttribute4 = 29,
    CustomAttribute5 = 30,
    CustomAttribute6 = 31,
    CustomAttribute7 = 32,
    CustomAttribute8 = 33,
    CustomAttribute9 = 34,
    CustomAttribute10 = 35,
    CustomAttribute11 = 36,
    CustomAttribute12 = 37,
    CustomAttribute13 = 38,
    CustomAttribute14 = 39,
    CustomAttribute15 = 40
}
