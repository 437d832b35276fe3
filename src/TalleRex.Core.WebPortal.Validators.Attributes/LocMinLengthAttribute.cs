/*
 * Runs the base MinLength check and localizes its failure message. IsValid stores the validation
 * context before delegating, so FormatErrorMessage, reached from the base check on failure, can
 * localize the message and the member name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Validators.Attributes;

/// <summary>
/// On validations for MinLength, this localizes error messages.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class LocMinLengthAttribute : MinLengthAttribute
{
	private ValidationContext _validationContext;

	public LocMinLengthAttribute(int length) : base(length)
	{
	}

	protected override ValidationResult IsValid(object value, ValidationContext validationContext)
	{
		_validationContext = validationContext;
		return base.IsValid(value, validationContext);
	}

	public override string FormatErrorMessage(string name)
	{
		// The localized message is the format string, with {0} as the localized member name and
		// {1} as Length, for example 3.
		return string.Format(CultureInfo.CurrentCulture, _validationContext.LocalizeErrorMessage(this.GetType(), this.ErrorMessage),
		_validationContext.LocalizeMemberName(name),
		Length);
	}

}
