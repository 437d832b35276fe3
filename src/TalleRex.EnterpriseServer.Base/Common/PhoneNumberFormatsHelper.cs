using PhoneNumbers;

namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// Phone number checks and the normalised (E.164) form in which phone numbers are stored, through libphonenumber.
/// </summary>
public static class PhoneNumberFormatsHelper
{
    /// <summary>
    /// A number in local form is read in the country given, or in the default country when none is given.
    /// Returns null when the input is not a possible phone number, so callers can keep what was typed.
    /// </summary>
    public static string FormatForStoring(string phone, string countryCode, string defaultCountry)
    {
        var region = string.IsNullOrWhiteSpace(countryCode) ? defaultCountry : countryCode;
        try
        {
            var phoneNumberUtil = PhoneNumberUtil.GetInstance();
            var phoneNumber = phoneNumberUtil.Parse(phone, region);
            return phoneNumberUtil.IsPossibleNumber(phoneNumber)
                ? phoneNumberUtil.Format(phoneNumber, PhoneNumberFormat.E164)
                : null;
        }
        catch (NumberParseException)
        {
            return null;
        }
    }

    /// <summary>
    /// Without a country only numbers in international form can be valid; with one, the number must be valid for it.
    /// </summary>
    public static bool IsValid(string phone, string countryCode)
    {
        try
        {
            var phoneNumberUtil = PhoneNumberUtil.GetInstance();
            var phoneNumber = phoneNumberUtil.Parse(phone, countryCode);
            return string.IsNullOrEmpty(countryCode)
                ? phoneNumberUtil.IsValidNumber(phoneNumber)
                : phoneNumberUtil.IsValidNumberForRegion(phoneNumber, countryCode);
        }
        catch (NumberParseException)
        {
            return false;
        }
    }
}
