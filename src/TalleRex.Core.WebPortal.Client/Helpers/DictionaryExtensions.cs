/*
 * Converts a dictionary's key-value pairs into dropdown items, optionally after a fixed first item
 * such as a placeholder; both public overloads seed a list and pass it to a private helper that
 * appends the pairs.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class DictionaryExtensions
{
    public static List<DropdownItem<T>> GetDropdownItems<T>(this Dictionary<T, string> dictionary, T firstKey,
        string firstValue)
    {
        var result = new List<DropdownItem<T>> { new(firstKey, firstValue) };
        return GetDropdownItems(dictionary, result);
    }

    public static List<DropdownItem<T>> GetDropdownItems<T>(this Dictionary<T, string> dictionary)
    {
        List<DropdownItem<T>> result = [];
        return GetDropdownItems(dictionary, result);
    }

    private static List<DropdownItem<T>> GetDropdownItems<T>(this Dictionary<T, string> dictionary,
        List<DropdownItem<T>> result)
    {
        // A null or empty dictionary returns only the seeded list, which is either empty or holds
        // the single leading item.
        if (dictionary is not null && dictionary.Any())
            result.AddRange(dictionary.Select(x => new DropdownItem<T>(x.Key, x.Value)));
        return result;
    }
}
