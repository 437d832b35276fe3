/*
 * Turns four kinds of source collections (dropdown items, Select2 items, key/value pairs and
 * key/label tuples) into lists of DropdownSelectorItem. Each method maps one source element to one
 * item and returns the result as a list.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

public static class DropdownSelectorItemExtensions
{
    /// <summary>
    /// A null source gives an empty list instead of throwing; the Disabled flag carries over.
    /// </summary>
    public static IReadOnlyList<DropdownSelectorItem<TValue>> ToDropdownSelectorItems<TValue>(this IEnumerable<DropdownItem<TValue>> items) =>
        items?.Select(item => new DropdownSelectorItem<TValue>(item.Key, item.Label, item.Disabled)).ToList() ?? [];

    /// <summary>
    /// The key comes from item.Cast&lt;TValue&gt;() and the label from Text.
    /// </summary>
    public static IReadOnlyList<DropdownSelectorItem<TValue>> ToDropdownSelectorItems<TValue>(this IEnumerable<Select2Item> items) =>
        items?.Select(item => new DropdownSelectorItem<TValue>(item.Cast<TValue>(), item.Text, item.Disabled)).ToList() ?? [];

    /// <summary>
    /// A null value becomes an empty label; this overload and the tuple overload call Select on the
    /// source without a null check.
    /// </summary>
    public static IReadOnlyList<DropdownSelectorItem<TKey>> ToDropdownSelectorItems<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> items) =>
        items.Select(x => new DropdownSelectorItem<TKey>(x.Key, x.Value?.ToString() ?? string.Empty)).ToList();

    public static IReadOnlyList<DropdownSelectorItem<TKey>> ToDropdownSelectorItems<TKey>(this IEnumerable<(TKey, string)> items) =>
        items.Select(x => new DropdownSelectorItem<TKey>(x.Item1, x.Item2)).ToList();
}
