/*
 * Property validator that rejects a string equal to any configured value, after trimming and
 * ignoring case, and reports a localized message. IsValid stores the context so that
 * FormatErrorMessage, which only receives a name, can localize both the message and the member
 * name. Non-string values, null included, pass.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Validators.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class LocDisallowedValuesAttribute : ValidationAttribute
{
    private readonly string[] _disallowedValues;
    private ValidationContext _validationContext;

    public LocDisallowedValuesAttribute(params string[] disallowedValues)
    {
        _disallowedValues = disallowedValues;
    }

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        // Must be set before FormatErrorMessage runs, because that override reads it.
        _validationContext = validationContext;

        if (value is string strValue)
        {
            // Example: with "none" disallowed, the input "  NONE " fails because it is trimmed and
            // then compared ordinally without regard to case.
            if (_disallowedValues.Any(disallowed =>
                                          string.Equals(disallowed, strValue.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                // The member is named only when the context supplies one.
                string[] memberNames = validationContext.MemberName == null ? null : [validationContext.MemberName];
                return new ValidationResult(FormatErrorMessage(validationContext.DisplayName), memberNames);
            }
        }
        return ValidationResult.Success;
    }

    public override string FormatErrorMessage(string name)
    {
        // The localized message may use {0} for the localized member name.
        return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                             _validationContext.LocalizeErrorMessage(GetType(), ErrorMessage),
                             _validationContext.LocalizeMemberName(name));
    }
}
