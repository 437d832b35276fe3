/*
 * Property-only attribute that holds a column name fixed at construction and read back through
 * Name.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager;

[AttributeUsage(AttributeTargets.Property)]
public sealed class FilterColumnNameAttribute : Attribute
{
    public string Name { get; }
    
    public FilterColumnNameAttribute(string name)
    {
        Name = name;
    }
}
