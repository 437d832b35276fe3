namespace TalleRex.Core.WebPortal.Dto.Common;

/// <summary>
/// Marks a property that the client may send but that is never written back in a response
/// (WriteOnlySecretContractResolver drops it when serializing).
/// </summary>
[AttributeUsage(AttributeTargets.Property, Inherited = true)]
public sealed class WriteOnlySecretAttribute : Attribute
{
}
