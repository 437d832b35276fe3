using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// An activity log alert template: its shared template part and the activity-log conditions it
/// matches. Level and Status hold several names separated by ';'.
/// </summary>
public class ActivityLogAlertTemplate
{
    public int Id { get; set; }
    public AlertTemplate AlertTemplate { get; set; }
    public string Category { get; set; }
    public string Level { get; set; }
    public string Status { get; set; }
    public string OperationName { get; set; }
    public string Caller { get; set; }
    public string EventSource { get; set; }
    public string ResourcePovider { get; set; }
    public SavedSearchObject SavedSearchEntity { get; set; }

    /// <summary>
    /// Azure's category text in the spelling of <see cref="AlertCategory"/> (compared ignoring
    /// case); text that names no category is kept as it is.
    /// </summary>
    public static string NormalizeCategory(string category)
    {
        return Enum.TryParse(category, true, out AlertCategory known) && Enum.IsDefined(known) ? known.ToString() : category;
    }

    /// <summary>Statuses in the stored ';'-separated form.</summary>
    public static string JoinStatuses(IEnumerable<string> statuses) => Join(statuses);

    /// <summary>Levels in the stored ';'-separated form.</summary>
    public static string JoinLevels(IEnumerable<string> levels) => Join(levels);

    private static string Join(IEnumerable<string> values)
    {
        return string.Join(";", (values ?? Enumerable.Empty<string>()).Where(v => !string.IsNullOrEmpty(v)));
    }
}
