/*
 * Turns archived audit-log rows into display text: localized source and task names with a
 * title-cased fallback, durations, per-entry information strings, CSV exports and indented JSON.
 * ParseExecutionLog reads an XML execution log into ExecutionLogArchiveRow entries. Those entries
 * then feed GetAuditLogRowInformation, FormatPlainTextExecutionLog (called only by FormatLogToCsv)
 * and the JSON builder. Every execution-log timestamp is shown as a duration from the owning row's
 * StartDate through GetDurationText. The class keeps no mutable state, and its one shared field is
 * the TextInfo used by the last fallback of ToTitleCase.
 */
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Xml;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog.Archive;

public static class AuditLogArchiveDataPresentationHelper
{
    /// <summary>
    /// Looks up the resource key AuditLogSource.&lt;sourceName&gt;. When no resource exists, the
    /// raw name is title-cased instead, so a missing translation still gives readable text.
    /// </summary>
    public static string GetLocalizedSourceName(this IStringLocalizer<AuditLogArchiveRow> loc, string sourceName)
    {
        var key = $"AuditLogSource.{sourceName}";
        var localized = loc[key];
        return !localized.ResourceNotFound ? localized.Value : ToTitleCase(sourceName);
    }

    /// <summary>
    /// The key combines source and task, e.g. source Backup with task Run gives
    /// AuditLogTask.Backup_Run, so the same task name can be translated differently per source; the
    /// fallback title-cases only the task name.
    /// </summary>
    public static string GetLocalizedTaskName(this IStringLocalizer<AuditLogArchiveRow> loc, string sourceName, string taskName)
    {
        var key = $"AuditLogTask.{sourceName}_{taskName}";
        var localized = loc[key];
        return !localized.ResourceNotFound ? localized.Value : ToTitleCase(taskName);
    }

    /// <summary>
    /// Picks one of three strategies in order: underscore-separated words, then splitting on
    /// capitalized words by regex, then culture title-casing of the lowercased text.
    /// </summary>
    private static string ToTitleCase(string name)
    {
        var parts = name.Split('_');
        // Underscore form: each non-empty part gets an uppercase first letter and a lowercase
        // rest, and parts are joined by spaces, e.g. user_login gives User Login; empty parts from
        // doubled underscores are skipped.
        if (parts.Length > 1)
        {
            var sb = new StringBuilder(name.Length);
            for (var i = 0; i < parts.Length; i++)
            {
                var part = parts[i];
                if (part.Length == 0)
                    continue;

                sb.Append(part.Length == 1 ? part.ToUpperInvariant() : char.ToUpperInvariant(part[0]) + part[1..].ToLowerInvariant());
                if (i < parts.Length - 1)
                    sb.Append(' ');
            }
            return sb.ToString();
        }

        // A match is an uppercase letter followed by at least one lowercase letter, digit or
        // hyphen, so a run of capitals such as XML never matches on its own.
        const string pattern = @"([A-Z][a-z0-9-]+)";
        var match = Regex.Match(name, pattern);
        if (match.Success)
        {
            var lastPos = 0;
            var sb = new StringBuilder();

            for (; match.Success; match = match.NextMatch())
            {
                var g = match.Groups[0];
                // Text before this match that no earlier match covered, e.g. the leading export in
                // exportData, is emitted with its first letter raised and a space after it.
                if (lastPos != g.Index && g.Index > lastPos)
                {
                    var substr = name.Substring(lastPos, g.Index - lastPos);
                    sb.Append(substr.Length == 1 ? substr.ToUpperInvariant() : char.ToUpperInvariant(substr[0]) + substr[1..]);
                    sb.Append(' ');
                }

                lastPos = g.Index + g.Length;

                sb.Append(g.Value);

                // A space follows a match only if text remains, so exportData yields Export Data
                // without a trailing space.
                if (lastPos < name.Length)
                    sb.Append(' ');
            }

            // Unmatched trailing text is kept as is: ImportXML matches only Import, so the result
            // is Import XML.
            if (lastPos < name.Length)
                sb.Append(name.Substring(lastPos));

            return sb.ToString();
        }

        // Reached when there is neither an underscore nor a capitalized word, e.g. SYNC is
        // lowercased to sync and returned as Sync.
        return TextInfo.ToTitleCase(name.ToLower());
    }

    /// <summary>
    /// Captured once, from the current culture of the thread that first initializes this class;
    /// later culture changes do not affect the ToTitleCase fallback.
    /// </summary>
    private static readonly TextInfo TextInfo = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo;

    /// <summary>
    /// Formats endDate minus startDate through DurationFormatter; an endDate earlier than startDate
    /// gives a negative TimeSpan.
    /// </summary>
    public static string GetDurationText(DateTime startDate, DateTime endDate)
        => String.Format(new DurationFormatter(), "{0}", endDate.Subtract(startDate));

    /// <summary>
    /// JSON-only shape: its property names must match the serialized names of AuditLogArchiveRow
    /// for values to carry over, and the read-only SeverityName and Duration are computed when the
    /// object is serialized.
    /// </summary>
    private class AuditLogArchiveRowExt
    {
        public string RecordId { get; set; } = string.Empty;
        public string SeverityName => Severity.ToString();
        public AuditLogSeverityUi Severity { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime FinishDate { get; set; }
        public string Duration => GetDurationText(StartDate, FinishDate);
        public string UsernameCustomerOrganization { get; set; } = string.Empty;
        public string SourceName { get; set; } = string.Empty;
        public string TaskName { get; set; } = string.Empty;
        public int? ItemId { get; set; }
        public string ItemName { get; set; }
        public int? UserId { get; set; }
        public string UserName { get; set; }
        public ExecutionLogArchiveRowExt[] ExecutionLogRows { get; set; } = [];
    }

    /// <summary>
    /// Adds the severity name and a Duration, which GetAuditLogRowExtUnsafeRelaxedJsonEscaping
    /// fills in after deserialization.
    /// </summary>
    private class ExecutionLogArchiveRowExt : ExecutionLogArchiveRow
    {
        public string SeverityName => Severity.ToString();
        public string Duration { get; set; } = string.Empty;
    }

    /// <summary>
    /// The stack trace is appended after one space only when it has non-whitespace content. If the
    /// information is empty, the result then starts with that space.
    /// </summary>
    public static string GetAuditLogRowInformationAndStackTrace(
        this IStringLocalizer<TaskActivityLocalization> locTaskActivity, ExecutionLogArchiveRow row)
    {
        string result = GetAuditLogRowInformation(locTaskActivity, row);
        if (!string.IsNullOrWhiteSpace(row.StackTrace))
            result += " " + row.StackTrace;

        return result;
    }

    /// <summary>
    /// Treats Information as a resource key; an empty or whitespace-only value gives an empty
    /// string.
    /// </summary>
    public static string GetAuditLogRowInformation(
        this IStringLocalizer<TaskActivityLocalization> locTaskActivity, ExecutionLogArchiveRow row)
    {
        if (string.IsNullOrWhiteSpace(row.Information))
            return string.Empty;

        string result;
        var localized = locTaskActivity[row.Information];
        if (!localized.ResourceNotFound)
        {
            result = localized.Value;
            // Positional placeholders are replaced by index, e.g. the resource text Copied {0} of
            // {1} with parameters 3 and 5 becomes Copied 3 of 5; placeholders without a matching
            // parameter stay in the text.
            for (int i = 0; i < row.Parameters.Length; i++)
                result = result.Replace($"{{{i}}}", row.Parameters[i].ToString());
        }
        else
        {
            // Unknown keys are shown verbatim, with no parameters substituted.
            result = row.Information;
        }

        return result;
    }

    /// <summary>
    /// Writes a header of localized column names, then one line per row. Every value is wrapped in
    /// quotes with embedded quotes doubled, so commas and line breaks stay inside one CSV field.
    /// </summary>
    public static string FormatLogToCsv(
        AuditLogArchiveRow[] log,
        IStringLocalizer<AuditLogCsvLocalization> locCsv,
        IStringLocalizer<AuditLogArchiveRow> locRow,
        IStringLocalizer<AuditLogSeverityUi> locSeverity,
        IStringLocalizer<TaskActivityLocalization> locTaskActivity)
    {
        var sb = new StringBuilder();
        sb.AppendLine($"{locCsv["Started"]},{locCsv["Finished"]},{locCsv["Severity"]},{locCsv["User-ID"]},{locCsv["Username"]},{locCsv["UsernameCustomerOrganization"]},{locCsv["Source"]},{locCsv["Task"]},{locCsv["Item-Name"]},{locCsv["Execution-Log"]}");
        foreach (var line in log)
        {
            // The G format follows the current culture, so the date text depends on the user's
            // locale.
            sb.Append($"\"{line.StartDate:G}\",");
            sb.Append($"\"{line.FinishDate:G}\",");
            sb.Append($"\"{locSeverity[$"{line.Severity}"]}\",");
            // A null UserId gives an empty quoted field.
            sb.Append($"\"{line.UserId}\",");
            sb.Append($"\"{line.UserName?.Replace("\"", "\"\"")}\",");
            sb.Append($"\"{line.UsernameCustomerOrganization?.Replace("\"", "\"\"")}\",");
            sb.Append($"\"{locRow.GetLocalizedSourceName(line.SourceName).Replace("\"", "\"\"")}\",");
            sb.Append($"\"{locRow.GetLocalizedTaskName(line.SourceName, line.TaskName).Replace("\"", "\"\"")}\",");
            sb.Append($"\"{(line.ItemName != null ? line.ItemName.Replace("\"", "\"\"") : string.Empty)}\",");
            // The last column holds the row's whole multi-line, tab-indented execution log, with
            // its quotes doubled like the other text fields.
            var textLog = FormatPlainTextExecutionLog(line, locSeverity, locTaskActivity);
            textLog = textLog.Replace("\"", "\"\"");
            sb.Append($"\"{textLog}\"");
            sb.AppendLine();
        }

        return sb.ToString();
    }

    /// <summary>
    /// Round-trips the row through JSON into AuditLogArchiveRowExt to gain the presentation
    /// members. It then fills each execution entry's Duration from the row's StartDate and writes
    /// indented JSON whose encoder leaves non-ASCII letters and HTML-sensitive characters
    /// unescaped.
    /// </summary>
    public static string GetAuditLogRowExtUnsafeRelaxedJsonEscaping(AuditLogArchiveRow log)
    {
        // uglify the AuditLogArchiveRow to extended the model
        var serialized = JsonSerializer.Serialize(log);
        var extLog = JsonSerializer.Deserialize<AuditLogArchiveRowExt>(serialized);
        // Deserialize gives null only for a JSON null. Nothing is filled in then, and the method
        // returns the text null.
        if (extLog is not null)
            // append presentation values to the data
            foreach (var exec in extLog.ExecutionLogRows)
                exec.Duration = GetDurationText(extLog.StartDate, exec.Date);

        // serialize to json string
        var jsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            WriteIndented = true
        };

        return JsonSerializer.Serialize(extLog, jsonOptions);
    }

    /// <summary>
    /// Expects records at /log/records/record. Empty input or text that is not well-formed XML
    /// gives an empty array.
    /// </summary>
    public static ExecutionLogArchiveRow[] ParseExecutionLog(string xmlLog)
    {
        if (string.IsNullOrWhiteSpace(xmlLog))
            return [];

        var xmlDocument = new XmlDocument();
        try
        {
            xmlDocument.LoadXml(xmlLog);
        }
        catch (Exception)
        {
            return [];
        }

        var recordRows = xmlDocument.SelectNodes("/log/records/record");
        if (recordRows is null)
            return [];

        var viewRows = new List<ExecutionLogArchiveRow>();
        foreach (XmlNode record in recordRows)
        {
            var viewRow = new ExecutionLogArchiveRow();

            var recorDateText = record.Attributes?["date"]?.Value;
            if (!string.IsNullOrWhiteSpace(recorDateText))
                viewRow.Date = DateTime.Parse(recorDateText, CultureInfo.InvariantCulture);

            var recordSeverity = record.Attributes?["severity"]?.Value;
            if (!string.IsNullOrWhiteSpace(recordSeverity))
            {
                // Severity may be numeric, e.g. 2, which is cast directly to the enum, or a name
                // matched case-insensitively. Anything else leaves the default severity.
                if (int.TryParse(recordSeverity, out var intValue))
                {
                    viewRow.Severity = (AuditLogSeverityUi)intValue;
                }
                else
                {
                    if (Enum.TryParse<AuditLogSeverityUi>(recordSeverity, true, out var enumValue))
                        viewRow.Severity = enumValue;
                }
            }

            // Values keep document order because GetAuditLogRowInformation maps value i to
            // placeholder {i}.
            var paramNodes = record.SelectNodes("textParameters/value");
            if (paramNodes is not null)
            {
                var parameters = new string[paramNodes.Count];
                for (int i = 0; i < paramNodes.Count; i++)
                    parameters[i] = paramNodes[i]?.InnerText ?? string.Empty;
                viewRow.Parameters = parameters;
            }

            var textNode = record.SelectSingleNode("text");
            // A record without a text element gets an empty Information, which both
            // GetAuditLogRowInformation and the plain-text output skip.
            viewRow.Information = textNode?.InnerText ?? string.Empty;

            var stackTraceNode = record.SelectSingleNode("stackTrace");
            viewRow.StackTrace += stackTraceNode?.InnerText;

            viewRows.Add(viewRow);
        }

        return viewRows.ToArray();
    }


    // Format the execution log nicely with tabs for identation plain text output must have
    private static string FormatPlainTextExecutionLog(
        AuditLogArchiveRow logRow, 
        IStringLocalizer<AuditLogSeverityUi> locSeverity, 
        IStringLocalizer<TaskActivityLocalization> locTaskActivity)
    {
        // Rows without execution entries give an empty CSV field.
        if (logRow.ExecutionLogRows.Length == 0)
            return string.Empty;

        var sb = new StringBuilder();
        foreach (var exec in logRow.ExecutionLogRows)
        {
            // Ident sets the tab depth of every line of the entry, e.g. Ident 2 prefixes each line
            // with two tabs, so nested entries read as an outline; a negative Ident makes Append
            // throw.
            sb.Append('\t', exec.Ident);
            sb.Append($"......................");
            sb.AppendLine();

            sb.Append('\t', exec.Ident);
            // Shows a duration from the parent row's StartDate, not a clock time.
            sb.Append($"Timestamp: {GetDurationText(logRow.StartDate, exec.Date)}");
            sb.AppendLine();

            sb.Append('\t', exec.Ident);
            sb.Append($"Severity: {locSeverity[exec.Severity.ToString()]}");
            sb.AppendLine();

            if (!string.IsNullOrEmpty(exec.Information))
            {
                sb.Append('\t', exec.Ident);
                sb.Append(locTaskActivity.GetAuditLogRowInformation(exec));
                sb.AppendLine();
            }

            if (!string.IsNullOrEmpty(exec.StackTrace))
            {
                sb.Append('\t', exec.Ident);
                sb.Append(exec.StackTrace);
                sb.AppendLine();
            }

            // Ends each entry with a line holding only the indentation tabs, which separates it
            // from the next entry.
            sb.Append('\t', exec.Ident);
            sb.AppendLine();
        }

        return sb.ToString();
    }
}
