/*
 * Turns audit log rows into display text, a CSV export and an indented JSON export. Source and
 * task names are looked up in the localizer, and missing keys fall back to a title-cased form of
 * the raw name. ParseExecutionLog reads an XML execution log into ExecutionLogRow values. In the
 * CSV path, FormatLogToCsv walks the rows and calls FormatPlainTextExecutionLog, which uses
 * GetAuditLogRowInformation and GetDurationText for each record. The JSON path wraps a row in
 * AuditLogRowExt and ExecutionLogRowExt, which add computed SeverityName and Duration values
 * relative to the task start.
 */
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;

/// <summary>
/// Has no members; here it is only the type argument of the IStringLocalizer that supplies the CSV
/// header labels.
/// </summary>
public abstract class AuditLogCsvLocalization;

public static class AuditLogDataPresentationHelper
{
    public static string GetLocalizedSourceName(this IStringLocalizer<AuditLogRow> loc, string sourceName)
    {
        // For example, sourceName "Billing" looks up "AuditLogSource.Billing", and if that
        // resource is missing the title-cased raw name is returned.
        var key = $"AuditLogSource.{sourceName}";
        var localizedSourceName = loc[key];
        return !localizedSourceName.ResourceNotFound ? localizedSourceName.Value : ToTitleCase(sourceName);
    }

    public static string GetLocalizedTaskName(this IStringLocalizer<AuditLogRow> loc, string sourceName, string taskName)
    {
        // The key joins source and task with an underscore, so source "Billing" with task "Export"
        // looks up "AuditLogTask.Billing_Export".
        var key = $"AuditLogTask.{sourceName}_{taskName}";
        var localizedTaskName = loc[key];
        return !localizedTaskName.ResourceNotFound ? localizedTaskName.Value : ToTitleCase(taskName);
    }
    
    /// <summary>
    /// Tries three strategies in order: split on underscores, then split on capitalized words, then
    /// plain culture title-casing of the lower-cased name.
    /// </summary>
    private static string ToTitleCase(string name)
    {
        // Explicitly named Task Id may contain underscores - preferred to do not remove it.
        var withUnderlineCaptions = name.Split('_');

        // Example: "SEND_email__now" splits into "SEND", "email", "", "now". The empty part is
        // skipped together with its separator, giving "Send Email Now".
        if (withUnderlineCaptions.Length > 1)
        {
            var sb = new StringBuilder(name.Length);
            for (var i = 0; i < withUnderlineCaptions.Length; i++)
            {
                var part = withUnderlineCaptions[i];

                if (part.Length == 0)
                {
                    continue;
                }

                sb.Append(part.Length == 1
                    ? part.ToUpperInvariant()
                    : part.Substring(0, 1).ToUpperInvariant() + part.Substring(1).ToLowerInvariant());

                if (i < withUnderlineCaptions.Length - 1)
                {
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }

        // Each match is a capital letter followed by lowercase letters, digits or hyphens, so a
        // run of capitals such as "ID" never matches on its own.
        string pattern = @"([A-Z][a-z0-9-]+)";

        var matches = Regex.Match(name, pattern);

        if (matches.Success)
        {
            int lastMatchIndex = 0;
            StringBuilder sb = new StringBuilder();

            while (matches.Success)
            {
                var match = matches.Groups[0];

                // Text between matches gets only its first letter raised and is kept otherwise.
                // Trace for "getUserID": the only match is "User" at index 3, so "get" becomes
                // "Get", then "User" is added, and the unmatched tail "ID" is appended as is,
                // giving "Get User ID".
                if (lastMatchIndex != match.Index)
                {
                    if (match.Index > lastMatchIndex)
                    {
                        var subjectSubstring = name.Substring(lastMatchIndex, match.Index - lastMatchIndex);

                        sb.Append(
                            subjectSubstring.Length == 1
                                ? subjectSubstring.ToUpperInvariant()
                                : subjectSubstring.Substring(0, 1).ToUpperInvariant() + subjectSubstring.Substring(1)
                        );

                        sb.Append(" ");
                    }
                }

                lastMatchIndex = match.Index + match.Length;
                sb.Append(match.Value);

                if (lastMatchIndex < name.Length)
                {
                    sb.Append(" ");
                }

                matches = matches.NextMatch();
            }

            if (lastMatchIndex < name.Length)
            {
                sb.Append(name.Substring(lastMatchIndex));
            }

            return sb.ToString();
        }
        
        // Reached only when there are no underscores and no capitalized word, e.g. "export"
        // becomes "Export".
        return TextInfo.ToTitleCase(name.ToLower());
    }

    /// <summary>
    /// Maps each severity to a CSS text class. Any value outside the three named members throws,
    /// including integers cast in by ParseExecutionLog.
    /// </summary>
    public static string GetAuditLogSeverityTextClass(this AuditLogSeverityUi auditLogSeverityUi) => 
        auditLogSeverityUi switch
        {
            AuditLogSeverityUi.Information => 
                "text-info",
            AuditLogSeverityUi.Warning =>
                "text-warning",
            AuditLogSeverityUi.Error =>
                "text-danger",
            _ =>
                throw new ArgumentOutOfRangeException(nameof(auditLogSeverityUi), auditLogSeverityUi, null)
        };
    
    /// <summary>
    /// The elapsed time is end minus start, so it is negative when end precedes start. Its text
    /// comes from DurationFormatter, used as the format provider for the "{0}" argument.
    /// </summary>
    public static string GetDurationText(DateTimeOffset startDate, DateTimeOffset endDate) => 
        string.Format(new DurationFormatter(), "{0}", endDate.Subtract(startDate));
    
    public static string GetAuditLogRowInformationAndStackTrace(
        this IStringLocalizer<TaskActivityLocalization> locTaskActivity,
        ExecutionLogRow row)
    {
        var information = GetAuditLogRowInformation(locTaskActivity, row);

        // The stack trace follows the information after one space, and only when it is not blank.
        if (!string.IsNullOrWhiteSpace(row.StackTrace))
        {
            information += " " + row.StackTrace;
        }
        
        return information;
    }

    public static string GetAuditLogRowInformation(
        this IStringLocalizer<TaskActivityLocalization> locTaskActivity,
        ExecutionLogRow row)
    {
        // Blank information returns empty without consulting the localizer, so TextParameters is
        // not touched in that case.
        if (string.IsNullOrWhiteSpace(row.Information))
        {
            return string.Empty;
        }
        
        string description;
        
        // The raw Information text is itself the resource key. When found, each "{i}" placeholder
        // is replaced literally by TextParameters[i]: "Copied {0} to {1}" with ["a", "b"] gives
        // "Copied a to b". Unmatched placeholders stay as they are, and braces inside parameters
        // cannot make a format call fail. When not found, the raw text is returned with no
        // substitution.
        var localized = locTaskActivity[row.Information];

        if (!localized.ResourceNotFound)
        {
            description = localized.Value;

            for (var i = 0; i < row.TextParameters.Length; i++)
            {
                var paramStr = row.TextParameters[i];

                description = description.Replace($"{{{i}}}", paramStr);
            }
        }
        else
        {
            description = row.Information;
        }

        return description;
    }

    public static string FormatLogToCsv(
        AuditLogRow[] log,
        IStringLocalizer<AuditLogCsvLocalization> locCsv,
        IStringLocalizer<AuditLogRow> locRow,
        IStringLocalizer<AuditLogSeverityUi> locSeverity,
        IStringLocalizer<TaskActivityLocalization> locTaskActivity)
    {
        StringBuilder sb = new StringBuilder();
        // Ten header columns, in the same order as the fields appended for each row below.
        sb.AppendLine($"{locCsv["Started"]},{locCsv["Finished"]},{locCsv["Severity"]},{locCsv["User-ID"]},{locCsv["Username"]},{locCsv["UsernameCustomerOrganization"]},{locCsv["Source"]},{locCsv["Task"]},{locCsv["Item-Name"]},{locCsv["Execution-Log"]}");

        foreach (AuditLogRow logRow in log)
        {
            // Dates use the "G" general pattern of the current culture and are wrapped in quotes
            // like every data field.
            sb.Append($"\"{logRow.StartDate:G}\",");
            sb.Append($"\"{logRow.FinishDate:G}\",");
            sb.Append($"\"{locSeverity[$"{logRow.Severity}"]}\",");
            sb.Append($"\"{logRow.UserId}\",");
            // Doubling embedded quotes keeps the value inside its quoted CSV field, and a null
            // name yields an empty quoted field.
            sb.Append($"\"{logRow.UserName?.Replace("\"", "\"\"")}\",");
            sb.Append($"\"{logRow.UsernameCustomerOrganization?.Replace("\"", "\"\"")}\",");
            sb.Append($"\"{locRow.GetLocalizedSourceName(logRow.SourceName).Replace("\"", "\"\"")}\",");
            sb.Append($"\"{HtmlEncoder.Default.Encode(locRow.GetLocalizedTaskName(logRow.SourceName, logRow.TaskName))}\","); // Explicitly named Task Id may contain underscores.
            // A null item name yields an empty quoted field; otherwise the value is HTML-encoded
            // like the task name above.
            sb.Append($"\"{(logRow.ItemName != null ? HtmlEncoder.Default.Encode(logRow.ItemName) : string.Empty)}\",");
            string logString = FormatPlainTextExecutionLog(logRow, locSeverity, locTaskActivity);
            // This field needs quote doubling as well. The fixed labels and localized severity lines
            // are not HTML-encoded, while HtmlEncoder turns quotes in the other encoded fields
            // into entities.
            logString = logString.Replace("\"", "\"\"");
            // The execution log may span many lines, but it stays one CSV record because it is
            // inside quotes. AppendLine ends each row.
            sb.Append($"\"{logString}\"");
            sb.AppendLine();
        }

        return sb.ToString();
    }

    /// <summary>
    /// The relaxed encoder leaves characters such as &lt;, &gt; and &amp; unescaped in the output,
    /// while the indented layout makes the result easier to read.
    /// </summary>
    public static string GetAuditLogRowExtUnsafeRelaxedJsonEscaping(AuditLogRow log)
    {
        var ext = new AuditLogRowExt(log);
        var options = new JsonSerializerOptions
        {
            // Contains HTML entities - writing to file and so, leaving as is
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            WriteIndented = true,
        };

        return JsonSerializer.Serialize(ext, options);
    }

    /// <summary>
    /// Expects records at /log/records/record, each with optional date and severity attributes and
    /// optional text, textParameters/value and stackTrace children. Empty input, malformed XML and
    /// a missing node set all yield an empty array.
    /// </summary>
    public static ExecutionLogRow[] ParseExecutionLog(string? xmlLog)
    {
        if (string.IsNullOrWhiteSpace(xmlLog))
        {
            return [];
        }

        var doc = new XmlDocument();

        try
        {
            doc.LoadXml(xmlLog);
        }
        catch (Exception)
        {
            return [];
        }

        var records = doc.SelectNodes("/log/records/record");

        if (records == null)
        {
            return [];
        }

        var list = new List<ExecutionLogRow>();

        foreach (XmlNode r in records)
        {
            var row = new ExecutionLogRow();

            var dateStr = r.Attributes?["date"]?.Value;
        
            if (!string.IsNullOrWhiteSpace(dateStr))
            {
                // Only LoadXml is inside the try, so an unparseable date throws a FormatException
                // out of this method.
                row.Date = DateTime.Parse(dateStr, CultureInfo.InvariantCulture);
            }
        
            var severityStr = r.Attributes?["severity"]?.Value;
        
            if (!string.IsNullOrWhiteSpace(severityStr))
            {
                // A numeric severity is cast directly, so values that are not defined members are
                // kept. Otherwise a case-insensitive member name is accepted, and anything else
                // leaves Severity at the value a new row starts with.
                if (int.TryParse(severityStr, out var intVal))
                {
                    row.Severity = (AuditLogSeverityUi)intVal;
                }
                else if (Enum.TryParse<AuditLogSeverityUi>(severityStr, true, out var enumVal))
                {
                    row.Severity = enumVal;
                }
            }

            var paramNodes = r.SelectNodes("textParameters/value");
        
            if (paramNodes != null)
            {
                var paramNodesStrArray = new string[paramNodes.Count];
                
                for (var i = 0; i < paramNodes.Count; i++)
                {
                    // Parameters keep document order, which is the order used for "{0}", "{1}" and
                    // so on in GetAuditLogRowInformation.
                    paramNodesStrArray[i] = paramNodes[i]?.InnerText ?? string.Empty;
                }

                row.TextParameters = paramNodesStrArray;
            }

            var textNode = r.SelectSingleNode("text");
            // A missing text node gives empty Information, which GetAuditLogRowInformation turns
            // into an empty description.
            row.Information = textNode != null ? textNode.InnerText : string.Empty;

            var stackTraceNode = r.SelectSingleNode("stackTrace");
            // Because of +=, a missing node appends nothing to the value the new row starts with,
            // and a present node's text is appended to it.
            row.StackTrace += stackTraceNode != null ? stackTraceNode.InnerText : null;
        
            list.Add(row);
        }

        return list.ToArray();
    }
    
    /// <summary>
    /// Builds the multi-line text placed in the CSV "Execution-Log" column. Each line is indented
    /// by record.Ident tabs.
    /// </summary>
    private static string FormatPlainTextExecutionLog(
        AuditLogRow logRow,
        IStringLocalizer<AuditLogSeverityUi> locSeverity,
        IStringLocalizer<TaskActivityLocalization> locTaskActivity)
    {
        var records = logRow.ExecutionLog.ExecutionLogRecords;
        var n = records.Length;

        if (n == 0)
        {
            return string.Empty;
        }

        var sb = new StringBuilder();

        for (var i = 0; i < n; i++)
        {
            var record = records[i];

            // A blank line separates consecutive records, and nothing is added before the first
            // one.
            if (i > 0)
            {
                sb.AppendLine();
            }

            // Skip #N label when there is only one record.
            if (n > 1)
            {
                sb.Append('\t', record.Ident);
                sb.Append($"Record #{i + 1}:");
                sb.AppendLine();
            }

            sb.Append('\t', record.Ident);
            // The timestamp is the time elapsed from the row's StartDate, not the record's clock
            // time. For example, a record 90 seconds after start shows that 90-second span.
            sb.Append($"Timestamp: {GetDurationText(logRow.StartDate, record.Date)}");
            sb.AppendLine();

            sb.Append('\t', record.Ident);
            sb.Append($"Severity: {locSeverity[record.Severity.ToString()]}");
            sb.AppendLine();

            if (!string.IsNullOrEmpty(record.Information))
            {
                sb.Append('\t', record.Ident);
                // Information and stack trace are HTML-encoded. The Severity line and the fixed
                // labels are not, which is why the caller still doubles quotes.
                sb.Append(HtmlEncoder.Default.Encode(locTaskActivity.GetAuditLogRowInformation(record)));
                sb.AppendLine();
            }

            if (!string.IsNullOrEmpty(record.StackTrace))
            {
                sb.Append('\t', record.Ident);
                sb.Append(HtmlEncoder.Default.Encode(record.StackTrace));
                sb.AppendLine();
            }
        }

        return sb.ToString();
    }
    
    /// <summary>
    /// The JSON shape of one exported row. SeverityName and Duration are read-only computed
    /// properties, so they are written next to the raw Severity and dates.
    /// </summary>
    private record AuditLogRowExt
    {
        public long Id { get; set; }

        public string UsernameCustomerOrganization { get; set; } = string.Empty;
        
        public string SeverityName => Severity.ToString();
        
        public AuditLogSeverityUi Severity { get; set; }

        public DateTimeOffset StartDate { get; set; }
        public DateTimeOffset FinishDate { get; set; }

        public string Duration => GetDurationText(StartDate, FinishDate);

        public string SourceName { get; set; } = string.Empty;
        public string TaskName { get; set; } = string.Empty;

        public int? ItemId { get; set; }
        public string? ItemName { get; set; }

        public int? UserId { get; set; }
        public string? UserName { get; set; }
        
        public ExecutionLogParameterUi[] ExecutionLogParameters { get; set; } = null!;
        public ExecutionLogRowExt[] ExecutionLogRecords { get; set; } = null!;

        public AuditLogRowExt(AuditLogRow logRecord)
        {
            Id = logRecord.Id;
            UsernameCustomerOrganization = logRecord.UsernameCustomerOrganization;
            Severity = logRecord.Severity;
            StartDate = logRecord.StartDate;
            FinishDate = logRecord.FinishDate;
            SourceName = logRecord.SourceName;
            TaskName = logRecord.TaskName;
            ItemId = logRecord.ItemId;
            ItemName = logRecord.ItemName;
            UserId = logRecord.UserId;
            UserName = logRecord.UserName;
            // Each record is given the task StartDate, so its Duration is measured from the same
            // origin as the CSV timestamps.
            ExecutionLogRecords = logRecord.ExecutionLog.ExecutionLogRecords
                .Select(x => new  ExecutionLogRowExt(x, logRecord.StartDate))
                .ToArray();
            ExecutionLogParameters = logRecord.ExecutionLog.ExecutionLogParameters;
        }
    }

    /// <summary>
    /// The JSON shape of one execution record, adding a readable severity name and the elapsed time
    /// since the task started.
    /// </summary>
    private class ExecutionLogRowExt
    {
        public ExecutionLogRowExt(ExecutionLogRow baseRow, DateTimeOffset taskStartDate)
        {
            Date = baseRow.Date;
            Severity = baseRow.Severity;
            Information = baseRow.Information;
            TextParameters = baseRow.TextParameters;
            StackTrace = baseRow.StackTrace;
            Ident = baseRow.Ident;
            // Duration is computed once here, so later changes to Date do not update it.
            Duration = GetDurationText(taskStartDate, baseRow.Date);
        }
        
        public DateTimeOffset Date { get; set; }
        public string Duration { get; set; }
        public string SeverityName => Severity.ToString();
        public AuditLogSeverityUi Severity { get; set; }
        public string? Information { get; set; }
        public string? StackTrace { get; set; }
        public int Ident { get; set; }
        public string[] TextParameters { get; set; }
    }
    
    /// <summary>
    /// Captured from the current thread's culture when the class is first initialized. Later
    /// culture changes do not affect the fallback title-casing.
    /// </summary>
    private static readonly TextInfo TextInfo = Thread.CurrentThread.CurrentCulture.TextInfo;
}
