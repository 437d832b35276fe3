using System;
using TalleRex.EnterpriseServer.Base.Tasks;

namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// One line of an audited task's execution log: when it was written, its severity, indent,
/// text and stack trace, and the values substituted into the text.
/// </summary>
public class ExecutionLogRecord
{
    public DateTime Date { get; set; }
    public DateTime StartedAtUtc { get; set; }
    public AuditLogSeverity Severity { get; set; }
    public int Ident { get; set; }
    public string Information { get; set; }
    public string StackTrace { get; set; }
    public string[] TextParameters { get; set; }
    public string TextParameterSourceField { get; set; }
    public int? TextParameterSourceRecordId { get; set; }
    public string FormattedDate { get; set; }
    public string FormattedStackTrace { get; set; }
    public string FormattedInformation { get; set; }
    public bool IsInformation { get; set; }
    public bool IsWarning { get; set; }
    public bool IsError { get; set; }
}
