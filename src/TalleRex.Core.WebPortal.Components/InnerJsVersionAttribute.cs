namespace TalleRex.Core.WebPortal.Components;

/// <summary>
/// Wrapper script class for inner workings of other scripts with version parameter.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class InnerJsVersionAttribute(string version) : Attribute
{
    public string Version { get; } = version;
}
