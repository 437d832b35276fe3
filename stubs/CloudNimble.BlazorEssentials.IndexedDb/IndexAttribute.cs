// Stands in for CloudNimble.BlazorEssentials.IndexedDb.IndexAttribute of the unserved package
// CloudNimble.BlazorEssentials.IndexedDb: an index of an object store over one JSON property.
namespace CloudNimble.BlazorEssentials.IndexedDb;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public class IndexAttribute : Attribute
{
    public string Name { get; set; } = "";

    public string? Path { get; set; }
}
