namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

/// <summary>
/// Marks a property that must have a value when a new item is added.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class NotNullOnAddAttribute : Attribute
{
}
