/*
 * Runs the base StringLength check and localizes its failure message from the context that IsValid
 * stores before delegating.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Validators.Attributes;

/// <summary>
/// On validations for StringLength, this localizes error messages.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class LocStringLengthAttribute : StringLengthAttribute
{
	private ValidationContext _validationContext;


	public LocStringLengthAttribute(int maximumLength) : base(maximumLength)
	{
	}

	protected override ValidationResult IsValid(object value, ValidationContext validationContext)
	{
		_validationContext = validationContext;
		return base.IsValid(value, validationContext);
	}

	public override string FormatErrorMessage(string name)
	{
		bool hasMin = this.MinimumLength != 0;

		// When ErrorMessage is null, the lookup key depends on MinimumLength: with MinimumLength 2
		// it is "RangeErrorMessage", and with 0 it is "ErrorMessage". Only the localized member
		// name is passed, as {0}.
		return string.Format(CultureInfo.CurrentCulture,
			_validationContext.LocalizeErrorMessage(this.GetType(), this.ErrorMessage ?? (hasMin ? "RangeErrorMessage" : "ErrorMessage")),
			_validationContext.LocalizeMemberName(name));
	}

}
