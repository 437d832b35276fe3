using System.Collections.Generic;
using System.Diagnostics;

namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// The execution log of an audited task: its parameters and records, with the counts and
/// formatted text the log view shows.
/// </summary>
public class ExecutionLog
{
    public List<ExecutionLogParameter> ExecutionLogParameters { get; set; } = new();
    public List<ExecutionLogRecord> ExecutionLogRecords { get; set; } = new();
    public string FormattedRecords { get; set; }
    public string FormattedExceptionStackTraces { get; set; }
    public int InformationCount { get; set; }
    public int WarningCount { get; set; }
    public int ErrorCount { get; set; }
    public Stopwatch Stopwatch { get; set; }
    public bool AppendNextChanges { get; set; }
    public ExecutionLogRecord LastAddedExecutionLogRecord { get; set; }
    public bool Informational { get; set; }
}
