/*
 * Marker attribute for classes only, carrying no data or behavior.
 */
namespace Microsoft.Extensions.Validation.Embedded;

[AttributeUsage(AttributeTargets.Class)]
internal sealed class ValidatableTypeAttribute:Attribute
{
}
