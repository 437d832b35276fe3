namespace TalleRex.Providers.Base.Common.Attributes;

/// <summary>
/// Names the property of a PowerShell output object that fills the marked property; a null name
/// means the same name as the marked property.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class PsObjectPropertyAttribute : Attribute
{
    public PsObjectPropertyAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
