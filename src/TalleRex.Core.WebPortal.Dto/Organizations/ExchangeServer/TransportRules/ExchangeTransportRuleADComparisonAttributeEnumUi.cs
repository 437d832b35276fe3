namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// The members of the providers' ExchangeTransportRuleADComparisonAttributeEnum, in its order: the server's mappers cast the value across.
/// </summary>
public enum ExchangeTransportRuleADComparisonAttributeEnumUi
{
    DisplayName,
    FirstName,
    Initials,
    LastName,
    Office,
    PhoneNumber,
    OtherPhoneNumber,
    Email,
    Street,
    POBox,
    City,
    State,
    ZipCode,
    Country,
    UserLogonName,
    HomePhoneNumber,
    OtherHomePhoneNumber,
    PagerNumber,
    MobileNumber,
    FaxNumber,
    OtherFaxNumber,
    Notes,
    Title,
    Department,
    Company,
    Manager,
    CustomAttribute1,
    CustomAttribute2,
    CustomAttribute3,
    CustomAttribute4,
    CustomAttribute5,
    CustomAttribute6,
    CustomAttribute7,
    CustomAttribute8,
    CustomAttribute9,
    CustomAttribute10,
    CustomAttribute11,
    CustomAttribute12,
    CustomAttribute13,
    CustomAttribute14,
    CustomAttribute15
}
