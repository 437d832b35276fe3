/*
 * Runs the base Range check over an int range and localizes its failure message, using the
 * validation context that IsValid stores before delegating to the base check.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Validators.Attributes;

/// <summary>
/// On validations for Range, this localizes error messages.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class LocRangeAttribute : RangeAttribute
{
	private ValidationContext _validationContext;

	public LocRangeAttribute(int minimumLength, int maximumLength) : base(minimumLength, maximumLength)
	{
	}


	protected override ValidationResult IsValid(object value, ValidationContext validationContext)
	{
		_validationContext = validationContext;
		return base.IsValid(value, validationContext);
	}
	public override string FormatErrorMessage(string name)
	{
		base.FormatErrorMessage(name);
		// The localized message is the format string: {0} is the localized member name, {1} is
		// Minimum and {2} is Maximum, for example 1 and 10 for LocRange(1, 10).
		return string.Format(CultureInfo.CurrentCulture,
			_validationContext.LocalizeErrorMessage(this.GetType(), this.ErrorMessage),
			_validationContext.LocalizeMemberName(name),
			Minimum, Maximum);
	}

}
