// Stands in for CloudNimble.BlazorEssentials.IndexedDb.IndexedDbDatabase of the unserved package
// CloudNimble.BlazorEssentials.IndexedDb. A subclass declares its object stores as
// IndexedDbObjectStore properties marked [ObjectStore] (and [Index]); this stand-in keeps the
// records in memory for the life of the database object instead of in the browser's IndexedDB.
using System.Reflection;
using Microsoft.JSInterop;

namespace CloudNimble.BlazorEssentials.IndexedDb;

public class IndexedDbDatabase
{
    public IndexedDbDatabase(IJSRuntime jsRuntime)
    {
        JSRuntime = jsRuntime;

        foreach (var property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            if (property.PropertyType != typeof(IndexedDbObjectStore) || !property.CanWrite)
                continue;

            var store = property.GetCustomAttribute<ObjectStoreAttribute>();
            var objectStore = new IndexedDbObjectStore(store?.Name ?? property.Name, store?.KeyPath ?? "id", store?.AutoIncrementKeys ?? false);
            foreach (var index in property.GetCustomAttributes<IndexAttribute>())
                objectStore.Indexes.Add(new IndexedDbIndex(objectStore, index.Name, index.Path ?? index.Name));
            property.SetValue(this, objectStore);
        }
    }

    protected IJSRuntime JSRuntime { get; }

    public string Name { get; set; } = "";

    public int Version { get; set; } = 1;
}
