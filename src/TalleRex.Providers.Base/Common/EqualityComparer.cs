namespace TalleRex.Providers.Base.Common
{
    /// <summary>
    /// Compares items by one key taken from each (e.g. Distinct by user principal name); the key's
    /// own equality decides, and a null item has the key of default.
    /// </summary>
    public class EqualityComparer<T, TKey> : IEqualityComparer<T>
    {
        private readonly Func<T, TKey> _keySelector;

        public EqualityComparer(Func<T, TKey> keySelector)
        {
            _keySelector = keySelector;
        }

        public bool Equals(T? x, T? y) => EqualityComparer<TKey>.Default.Equals(KeyOf(x), KeyOf(y));

        public int GetHashCode(T obj) => KeyOf(obj) is { } key ? key.GetHashCode() : 0;

        private TKey? KeyOf(T? item) => item is null ? default : _keySelector(item);
    }
}
