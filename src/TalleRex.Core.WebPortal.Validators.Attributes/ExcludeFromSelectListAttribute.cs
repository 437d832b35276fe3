namespace TalleRex.Core.WebPortal.Validators.Attributes;

/// <summary>
/// Marks an enum member that is not offered in selection lists.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class ExcludeFromSelectListAttribute : Attribute
{
}
