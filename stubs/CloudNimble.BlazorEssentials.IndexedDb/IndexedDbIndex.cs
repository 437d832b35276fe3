// Stands in for CloudNimble.BlazorEssentials.IndexedDb.IndexedDbIndex of the unserved package
// CloudNimble.BlazorEssentials.IndexedDb: one index of an object store.
namespace CloudNimble.BlazorEssentials.IndexedDb;

public class IndexedDbIndex(IndexedDbObjectStore store, string name, string path)
{
    public string Name { get; } = name;

    public string Path { get; } = path;

    /// <summary>
    /// Primary keys of the records whose indexed value lies in the range, in index order.
    /// </summary>
    public Task<List<TKey>> GetAllKeysAsync<TIndexKey, TKey>(KeyRange<TIndexKey>? range = null)
    {
        var keys = store.Records
            .Select(r => (Value: store.Read<TIndexKey>(r.Value, Path), Key: r.Key))
            .Where(r => r.Value is not null && (range is null || range.Includes(r.Value)))
            .OrderBy(r => r.Value)
            .Select(r => store.ConvertKey<TKey>(r.Key))
            .ToList();
        return Task.FromResult(keys);
    }
}
