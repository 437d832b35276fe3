// Stands in for CloudNimble.BlazorEssentials.IndexedDb.KeyRange of the unserved package
// CloudNimble.BlazorEssentials.IndexedDb: bounds for an index query (IDBKeyRange); a missing bound
// is open-ended, and a bound is included unless its *Open flag is set.
namespace CloudNimble.BlazorEssentials.IndexedDb;

public class KeyRange<T>
{
    public T? Lower { get; set; }

    public T? Upper { get; set; }

    public bool LowerOpen { get; set; }

    public bool UpperOpen { get; set; }

    public bool Includes(T value)
    {
        var comparer = Comparer<T>.Default;
        if (Lower is not null)
        {
            var c = comparer.Compare(value, Lower);
            if (c < 0 || (c == 0 && LowerOpen))
                return false;
        }

        if (Upper is not null)
        {
            var c = comparer.Compare(value, Upper);
            if (c > 0 || (c == 0 && UpperOpen))
                return false;
        }

        return true;
    }
}
