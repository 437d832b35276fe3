// Stands in for CloudNimble.BlazorEssentials.IndexedDb.IndexedDbObjectStore of the unserved package
// CloudNimble.BlazorEssentials.IndexedDb: an object store whose records are kept in memory as JSON,
// keyed by the record's KeyPath property.
using System.Text.Json;

namespace CloudNimble.BlazorEssentials.IndexedDb;

public class IndexedDbObjectStore
{
    private readonly object _lock = new();
    private readonly SortedDictionary<string, JsonElement> _records = new(StringComparer.Ordinal);
    private long _lastKey;

    public IndexedDbObjectStore(string name, string keyPath, bool autoIncrementKeys)
    {
        Name = name;
        KeyPath = keyPath;
        AutoIncrementKeys = autoIncrementKeys;
    }

    public string Name { get; }

    public string KeyPath { get; }

    public bool AutoIncrementKeys { get; }

    public List<IndexedDbIndex> Indexes { get; } = new();

    internal IReadOnlyList<KeyValuePair<string, JsonElement>> Records
    {
        get { lock (_lock) return _records.ToList(); }
    }

    /// <summary>
    /// Adds the record and returns its key; a key that is already there is rejected, as IndexedDB does.
    /// </summary>
    public Task<string> AddAsync<TRecord>(TRecord record)
    {
        var json = JsonSerializer.SerializeToElement(record);
        lock (_lock)
        {
            var key = json.TryGetProperty(KeyPath, out var k) && k.ValueKind != JsonValueKind.Null
                ? KeyText(k)
                : AutoIncrementKeys ? (++_lastKey).ToString() : throw new InvalidOperationException($"The record has no '{KeyPath}' key.");
            if (!_records.TryAdd(key, json))
                throw new InvalidOperationException($"A record with key '{key}' already exists in '{Name}'.");
            return Task.FromResult(key);
        }
    }

    public Task<TResult?> GetAsync<TKey, TResult>(TKey key)
    {
        lock (_lock)
        {
            return Task.FromResult(_records.TryGetValue(KeyText(key), out var json) ? json.Deserialize<TResult>() : default);
        }
    }

    /// <summary>
    /// The key itself when a record has it, else default.
    /// </summary>
    public Task<TResult?> GetKeyAsync<TKey, TResult>(TKey key)
    {
        lock (_lock)
        {
            var text = KeyText(key);
            return Task.FromResult(_records.ContainsKey(text) ? ConvertKey<TResult>(text) : default);
        }
    }

    public Task<List<TKey>> GetAllKeysAsync<TKey>()
    {
        lock (_lock)
        {
            return Task.FromResult(_records.Keys.Select(ConvertKey<TKey>).ToList());
        }
    }

    public Task DeleteAsync<TKey>(TKey key)
    {
        lock (_lock)
        {
            _records.Remove(KeyText(key));
        }
        return Task.CompletedTask;
    }

    public Task BatchDeleteAsync<TKey>(TKey[] keys)
    {
        lock (_lock)
        {
            foreach (var key in keys)
                _records.Remove(KeyText(key));
        }
        return Task.CompletedTask;
    }

    internal T? Read<T>(JsonElement record, string path) =>
        record.TryGetProperty(path, out var value) ? value.Deserialize<T>() : default;

    internal T ConvertKey<T>(string key) =>
        typeof(T) == typeof(string) || typeof(T) == typeof(object) ? (T)(object)key : (T)Convert.ChangeType(key, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));

    private static string KeyText<T>(T key) => key switch
    {
        JsonElement { ValueKind: JsonValueKind.String } e => e.GetString()!,
        JsonElement e => e.GetRawText(),
        _ => Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture) ?? "",
    };
}
