using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Resources;

namespace TalleRex.Core.WebPortal.Validators.Attributes;

/// <summary>
/// On validations for Required, this localizes error messages.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class LocRequiredAttribute : RequiredAttribute
{
	/// <summary>
	/// Holds the context from the latest IsValid call so FormatErrorMessage can localize without
	/// receiving it as a parameter.
	/// </summary>
	private ValidationContext _validationContext;





	/// <summary>
	/// Store off validation context for future
	/// </summary>
	protected override ValidationResult IsValid(object value, ValidationContext validationContext)
	{
		// Assigned first, because base.IsValid calls FormatErrorMessage on failure and that call
		// depends on this field.
		_validationContext = validationContext;
		return base.IsValid(value, validationContext);
	}

	/// <summary>
	/// Localize the error message.
	/// </summary>
	public override string FormatErrorMessage(string name)
	{
		// Only placeholder {0}, the localized field name, is supplied.
		return string.Format(CultureInfo.CurrentCulture,
			_validationContext.LocalizeErrorMessage(this.GetType(), this.ErrorMessage),
			_validationContext.LocalizeMemberName(name));
	}

}
