/*
 * Reads and edits per-action marks held as "key=value" strings in a caller's list, where the key
 * is the text before the first '=', trimmed and matched ignoring case. Mark adds or overwrites,
 * SetTestValue only overwrites, Clear removes every match, and IsMarked and GetTestValue read the
 * first match.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
public static class SchedulingActionMark
{
    /// <summary>
    /// Yields the first matching index or -1, also for a null list, so reads and updates see only
    /// the first duplicate.
    /// </summary>
    private static int FindIndex(IList<string> entries, string action)
    {
        if (entries is null) return -1;
        for (var i = 0; i < entries.Count; i++)
        {
            if (string.Equals(GetKey(entries[i]), action, StringComparison.OrdinalIgnoreCase)) return i;
        }
        return -1;
    }
    public const char ValueSeparator = '=';

    public static string GetKey(string entry)
    {
        var eqIndex = entry?.IndexOf(ValueSeparator) ?? -1;
        // An entry with no '=' is all key, a null entry gives an empty key, and " Run = true"
        // gives "Run".
        var key = eqIndex < 0 ? entry : entry![..eqIndex];
        return key?.Trim() ?? string.Empty;
    }

    public static bool IsMarked(IEnumerable<string> entries, string action)
    {
        var list = entries as IList<string> ?? entries?.ToList();
        return FindIndex(list, action) >= 0;
    }

    /// <summary>Returns the declared Test for Confirm mode, or the production value when unmarked.</summary>
    public static bool GetTestValue(IEnumerable<string>? entries, string action, bool productionValue)
    {
        var list = entries as IList<string> ?? entries?.ToList();
        var idx = FindIndex(list, action);
        if (idx < 0) return productionValue;

        var eqIndex = list[idx].IndexOf(ValueSeparator);
        if (eqIndex < 0) return productionValue;

        // Parses the trimmed text after the first '='; bool.TryParse ignores case, so "Run= True"
        // gives true, while "Run=yes" or a bare "Run" gives productionValue.
        return bool.TryParse(list[idx][(eqIndex + 1)..].Trim(), out var tag) ? tag : productionValue;
    }

    public static string Format(string action, bool testValue)
        => action + ValueSeparator + (testValue ? "true" : "false");

    public static void Mark(IList<string> entries, string action, bool testValue)
    {
        var idx = FindIndex(entries, action);
        if (idx >= 0) entries[idx] = Format(action, testValue);
        else entries.Add(Format(action, testValue));
    }

    /// <summary>Updates the Test declared for Confirm mode. No-op when the action is unmarked.</summary>
    public static void SetTestValue(IList<string> entries, string action, bool testValue)
    {
        var idx = FindIndex(entries, action);
        if (idx >= 0) entries[idx] = Format(action, testValue);
    }

    public static void Clear(IList<string> entries, string action)
    {
        // Runs backwards so RemoveAt never shifts entries not yet checked.
        for (var i = entries.Count - 1; i >= 0; i--)
        {
            if (string.Equals(GetKey(entries[i]), action, StringComparison.OrdinalIgnoreCase))
                entries.RemoveAt(i);
        }
    }
}
