namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

/// <summary>
/// Converts key/label pairs into dropdown items, keeping the pair order.
/// </summary>
public static class DropdownItemExtensions
{
    /// <summary>
    /// Convert to <see cref="DropdownItem{TKey}"/> from KeyValuePair<TKey, string>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source">source KeyValuePair</param>
    public static DropdownItem<T> ToDropDownItems<T>(this KeyValuePair<T, string> source)
    {
        return new DropdownItem<T>(source.Key, source.Value);
    }
    /// <summary>
    /// Convert to <see cref="DropdownItem{TKey}"/> array from IEnumerable<KeyValuePair<T, string>>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source">source IEnumerable<KeyValuePair<T, string>></param>
    public static DropdownItem<T>[]? ToDropDownItems<T>(this IEnumerable<KeyValuePair<T, string>>? source)
    {
        // A null source yields null rather than an empty array, so callers must handle both.
        return source?.Select(i => i.ToDropDownItems()).ToArray();
    }
}
