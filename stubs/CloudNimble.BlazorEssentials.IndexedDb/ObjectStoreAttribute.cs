// Stands in for CloudNimble.BlazorEssentials.IndexedDb.ObjectStoreAttribute of the unserved package
// CloudNimble.BlazorEssentials.IndexedDb: names an object store and the JSON property that keys it.
namespace CloudNimble.BlazorEssentials.IndexedDb;

[AttributeUsage(AttributeTargets.Property)]
public class ObjectStoreAttribute : Attribute
{
    public string? Name { get; set; }

    public string? KeyPath { get; set; }

    public bool AutoIncrementKeys { get; set; }
}
