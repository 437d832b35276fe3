/*
 * E-mail validator that runs the base regular expression check and localizes its failure message.
 * Null or empty values pass, because the base check treats them as valid.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Validators.Attributes;

/// <summary>
/// Localizable e-mail attribute
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class LocEmailAttribute : RegularExpressionAttribute
{
    private ValidationContext _validationContext;

    /// <summary>
    /// The pattern requires a single @, a dotted domain and a final label of 2 to 15 letters.
    /// </summary>
    public LocEmailAttribute() : base("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$")
    {
    }

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        // Stored for FormatErrorMessage, which the base class calls on failure without passing the
        // context.
        _validationContext = validationContext;
        return base.IsValid(value, validationContext);
    }
    public override string FormatErrorMessage(string name)
    {
        // The message may use {0} for the localized member name and {1} for the pattern.
        return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                             _validationContext.LocalizeErrorMessage(GetType(), ErrorMessage),
                             _validationContext.LocalizeMemberName(name),
                             Pattern);
    }
}
