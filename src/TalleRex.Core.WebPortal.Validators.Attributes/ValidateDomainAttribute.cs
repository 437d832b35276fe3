/*
 * Matches a property against a domain-name pattern, either the default one or one that is given,
 * and localizes the failure text through the context that IsValid stores.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Validators.Attributes;
[AttributeUsage(AttributeTargets.Property)]
public class ValidateDomainAttribute : RegularExpressionAttribute
{
	/// <summary>
	/// The whole value is 4 to 253 characters. Each label has 1 to 63 letters, digits or hyphens,
	/// does not start or end with a hyphen, and is followed by a dot. The last label has 2 to 63
	/// letters. "mail.example.org" matches, and "-a.com" does not.
	/// </summary>
	private const string VAL_REGEX = "(?=^.{4,253}$)(^((?!-)[a-zA-Z0-9-]{1,63}(?<!-)\\.)+[a-zA-Z]{2,63}$)";

	private ValidationContext _validationContext;

	public ValidateDomainAttribute() : base(VAL_REGEX)
	{
	}

	public ValidateDomainAttribute(string regexPattern) : base(regexPattern)
	{
	}


	protected override ValidationResult IsValid(object value, ValidationContext validationContext)
	{
		_validationContext = validationContext;
		return base.IsValid(value, validationContext);
	}
	public override string FormatErrorMessage(string name)
	{
		return string.Format(CultureInfo.CurrentCulture,
			_validationContext.LocalizeErrorMessage(this.GetType(), this.ErrorMessage),
			_validationContext.LocalizeMemberName(name), Pattern);
	}
}
