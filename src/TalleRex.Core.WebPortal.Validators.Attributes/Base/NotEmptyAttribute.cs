using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Validators.Attributes.Base;

/// <summary>
/// Fails for null, for a string that is empty or only white space, and for an empty collection.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class NotEmptyAttribute : ValidationAttribute
{
	public override bool IsValid(object value)
	{
		return value switch
		{
			null => false,
			string text => !string.IsNullOrWhiteSpace(text),
			IEnumerable items => items.GetEnumerator().MoveNext(),
			_ => true
		};
	}
}
