/*
 * Runs the base regular-expression check and localizes its failure message. FormatErrorMessage
 * reads the context stored by IsValid, so IsValid has to run first in the same validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Validators.Attributes;

/// <summary>
/// On validations for Regex, this localizes error messages.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class LocRegexAttribute : RegularExpressionAttribute
{
	private ValidationContext? _validationContext;

	public LocRegexAttribute(string pattern) : base(pattern)
	{
	}


	protected override ValidationResult IsValid(object value, ValidationContext validationContext)
	{
		_validationContext = validationContext;
		return base.IsValid(value, validationContext);
	}
	public override string FormatErrorMessage(string name)
	{
		// {0} receives the localized member name and {1} the raw Pattern.
		return string.Format(CultureInfo.CurrentCulture,
			_validationContext.LocalizeErrorMessage(this.GetType(), this.ErrorMessage),
			_validationContext.LocalizeMemberName(name), Pattern);
	}
}
